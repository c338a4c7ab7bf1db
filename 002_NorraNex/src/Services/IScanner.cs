namespace NorraNex
{
    /// <summary>
    /// Platform service that drives a handheld's laser scan service.
    /// </summary>
    public interface IScanner
    {
        string getModel();
        void StartScanService();
        void CloseScanService();
        void SetScan2Key(bool on);
        void Scan(bool on);
    }
}
