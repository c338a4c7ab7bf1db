// Stand-in for Prism.Forms (not served here): the navigation contracts that pages and view
// models see. PageNavigationService does the work.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// "scheme:///A/B" or "/A/B" replaces Application.MainPage; "A/B" goes from the page this
        /// service belongs to (see PageNavigationService). Failures come back in the result.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null);

        /// <summary>Pops the page this service belongs to off its NavigationPage.</summary>
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null);
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    internal class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    public enum NavigationMode { New, Back }

    public interface INavigationParameters
    {
        void Add(string key, object value);
        bool ContainsKey(string key);

        /// <summary>The value under key when it is a T; otherwise default(T).</summary>
        T GetValue<T>(string key);
    }

    /// <summary>One object travels through a whole navigation, to every page it calls.</summary>
    public class NavigationParameters : INavigationParameters
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal NavigationMode Mode { get; set; }

        public void Add(string key, object value) => _values.Add(key, value);

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public T GetValue<T>(string key) => _values.TryGetValue(key, out var value) && value is T t ? t : default;
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>New for NavigateAsync, Back for GoBackAsync.</summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            return (parameters as NavigationParameters)?.Mode ?? NavigationMode.New;
        }
    }

    /// <summary>Called on the page and on its view model once they are made by a navigation.</summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>Called on the page and view model that a navigation leaves and the ones it shows.</summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    /// <summary>On a FlyoutPage or its view model: whether the flyout stays open after its Detail changes.</summary>
    public interface IFlyoutPageOptions
    {
        bool IsPresentedAfterNavigation { get; }
    }
}
