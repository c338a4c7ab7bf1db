/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using NorraNex.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorraNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaginatedAssetListPage : ContentPage
    {
        public PaginatedAssetListPage()
        {
            // Builds the XAML-defined elements, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
