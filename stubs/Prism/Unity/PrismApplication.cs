// Stand-in for Prism.Unity.Forms (not served here): the app base class, on the real Unity
// container.
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    /// <summary>
    /// Construction builds the container, runs the platform's RegisterTypes and then the app's,
    /// then OnInitialized. View models autowired from then on come from the container, given an
    /// INavigationService bound to their page and the app's IPageDialogService.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        /// <summary>The app's navigation, belonging to no page: every path replaces MainPage.</summary>
        protected INavigationService NavigationService { get; }

        protected PrismApplication() : this(null)
        {
        }

        protected PrismApplication(IPlatformInitializer initializer)
        {
            var container = new UnityContainer();
            var dialogs = new PageDialogService();
            container.RegisterInstance<IPageDialogService>(dialogs);
            ViewModelLocator.ViewModelFactory = (viewModelType, page) => container.Resolve(viewModelType,
                new DependencyOverride<INavigationService>(new PageNavigationService(PageType, page)),
                new DependencyOverride<IPageDialogService>(dialogs));
            NavigationService = new PageNavigationService(PageType, null);

            var registry = new PageRegistry(_pages);
            initializer?.RegisterTypes(registry);
            RegisterTypes(registry);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        Type PageType(string name)
        {
            return _pages.TryGetValue(name, out var type)
                ? type
                : throw new KeyNotFoundException($"No page is registered for navigation as '{name}'.");
        }

        class PageRegistry : IContainerRegistry
        {
            readonly Dictionary<string, Type> _pages;

            public PageRegistry(Dictionary<string, Type> pages) => _pages = pages;

            public void RegisterForNavigation<TView>(string name = null) where TView : Page
            {
                _pages[name ?? typeof(TView).Name] = typeof(TView);
            }
        }
    }
}
