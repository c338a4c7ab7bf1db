// Stand-in for Prism.Forms (not served here): BindableBase and view-model autowiring.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores value and raises PropertyChanged, only when it differs.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref storage, value, null, propertyName);
        }

        /// <summary>As above; onChanged runs after the change, before PropertyChanged.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            onChanged?.Invoke();
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// AutowireViewModel="True" on a view Ns.Views.XPage sets its BindingContext to a new
    /// Ns.ViewModels.XPageViewModel (same assembly), made by the running PrismApplication. A view
    /// without such a type keeps its BindingContext.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false, propertyChanged: OnAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject view) => (bool)view.GetValue(AutowireViewModelProperty);

        /// <summary>Makes a view model of the given type for the given page; set by PrismApplication.</summary>
        internal static Func<Type, Page, object> ViewModelFactory;

        static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bool)newValue || !(bindable is Page page) || ViewModelFactory == null) return;
            var viewType = page.GetType();
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if (viewModelType != null) page.BindingContext = ViewModelFactory(viewModelType, page);
        }
    }
}
