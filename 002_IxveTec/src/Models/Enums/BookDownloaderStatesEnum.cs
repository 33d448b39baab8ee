namespace IxveTec.Models.Enums
{
    public enum BookDownloaderStatesEnum
    {
        /// <summary>
        /// Загрузчик не активен
        /// </summary>
        idle,
        /// <summary>
        /// Загрузчик готовится к работе
        /// </summary>
        preparing,
        /// <summary>
        /// Идет процесс загрузки файла. Значения OnPrgoress действительны
        /// </summary>
        processing,
        /// <summary>
        /// Загрузка завершена. Значения OnPrgoress не действительны
        /// </summary>
        finished = 100
    }
}
