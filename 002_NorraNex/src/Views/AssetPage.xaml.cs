/*
 * Shows an asset and adds an input for each extra field of an inventory at runtime. Prism calls
 * Initialize on navigation, which gives the view model a reference to this page. While the page is
 * visible, it listens for "saved" messages from AssetPageViewModel and shows a confirmation alert.
 * SetupCustomFields reads field definitions and their selection values through App.DAUtil and adds
 * a label and a CompositeControl for each field to CustomFieldsContainer.
 */
using System;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorraNex.Controls;
using NorraNex.Models;
using NorraNex.Models.DBEntities;
using NorraNex.ViewModels;

namespace NorraNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AssetPage : ContentPage, IInitialize
    {
        public AssetPage()
        {
            this.InitializeComponent();
        }

        public AssetPage(AssetItem asset)
        {
            this.InitializeComponent();
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The page reference is handed over only when the binding context is already an
            // AssetPageViewModel; any other context is left alone.
            if (BindingContext is AssetPageViewModel vm)
            {
                vm.View = this;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<AssetPageViewModel>(this, "saved",
                (sender) =>
                {
                    DisplayAlert("CALVITOR Scanner", "Asset saved successfully.", "OK");
                });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the subscription made in OnAppearing, so a hidden page shows no alert.
            MessagingCenter.Unsubscribe<AssetPageViewModel>(this, "saved");
        }

        /// <summary>
        /// Rows are appended without clearing CustomFieldsContainer, so calling this twice adds
        /// each field twice.
        /// </summary>
        public void SetupCustomFields(int inventoryId)
        {
            // Only the custom fields of the given inventory are loaded
            foreach (var field in App.DAUtil.GetAllFields(inventoryId))
            {
                // Tag and Level fields are skipped since they are already on screen
                if (field.FieldType != "Tag" && field.FieldType != "Level")
                {
                    var label = new Label
                    {
                        Text = field.FieldName,
                        Style = (Style)Resources["MediumLabel"]
                    };

                    // The field's mask is used both as the placeholder and as the input mask.
                    var entry = new CompositeControl
                    {
                        Text = "I am Composite",
                        Placeholder = field.Mask,
                        MaskText = field.Mask,
                        FieldType = field.DataType
                    };

                    // Selection values keep the selection-id order given by this call.
                    var selectionList = App.DAUtil.GetAllSelectionsOrderBySelectionId(inventoryId, field.FieldId);

                    if (selectionList != null || selectionList.Count > 0)
                        entry.SelectionValues = selectionList.Select(f => f.SelectionValue).ToList();


                    entry.IsVisible = true;
                    entry.Style = (Style)Resources["MediumEntry"];
                    // The binding path is the field's AssetFieldUpdatedName, resolved against the
                    // binding context. A field named "Color" would bind to a Color property there.
                    entry.SetBinding(Entry.TextProperty, field.AssetFieldUpdatedName);

                    // The label goes in first, so it sits just above its input.
                    CustomFieldsContainer.Children.Add(label);
                    CustomFieldsContainer.Children.Add(entry);
                }
            }
        }
    }
}
