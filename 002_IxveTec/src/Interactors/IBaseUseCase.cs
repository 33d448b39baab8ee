namespace IxveTec.Interactors
{
    /// <summary>
    /// Общий тип случаев использования
    /// </summary>
    public interface IBaseUseCase
    {
    }
}
