/*
 * Entry that formats and restricts typed text according to FieldType: "Text" uses the MaskText
 * pattern, while "Numeric" and "Date" use fixed-pattern validators. Each text change goes through
 * the chosen validator. The validator either rejects the change, and the previous text is
 * restored, or returns an adjusted string that replaces it, for example with separator literals
 * appended. SetTextUnmasked and GetTextUnmasked convert between raw values and the masked display
 * form. ShowDropdown reports whether a dropdown applies, and NotifyIconClicked raises
 * DropDownIconClicked.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using NorraNex.Controls.Helpers;

namespace NorraNex.Controls
{
    public class CompositeControl : Entry
    {
        public static readonly BindableProperty FieldTypeProperty =
            BindableProperty.Create( "FieldType", typeof(string), typeof(Entry), "Text");

        public string FieldType
        {
            get { return (string)GetValue(FieldTypeProperty); }
            set { SetValue(FieldTypeProperty, value); }
        }
        /// <summary>
        /// The default mask of 25 'X' characters accepts up to 25 ASCII characters and has no
        /// literals.
        /// </summary>
        public static BindableProperty MaskTextProperty = BindableProperty.Create(
            nameof(MaskText), typeof(string), typeof(Entry), "XXXXXXXXXXXXXXXXXXXXXXXXX");

        public string MaskText
        {
            get { return (string)GetValue(MaskTextProperty); }
            set { SetValue(MaskTextProperty, value); }
        }
        public static readonly BindableProperty SelectionValuesProperty =
          BindableProperty.Create("SelectionValues" , typeof(List<string>), typeof(CompositeControl), null, propertyChanged: OnItemsSourceChanged);

        public List<string> SelectionValues
        {
            get { return (List<string>)GetValue(SelectionValuesProperty); }
            set { SetValue(SelectionValuesProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Masks raw input: with MaskText "(999) 999-9999" and FieldType "Text", "5551234567"
        /// becomes "(555) 123-4567". The boolean result is ignored, so input that does not fit
        /// leaves only the mask's leading literals, which is empty for the default mask. Any
        /// FieldType other than the three names throws ArgumentException here and in the other
        /// validator switches.
        /// </summary>
        public void SetTextUnmasked(string orig)
        {
            MaskValidationBase maskValidator = null;
            if (FieldType == "Text")
            {
                maskValidator = new MaskValidationBase(MaskText);
            }
            else if (FieldType == "Numeric")
            {
                maskValidator = new NumericMaskValidator();
            }
            else if (FieldType == "Date")
            {
                maskValidator = new DateMaskValidator();
            }
            else throw new ArgumentException($"FieldType set to: {FieldType}");

            maskValidator.GenerateMaskedString(orig, out var masked);
            Text = masked;
        }
        /// <summary>
        /// returns the value of the control, but unmasked
        /// </summary>
        public bool GetTextUnmasked(out string unmasked)
        {
            MaskValidationBase maskValidator = null;
            if (FieldType == "Text")
            {
                maskValidator = new MaskValidationBase(MaskText);
            }
            else if (FieldType == "Numeric")
            {
                maskValidator = new NumericMaskValidator();
            }
            else if (FieldType == "Date")
            {
                maskValidator = new DateMaskValidator();
            }
            else throw new ArgumentException($"FieldType set to: {FieldType}");

            // Returns false with an empty result when the current text does not match the mask as
            // a prefix. Date drops the slashes, while Numeric returns the text unchanged.
            string masked = Text;
            unmasked = "";
            return maskValidator.UnmaskString(masked, out unmasked);

        }

        public CompositeControl()
        {
            this.TextChanged += CompositeControl_TextChanged;
            this.PropertyChanged += CompositeControl_PropertyChanged;
        }

        private void CompositeControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FieldType")
            {
                // Date and Numeric input consist only of digits, plus '.' for Numeric, so a
                // numeric keyboard is switched in whenever FieldType changes.
                if (FieldType == "Date" || FieldType == "Numeric")
                {
                    this.Keyboard = Keyboard.Numeric;
                }
                else
                {
                    this.Keyboard = Keyboard.Text;
                }
            }
        }


        private void CompositeControl_TextChanged(object sender, TextChangedEventArgs e)
        {

            MaskValidationBase maskValidator = null;
            if (FieldType == "Text")
            {
                maskValidator = new MaskValidationBase(MaskText);
            }
            else if (FieldType == "Numeric")
            {
                maskValidator = new NumericMaskValidator();
            }
            else if (FieldType == "Date")
            {
                maskValidator = new DateMaskValidator();
            }
            else throw new ArgumentException($"FieldType set to: {FieldType}");

            string newValue = e.NewTextValue;
            string oldValue = e.OldTextValue;

            if (newValue == null)
                newValue = "";
            if (oldValue == null)
                oldValue = "";

            // A rejected edit is undone by writing the old text back, which raises TextChanged
            // again for the restored value.
            if (!maskValidator.ValidateAndAdjustStringAgainstMask(newValue, oldValue, out var adjusted))
            {
                var entry = (Entry)sender;
                entry.Text = oldValue;
                return;
            }

            // Writes only when the validator changed the string, e.g. Date "12" becomes "12/". The
            // resulting TextChanged sees "12/" growing from "12", finds no further literal to add
            // and leaves it, so the reassignment does not loop.
            if (newValue.CompareTo(adjusted) != 0)
            {
                var entry = (Entry)sender;
                entry.Text = adjusted;
            }
        }

        public bool ShowDropdown
        {
            get
            {
                if (FieldType == "Date")
                    return true;
                else if (this.SelectionValues != null && this.SelectionValues.Count > 0)
                    return true;
                return false;
            }
        }
        
        public void NotifyIconClicked()
        {
            DropDownIconClicked?.Invoke(this, EventArgs.Empty);

        }

        public event EventHandler DropDownIconClicked;

    }
}
