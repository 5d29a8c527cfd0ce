/*
 * One breadcrumb entry that can refresh its name and navigate to its page. It is built either from
 * a navigation view item, taking the item's name, or from a resource key looked up through
 * LanguageManager. Whether ResourceKey is null decides both how Reset refreshes Name and whether
 * show uses NavigateWithHierarchy or plain Navigate.
 */
using Miteren.Managers;
using Wpf.Ui.Controls;

namespace Miteren.Views.Models
{
    public class BreadcrumbItem
    {
        public NavigationViewItem Item { get; set; }
        public NavigationView RootNavigation { get; set; }
        public string Name { get; set; }
        public string ResourceKey { get; set; }

        public System.Type ItemType { get; set; }

        public BreadcrumbItem(NavigationViewItem item, NavigationView navigationView)
        {
            this.Item = item;
            this.RootNavigation = navigationView;
            this.Name = item.Name;
            // The page type that show navigates to.
            this.ItemType = item.TargetPageType;
        }
        public BreadcrumbItem(string resourceKey, System.Type itemType, NavigationView navigationView)
        {
            this.RootNavigation = navigationView;
            this.ResourceKey = resourceKey;
            this.Name = LanguageManager.Find(resourceKey);
            this.ItemType = itemType;
        }
        /// <summary>
        /// Keyed crumbs look their text up again so they follow a language change, while item-based
        /// crumbs copy the item's Name.
        /// </summary>
        public void Reset()
        {
            if (ResourceKey != null)
            {
                this.Name = LanguageManager.Find(ResourceKey);
            }
            else
            {
                this.Name = Item.Name;
            }
        }
        public void show()
        {
            if (ResourceKey != null)
            {
                RootNavigation.NavigateWithHierarchy(ItemType);
            }
            else
            {
                RootNavigation.Navigate(ItemType);
            }
        }
    }
}
