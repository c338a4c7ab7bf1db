/*
 * Xamarin.Forms page code-behind that builds its XAML-declared layout on construction and carries
 * an ADAL platform-parameters value that other code sets.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorraNex.Converters;

namespace NorraNex.Views
{
public partial class FilesPage : global::Xamarin.Forms.ContentPage {

    public IPlatformParameters platformParameters { get; set; }
    public FilesPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {

    }
    }
}
