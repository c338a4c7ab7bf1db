using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NorraNex.Models.Conversion;
using NorraNex.Models.DBEntities;
using NorraNex.Views;
using Prism.Navigation;

namespace NorraNex.ViewModels
{
    /// <summary>
    /// The inventory's current level tracking values, which every asset scanned afterwards gets.
    /// The page binds one input per Level field by its AssetFieldUpdatedName
    /// (TrackingLevel1Updated...); the values live in LevelFieldValue.
    /// </summary>
    public class LevelTrackingFieldsPageViewModel : ViewModelBase
    {
        public LevelTrackingFieldsPage View { get; set; }

        private int _inventoryId;
        private List<Field> _levelFields = new List<Field>();

        // Holds the values under the same names the page binds, so a field's identifier reads and
        // writes its value.
        private readonly Asset _levels = new Asset();

        public string TrackingLevel1Updated
        {
            get => _levels.TrackingLevel1Updated;
            set => SetLevel(Asset.AssetValueFields.TrackingLevel1Updated, value);
        }

        public string TrackingLevel2Updated
        {
            get => _levels.TrackingLevel2Updated;
            set => SetLevel(Asset.AssetValueFields.TrackingLevel2Updated, value);
        }

        public string TrackingLevel3Updated
        {
            get => _levels.TrackingLevel3Updated;
            set => SetLevel(Asset.AssetValueFields.TrackingLevel3Updated, value);
        }

        public LevelTrackingFieldsPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() != NavigationMode.New)
            {
                return;
            }

            _inventoryId = parameters.GetValue<int>("InventoryId");
            _levelFields = App.DAUtil.GetFieldsByFieldType(_inventoryId, FieldType.IREADER_LEVEL) ?? new List<Field>();
            foreach (var field in _levelFields)
            {
                _levels.SetUpdatedValue((Asset.AssetValueFields)field.AssetFieldUpdatedIdentifier,
                    App.DAUtil.GetLevelFieldValue(_inventoryId, field.FieldId)?.LevelValue);
            }
            RaisePropertyChanged(nameof(TrackingLevel1Updated));
            RaisePropertyChanged(nameof(TrackingLevel2Updated));
            RaisePropertyChanged(nameof(TrackingLevel3Updated));

            View?.SetupCustomFields(_inventoryId);
        }

        /// <summary>
        /// Each edit is saved at once as the inventory's current value of that level field.
        /// </summary>
        private void SetLevel(Asset.AssetValueFields identifier, string value, [CallerMemberName] string propertyName = null)
        {
            if (_levels.GetUpdatedValue(identifier) == value)
            {
                return;
            }

            _levels.SetUpdatedValue(identifier, value);
            RaisePropertyChanged(propertyName);

            var field = _levelFields.FirstOrDefault(f => f.AssetFieldUpdatedIdentifier == (int)identifier);
            if (field != null)
            {
                App.DAUtil.SaveLevelFieldValue(_inventoryId, field.FieldId, value);
            }
        }
    }
}
