// Stand-in for Xamarin.Essentials (the served build throws off a real device):
// Browser and Launcher print the address they would open ("Browser opens <url>") to the
// phone's text screen (Console.Out) instead of starting a browser app.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public enum BrowserTitleMode
    {
        Default,
        Show,
        Hide
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }

        public BrowserTitleMode TitleMode { get; set; }
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Console.Out.WriteLine("Browser opens " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        // A web address is handed to the phone's browser.
        public static Task OpenAsync(Uri uri)
        {
            Console.Out.WriteLine("Browser opens " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }
}
