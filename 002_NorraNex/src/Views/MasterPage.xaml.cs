/*
 * Builds a navigation menu: the constructor loads the XAML layout, then fills its list with three
 * entries, each pairing a title and icon file with a page type. The list view is exposed to code
 * outside the page.
 */
using NorraNex.Models;
using System.Collections.Generic;
using Xamarin.Forms;

namespace NorraNex.Views
{
    public partial class MasterPage : ContentPage
    {
        public ListView ListView { get { return listView; } }

        public MasterPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because listView is created by the XAML load and is
            // null before it.
            InitializeMasterPageItems();
        }
        public void InitializeMasterPageItems()
        {
            var masterPageItemList = new List<MasterPageItem>();

            masterPageItemList.Add(new MasterPageItem()
            {
                Title = "Download Inventory",
                IconSource = "icon_download_3_x.png",
                TargetType = typeof(FilesPage)
            }) ;
            masterPageItemList.Add(new MasterPageItem()
            {
                Title = "Inventory List",
                IconSource = "icon_inventory_4_x.png",
                TargetType = typeof(InventoriesPage)
            });
            masterPageItemList.Add(new MasterPageItem()
            {
                Title = "Help",
                IconSource = "icon_help_4_x.png",
                TargetType = typeof(HelpPage)
            });

            // Items show in the order added; assigning replaces any earlier source, so calling
            // this again rebuilds the menu.
            listView.ItemsSource = masterPageItemList;
        }
    }
}
