/*
 * Settings page built from compiled XAML that carries a caller-set Active Directory
 * platform-parameters value.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorraNex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : ContentPage
	{
		public IPlatformParameters platformParameters { get; set; }

		public SettingsPage()
		{
			// Builds the XAML-declared controls.
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
		}
	}
}
