/*
 * A Xamarin.Forms page that builds its XAML layout when constructed and carries Active Directory
 * platform parameters set by its creator.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorraNex.Views
{
    public partial class InventoriesPage : ContentPage
    {
        public IPlatformParameters platformParameters { get; set; }

        public InventoriesPage()
        {
            // Loads the page's XAML layout; named controls from the XAML are null until this runs.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
        }
    }
}
