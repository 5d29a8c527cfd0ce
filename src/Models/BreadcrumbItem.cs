/*
 * Describes one breadcrumb entry that can navigate back to a page, built either from an existing
 * NavigationViewItem or from a resource key and a page type. The resource key chooses both where
 * the display name comes from and how navigation is done.
 */
using Miteren.Managers;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace Miteren.Models
{


    public class BreadcrumbItem
    {
        public NavigationViewItem Item { get; set; }
        public string Name { get; set; }
        public string? ResourceKey { get; set; }
        public Type ItemType { get; set; }
        public NavigationView RootNavigation { get; set; }
        /// <summary>
        /// ResourceKey stays null here, which makes Reset and show take their item branches.
        /// </summary>
        public BreadcrumbItem(NavigationViewItem item, NavigationView navigationView)
        {
            this.Item = item;
            this.RootNavigation = navigationView;
            this.Name = item.Name;
            this.ItemType = item.TargetPageType;
        }
        /// <summary>
        /// Item stays null here, so Reset must take the ResourceKey branch and never reads Item.
        /// </summary>
        public BreadcrumbItem(string resourceKey, Type itemType, NavigationView navigationView)
        {
            this.RootNavigation = navigationView;
            this.ResourceKey = resourceKey;
            this.Name = LanguageManager.Find(resourceKey);
            this.ItemType = itemType;
        }

        /// <summary>
        /// Reloads Name through LanguageManager when there is a resource key; otherwise it copies
        /// the item's Name again.
        /// </summary>
        public void Reset()
        {
            if (this.ResourceKey != null)
            {
                this.Name = LanguageManager.Find(this.ResourceKey);
            }
            else
            {
                this.Name = this.Item.Name;

            }
        }

        /// <summary>
        /// Resource-key entries navigate with NavigateWithHierarchy, and item-based entries use a
        /// plain Navigate to the same page type.
        /// </summary>
        public void show()
        {
            if (this.ResourceKey != null)
            {
                RootNavigation.NavigateWithHierarchy(this.ItemType);
            }
            else
            {
                RootNavigation.Navigate(this.ItemType);
            }
        }
    }
}
