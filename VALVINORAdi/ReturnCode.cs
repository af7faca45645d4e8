namespace VALVINOR.Adi
{
    /// <summary>Exit codes of the example programs.</summary>
    public enum ReturnCode
    {
        Success = 0,
        Error
    }
}
