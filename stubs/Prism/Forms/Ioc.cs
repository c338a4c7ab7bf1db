// Stand-in for Prism.Forms (not served here): the registration side that the app and the
// Android initializer see.
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>The platform's own registrations, made before the app's.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>Makes TView reachable by navigation under name (default: the type's name).</summary>
        void RegisterForNavigation<TView>(string name = null) where TView : Page;
    }
}
