namespace NorraNex.Services
{
    /// <summary>
    /// Platform service that keeps the signed-in user's name and token on the device.
    /// </summary>
    public interface ICredentialsService
    {
        string UserName { get; }
        string Token { get; }
        string TokenExpireOn { get; }
        void SaveCredentials(string userName, string token, string tokenExpireOn);
        void DeleteCredentials();
        bool DoCredentialsExist();
    }
}
