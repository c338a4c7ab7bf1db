/*
 * Builds an asset page whose custom-field inputs are created at runtime for one inventory. The
 * constructor gives the view model a reference to the page. SetupCustomFields reads field
 * definitions and selection lists from App.DAUtil. For each field it adds a label and a
 * CompositeControl to CustomFieldsContainer, without clearing earlier children.
 */
using NorraNex.ViewModels;
using Xamarin.Forms;
using NorraNex.Controls;
using System.Linq;

namespace NorraNex.Views
{
    public partial class AssetExtPage : ContentPage
    {
        public AssetExtPage() 
            {
            InitializeComponent();
            // The cast gives null when the binding context is missing or of another type, and then
            // the view model gets no page reference.
            var bindingContext = BindingContext as AssetExtPageViewModel;
            if (bindingContext != null)
            {
                bindingContext.View = this;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public void SetupCustomFields(int inventoryId)
        {
            var fields = App.DAUtil.GetAllFields(inventoryId);

            //Setup the Custom Fields
            foreach (var custField in fields)
            {
                // Fields of these two types get no label or input.
                if (custField.FieldType == "Tag" || custField.FieldType == "AssetData" ) { continue; };

                var fieldLabel = new Label()
                {
                    Text = custField.FieldName
                };
                fieldLabel.Style = (Style)Resources["MediumLabel"];

                var fieldEntry = new CompositeControl()
                {
                    Text = "I am Composite",
                    Placeholder = custField.Mask,
                    MaskText = custField.Mask,
                    FieldType = custField.DataType
                };

                var selections = App.DAUtil.GetAllSelectionsOrderBySelectionId(inventoryId, custField.FieldId);

                if (selections != null && selections.Count > 0)
                {
                    fieldEntry.SelectionValues = selections.Select(f => f.SelectionValue).ToList();

                }

                fieldEntry.IsVisible = true;
                fieldEntry.Style = (Style)Resources["MediumEntry"];
                // The binding path comes from field data and resolves against the page's
                // BindingContext.
                fieldEntry.SetBinding(Entry.TextProperty, custField.AssetFieldUpdatedName);
                this.CustomFieldsContainer.Children.Add(fieldLabel);
                this.CustomFieldsContainer.Children.Add(fieldEntry);

            }

        }
    }

}
