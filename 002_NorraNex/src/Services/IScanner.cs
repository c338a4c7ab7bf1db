namespace NorraNex
{
    /// <summary>
    /// Platform service that drives a handheld's laser scan service.
    /// </summary>
    public interface IScanner
    {
        void Scan(bool on);
    }
}
