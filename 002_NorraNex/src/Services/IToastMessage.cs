/*
 * Contract for showing a short text message to the person.
 */
namespace NorraNex.Services
{
    public interface IToastMessage
    {
        void ShowMessage(string message);
    }
}
