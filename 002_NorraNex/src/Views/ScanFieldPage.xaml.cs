/*
 * Xamarin.Forms page code-behind whose constructor only loads the page's XAML-defined layout.
 */
using Xamarin.Forms;

namespace NorraNex.Views
{
    public partial class ScanFieldPage : ContentPage
    {
        public ScanFieldPage()
        {
            InitializeComponent();
        }
    }
}
