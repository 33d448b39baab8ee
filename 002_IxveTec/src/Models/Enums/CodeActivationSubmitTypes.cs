namespace IxveTec.Models.Enums
{
    public enum CodeActivationSubmitTypes
    {
        /// <summary>
        /// Курс активирован по одиночной лицензии
        /// </summary>
        license,
        /// <summary>
        /// Курс активирован по пакетной лицензии
        /// </summary>
        package
    }
}
