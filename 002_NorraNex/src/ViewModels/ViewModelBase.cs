/*
 * Base for the app's view models. Prism's BindableBase supplies SetProperty change notification,
 * and the constructor keeps the navigation service for subclasses. The navigation hooks are empty
 * virtual methods that pages override as needed.
 */
using Microsoft.Graph;
using Prism.Mvvm;
using Prism.Navigation;
using NorraNex.Helpers;
using Prism.Services;


namespace NorraNex.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, INavigatedAware
    {
        protected INavigationService _navigationService { get; }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            // SetProperty runs the callback only when the value changes, which keeps bindings to
            // IsNotBusy in step with IsBusy.
            set => SetProperty(ref _isBusy, value, () => RaisePropertyChanged(nameof(IsNotBusy)));
        }
        public bool IsNotBusy => !IsBusy;

        public ViewModelBase(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
