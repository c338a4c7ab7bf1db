// Stand-in for Prism.Forms (not served here): navigation by URI over Xamarin.Forms pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// The INavigationService of one page (the one its autowired view model gets) or, with no
    /// page, of the app. Everything runs on the calling thread; pages come and go through
    /// Application.MainPage, FlyoutPage.Detail and Page.Navigation.PushAsync/PopAsync.
    /// </summary>
    internal class PageNavigationService : INavigationService
    {
        readonly Func<string, Type> _pageType;
        readonly Page _page;

        /// <param name="pageType">The page type registered under a name.</param>
        /// <param name="page">The page this service belongs to; null for the app's.</param>
        public PageNavigationService(Func<string, Type> pageType, Page page)
        {
            _pageType = pageType;
            _page = page;
        }

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null)
        {
            try
            {
                parameters = Prepare(parameters, NavigationMode.New);
                var segments = Parse(name, out var absolute);
                if (segments.Count == 0) throw new ArgumentException($"'{name}' names no page.");

                var created = new List<Page>();
                if (absolute || _page == null)
                {
                    // Replace the whole app: "Index/Navigation/X" is a FlyoutPage whose Detail is
                    // a NavigationPage whose root is X.
                    var root = await Create(segments, created);
                    CheckAllUsed(segments, name);
                    var targets = Start(created, parameters);
                    Call<INavigatedAware>(CurrentPage(Application.Current.MainPage), a => a.OnNavigatedFrom(parameters));
                    Application.Current.MainPage = root;
                    CallAll<INavigatedAware>(targets, a => a.OnNavigatedTo(parameters));
                }
                else if (_page is FlyoutPage flyout)
                {
                    var detail = await Create(segments, created);
                    CheckAllUsed(segments, name);
                    var targets = Start(created, parameters);
                    Call<INavigatedAware>(CurrentPage(flyout.Detail), a => a.OnNavigatedFrom(parameters));
                    flyout.Detail = detail;
                    var options = flyout as IFlyoutPageOptions ?? flyout.BindingContext as IFlyoutPageOptions;
                    flyout.IsPresented = options?.IsPresentedAfterNavigation ?? false;
                    CallAll<INavigatedAware>(targets, a => a.OnNavigatedTo(parameters));
                }
                else if (_page.Parent is NavigationPage navigationPage)
                {
                    // Each segment is pushed in turn.
                    var pushed = new List<Page>();
                    while (segments.Count > 0) pushed.Add(await Create(segments, created));
                    var targets = Start(created, parameters);
                    Call<INavigatedAware>(CurrentPage(navigationPage), a => a.OnNavigatedFrom(parameters));
                    foreach (var page in pushed) await _page.Navigation.PushAsync(page);
                    CallAll<INavigatedAware>(targets, a => a.OnNavigatedTo(parameters));
                }
                else
                {
                    throw new InvalidOperationException(
                        $"'{name}' is relative, but {_page.GetType().Name} is in no NavigationPage and is no FlyoutPage.");
                }
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return new NavigationResult { Exception = ex };
            }
        }

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null)
        {
            try
            {
                if (!(_page?.Parent is NavigationPage navigationPage) || _page.Navigation.NavigationStack.Count < 2)
                    throw new InvalidOperationException("There is no page to go back to.");
                parameters = Prepare(parameters, NavigationMode.Back);
                Call<INavigatedAware>(CurrentPage(navigationPage), a => a.OnNavigatedFrom(parameters));
                goingBack = true;
                try { await _page.Navigation.PopAsync(); }
                finally { goingBack = false; }
                Call<INavigatedAware>(CurrentPage(navigationPage), a => a.OnNavigatedTo(parameters));
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return new NavigationResult { Exception = ex };
            }
        }

        /// <summary>
        /// The page shown inside page: a FlyoutPage's Detail, a NavigationPage's top page, down to
        /// a plain page. PageDialogService shows its alerts on CurrentPage(MainPage).
        /// </summary>
        internal static Page CurrentPage(Page page)
        {
            while (true)
            {
                if (page is FlyoutPage flyout && flyout.Detail != null) page = flyout.Detail;
                else if (page is NavigationPage navigation && navigation.CurrentPage != null) page = navigation.CurrentPage;
                else return page;
            }
        }

        static bool goingBack;

        static INavigationParameters Prepare(INavigationParameters parameters, NavigationMode mode)
        {
            parameters = parameters ?? new NavigationParameters();
            if (parameters is NavigationParameters own) own.Mode = mode;
            return parameters;
        }

        static Queue<string> Parse(string name, out bool absolute)
        {
            var path = name ?? "";
            var scheme = path.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) path = path.Substring(scheme + 3);
            absolute = scheme >= 0 || path.StartsWith("/");
            return new Queue<string>(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        }

        static void CheckAllUsed(Queue<string> segments, string name)
        {
            if (segments.Count > 0)
                throw new InvalidOperationException($"'{name}': nothing holds '{string.Join("/", segments)}'.");
        }

        /// <summary>
        /// Makes the page for the next segment, taking the segments that go inside it: the next
        /// one for a FlyoutPage's Detail; for a NavigationPage the next one as its root (given to
        /// its constructor, which takes a Page) and the rest pushed onto it. Every page made is
        /// added to created, outer ones first.
        /// </summary>
        async Task<Page> Create(Queue<string> segments, List<Page> created)
        {
            var segment = segments.Dequeue();
            var type = _pageType(segment);
            var at = created.Count;

            if (typeof(NavigationPage).IsAssignableFrom(type))
            {
                var takesRoot = type.GetConstructor(new[] { typeof(Page) })
                    ?? throw new MissingMethodException($"{type.Name} has no constructor taking its root page.");
                if (segments.Count == 0) throw new InvalidOperationException($"'{segment}' needs a page to hold.");
                var root = await Create(segments, created);
                var navigationPage = (NavigationPage)Construct(takesRoot, root);
                created.Insert(at, navigationPage);
                navigationPage.Popped += (sender, e) =>
                {
                    // The back key pops without GoBackAsync: its pages hear of it as a Back navigation.
                    if (goingBack) return;
                    var parameters = Prepare(null, NavigationMode.Back);
                    Call<INavigatedAware>(e.Page, a => a.OnNavigatedFrom(parameters));
                    Call<INavigatedAware>(CurrentPage(navigationPage), a => a.OnNavigatedTo(parameters));
                };
                while (segments.Count > 0) await navigationPage.PushAsync(await Create(segments, created));
                return navigationPage;
            }

            var page = (Page)Construct(type.GetConstructor(Type.EmptyTypes)
                ?? throw new MissingMethodException($"{type.Name} has no constructor without parameters."));
            created.Add(page);
            if (page is FlyoutPage flyout && segments.Count > 0) flyout.Detail = await Create(segments, created);
            return page;
        }

        /// <summary>Runs a page constructor, giving out what the page itself throws (e.g. in its view model).</summary>
        static object Construct(ConstructorInfo constructor, params object[] arguments)
        {
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Takes the pages a navigation made and their view models (each once), calls
        /// IInitialize.Initialize on them and returns them for OnNavigatedTo.
        /// </summary>
        static List<object> Start(List<Page> created, INavigationParameters parameters)
        {
            var targets = new List<object>();
            foreach (var page in created)
                foreach (var target in Targets(page))
                    if (!targets.Any(t => ReferenceEquals(t, target))) targets.Add(target);
            CallAll<IInitialize>(targets, i => i.Initialize(parameters));
            return targets;
        }

        /// <summary>
        /// A page and its own view model: its BindingContext, unless that is only inherited from
        /// its parent.
        /// </summary>
        static IEnumerable<object> Targets(Page page)
        {
            if (page == null) yield break;
            yield return page;
            var context = page.BindingContext;
            if (context != null && !ReferenceEquals(context, (page.Parent as BindableObject)?.BindingContext))
                yield return context;
        }

        static void Call<T>(Page page, Action<T> action) => CallAll(Targets(page).ToList(), action);

        static void CallAll<T>(List<object> targets, Action<T> action)
        {
            foreach (var target in targets)
                if (target is T t) action(t);
        }
    }
}
