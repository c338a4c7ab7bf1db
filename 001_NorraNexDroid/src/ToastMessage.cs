/*
 * Shows a message as a long-duration Android toast, using the application context so that no
 * activity is needed. The class is registered for lookup through the Xamarin.Forms
 * DependencyService.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using NorraNex.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NorraNex.Droid.ToastMessage))]
namespace NorraNex.Droid
{
    public class ToastMessage : IToastMessage
    {
        public ToastMessage()
        {
        }

        public void ShowMessage(string message)
        {
            Toast toast = Toast.MakeText(Application.Context, message, ToastLength.Long);
            toast.Show();
        }
    }
}
