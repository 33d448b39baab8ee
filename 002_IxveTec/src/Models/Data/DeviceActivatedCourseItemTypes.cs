namespace IxveTec.Models.Data
{
    public enum DeviceActivatedCourseItemTypes
    {
        /// <summary>
        /// Курс активирован по временной лицензии по одиночному коду
        /// </summary>
        tempActivation,
        /// <summary>
        /// Курс активирован по коду, с указанием срока действия лицензии
        /// </summary>
        licenseActivation = 0,
    }
}
