using System.Collections.Generic;
using NorraNex.Models.Conversion;
using NorraNex.Models.DBEntities;
using NorraNex.Views;
using Prism.Navigation;

namespace NorraNex.ViewModels
{
    /// <summary>
    /// The inventory's current level tracking values, which every asset scanned afterwards gets.
    /// The page binds one input per Level field by its AssetFieldUpdatedName
    /// (TrackingLevel1Updated...); the values live in LevelFieldValue and are saved on leaving.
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
            set { _levels.TrackingLevel1Updated = value; RaisePropertyChanged(); }
        }

        public string TrackingLevel2Updated
        {
            get => _levels.TrackingLevel2Updated;
            set { _levels.TrackingLevel2Updated = value; RaisePropertyChanged(); }
        }

        public string TrackingLevel3Updated
        {
            get => _levels.TrackingLevel3Updated;
            set { _levels.TrackingLevel3Updated = value; RaisePropertyChanged(); }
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

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            foreach (var field in _levelFields)
            {
                App.DAUtil.SaveLevelFieldValue(_inventoryId, field.FieldId,
                    _levels.GetUpdatedValue((Asset.AssetValueFields)field.AssetFieldUpdatedIdentifier));
            }
        }
    }
}
