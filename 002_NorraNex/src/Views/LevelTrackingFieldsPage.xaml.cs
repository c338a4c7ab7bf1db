/*
 * Builds a data-entry form at runtime for a view model that receives this page during Prism
 * initialization. SetupCustomFields reads the field definitions for an inventory id from
 * App.DAUtil and adds a label plus a CompositeControl to CustomFieldsContainer for each field it
 * keeps. Each control's text is bound to a BindingContext property named by the field's
 * AssetFieldUpdatedName.
 */
using System;
using System.Net.NetworkInformation;
using System.Web;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NorraNex.ViewModels;
using Prism.Navigation;
using NorraNex.Views;
using System.Linq;
using NorraNex.Models.DBEntities;
using Plugin.Media.Abstractions;
using Plugin.Media;
using NorraNex.Controls;

namespace NorraNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LevelTrackingFieldsPage : ContentPage, IInitialize
    {
        public LevelTrackingFieldsPage()
        {
            InitializeComponent();
        }

        public void Initialize(INavigationParameters parameters)
        {
            // BindingContext must already hold this view model type when Prism calls Initialize;
            // otherwise the cast yields null and no page reference is stored.
            LevelTrackingFieldsPageViewModel _vm = BindingContext as LevelTrackingFieldsPageViewModel;
            
            // injecting this page into the view model
            if (_vm != null) _vm.View = this;
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        // Creates the dynamic form based on the selected inventory (environment)
        public void SetupCustomFields(Int32 inventoryId)
        {
            var fields = App.DAUtil.GetAllFields(inventoryId);
            foreach (var item in fields)
            {
                // Fields of these two types get neither a label nor a control.
                if ((item.FieldType == "Tag") || (item.FieldType == "AssetData"))
                {
                    continue;
                }

                Label label = new Label
                {
                    Text = item.FieldName,
                    Style = (Style)Resources["MediumLabel"]
                };

                // The field's Mask serves as both the placeholder hint and the input mask.
                CompositeControl control = new CompositeControl
                {
                    Text = "I am Composite",
                    Placeholder = item.Mask,
                    MaskText = item.Mask,
                    FieldType = item.DataType
                };

                var selections = App.DAUtil.GetAllSelectionsOrderBySelectionId(inventoryId, item.FieldId);
                if (selections != null ||  selections.Count > 0)
                {
                    control.SelectionValues = selections.Select(f => f.SelectionValue).ToList();
                }

                control.IsVisible = true;
                control.Style = (Style)Resources["MediumEntry"];
                // Entered text flows into the view-model property named by AssetFieldUpdatedName,
                // resolved against the page's BindingContext.
                control.SetBinding(Entry.TextProperty, item.AssetFieldUpdatedName, BindingMode.Default, null, null);

                // The label is added just before its control, so each control follows its own
                // label.
                CustomFieldsContainer.Children.Add(label);
                CustomFieldsContainer.Children.Add(control);
            }
        }
    }
}
