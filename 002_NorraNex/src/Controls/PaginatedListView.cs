/*
 * Two Xamarin.Forms control extensions. PaginatedListView requests the next page by executing
 * LoadMoreCommand when the last item of its ItemsSource appears, and shows a footer spinner while
 * IsBusy is true. ToolbarItemEx adds an IsVisible property that shows or hides the item by adding
 * it to or removing it from its parent ContentPage's ToolbarItems.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using System.Windows.Input;
using System.Collections;

namespace NorraNex.Controls
{
    public class PaginatedListView : ListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(
            propertyName: "LoadMoreCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(PaginatedListView),
            defaultValue: default(ICommand));

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        /// <summary>
        /// Spinner created in the constructor and hosted in Footer; its visibility follows IsBusy.
        /// </summary>
        ActivityIndicator ActivityIndicator_Loading;

        public PaginatedListView()
        {
            ActivityIndicator_Loading = new ActivityIndicator
            {
                Color = Color.Gray,
                IsRunning = true,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Footer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    ActivityIndicator_Loading
                },
                Padding = new Thickness(0, 5, 0, 5)
            };

            this.ItemAppearing += PaginatedListView_ItemAppearing;
        }

        void PaginatedListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Works only when ItemsSource implements IList. The appearing item is compared by
            // reference with the last element, since both operands are typed object.
            var items = this.ItemsSource as IList;

            if (items != null && e.Item == items[items.Count - 1])
            {
                // CanExecute(null) is checked first, so the command can refuse further loads;
                // while it allows them, the command runs on each appearance of the last item.
                if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
                {
                    LoadMoreCommand.Execute(null);
                }
            }
        }

        public static readonly BindableProperty IsBusyProperty =
         BindableProperty.Create(
         propertyName: "IsBusy",
         returnType: typeof(bool),
         declaringType: typeof(PaginatedListView),
         defaultValue: default(bool),
         defaultBindingMode: BindingMode.TwoWay,
         propertyChanged: (bindable, oldValue, newValue) =>
         {
             // Routes binding changes through the CLR setter so the spinner also updates when
             // IsBusy is set by a binding. SetValue there repeats the current value, so this
             // callback does not fire again.
             var ctrl = (PaginatedListView)bindable;
             ctrl.IsBusy = (bool)newValue;
         }
      );

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set
            {
                SetValue(IsBusyProperty, value);
                if (ActivityIndicator_Loading != null)
                {
                    ActivityIndicator_Loading.IsVisible = value;
                }
            }
        }
    }

    public class ToolbarItemEx : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(
            propertyName: "IsVisible",
            returnType: typeof(bool),
            declaringType: typeof(ToolbarItemEx), defaultValue: true, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnIsVisibleChanged);

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public ContentPage ParentPage
        {
            get
            {
                return (Parent as ContentPage);
            }
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable != null)
            {
                IList<ToolbarItem> items = null;
                var item = bindable as ToolbarItemEx;
                bool newVisible = false;
                if (item != null)
                {
                    newVisible = (bool)newvalue;
                    // Without a ContentPage parent the change has no effect, so IsVisible set
                    // before the item is on a page is not applied at that time.
                    if (item.ParentPage == null) return;
                    items = item.ParentPage.ToolbarItems;


                    // The list is changed on the main thread. The Contains checks mean repeated
                    // settings never add the item twice or try to remove it when it is absent.
                    Device.BeginInvokeOnMainThread(() =>
                                              {
                                                  if (newVisible && !items.Contains(item))
                                                  {
                                                      items.Add(item);
                                                  }
                                                  else if (!newVisible && items.Contains(item))
                                                  {
                                                      items.Remove(item);
                                                  }
                                              });
                }
            }
        }
    }
}
