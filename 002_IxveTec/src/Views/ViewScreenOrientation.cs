namespace IxveTec.Views
{
    /// <summary>
    /// Ориентация экрана представления
    /// </summary>
    public enum ViewScreenOrientation
    {
        portrait,
        landscape
    }
}
