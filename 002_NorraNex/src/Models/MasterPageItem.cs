/*
 * Pairs a title and icon source with a target Type and Prism NavigationParameters; it has no
 * logic.
 */
using System;

using Prism.Navigation;

namespace NorraNex.Models
{
    public class MasterPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
        public NavigationParameters Parameters { get; set; }

        public MasterPageItem()
        {
        }
    }
}
