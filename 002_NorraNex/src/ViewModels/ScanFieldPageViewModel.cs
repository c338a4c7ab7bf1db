/*
 * Shows the fields of one inventory so the person can pick one, then hands that choice back to the
 * page that opened this one. OnNavigatedTo reads ScanFieldName and InventoryId from the navigation
 * parameters and loads FieldList through App.DAUtil. Both commands end in ReturnToCaller, which
 * goes back with the Payload tuple.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Prism.Navigation;
using Xamarin.Forms;
using NorraNex.Models.DBEntities;

namespace NorraNex.ViewModels
{
    /// <summary>
    /// Lists the inventory's fields; the tapped one goes back to the asset page as the Payload
    /// ("ScanFieldPage", true, field), Cancel as ("ScanFieldPage", false, null).
    /// </summary>
    public class ScanFieldPageViewModel : ViewModelBase
    {
        private string _scanFieldName;
        private List<Field> _fieldList;

        public string ScanFieldName
        {
            get => _scanFieldName;
            set => SetProperty(ref _scanFieldName, value);
        }

        public List<Field> FieldList
        {
            get => _fieldList;
            set => SetProperty(ref _fieldList, value);
        }

        public ICommand FieldSelectedCommand { get; }
        public ICommand CancelCommand { get; }

        public ScanFieldPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Command<Field> receives the tapped item as its parameter, so the list's binding must
            // pass the Field object itself.
            FieldSelectedCommand = new Command<Field>(field => ReturnToCaller(true, field));
            CancelCommand = new Command(() => ReturnToCaller(false, null));
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            ScanFieldName = parameters.GetValue<string>("ScanFieldName");
            FieldList = App.DAUtil.GetAllFields(parameters.GetValue<int>("InventoryId"));
        }

        private async void ReturnToCaller(bool chosen, Field field)
        {
            var parameters = new NavigationParameters();
            parameters.Add("Payload", new Tuple<string, bool, object>("ScanFieldPage", chosen, field));
            await _navigationService.GoBackAsync(parameters);
        }
    }
}
