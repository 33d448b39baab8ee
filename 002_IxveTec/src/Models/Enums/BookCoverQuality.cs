namespace IxveTec.Models.Enums
{
    public enum BookCoverQuality
    {
        /// <summary>
        /// Максимальное качество (или вообще оригинал), может выставляться в зависимости от тарифа приложения, не выставляется
        /// на уровне платформы
        /// </summary>
        max,
        /// <summary>
        /// Минимальный размер, около 120-160px в ширину
        /// </summary>
        min,
        /// <summary>
        /// Средний размер, около 320px в ширину.
        /// </summary>
        mid
    }
}
