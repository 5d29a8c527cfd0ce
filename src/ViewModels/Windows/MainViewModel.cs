/*
 * Keeps the main window's breadcrumb trail. The private breadcrumbItems list holds the trail, and
 * BreadcrumbBarMenus is the observable copy bound to the UI, rebuilt from it by
 * ResetBreadcrumbItemsCollection. Adding, replacing or selecting a crumb edits the private list
 * first and then rebuilds. A language change also rebuilds, so each crumb reloads its display
 * name. One lazily created instance is shared through Instance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Wpf.Ui.Controls;
using CommunityToolkit.Mvvm.Input;
using Wpf.Ui;
using Miteren.Views.Pages;
using Miteren.Views.Models;
using Miteren.Managers;

namespace Miteren.ViewModels.Windows
{
    public partial class MainViewModel : ViewModel
    {
        private static MainViewModel instance;
        /// <summary>
        /// The instance is created on the first read of Instance and reused after that; the
        /// constructor is private.
        /// </summary>
        public static MainViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MainViewModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// The trail itself; BreadcrumbBarMenus is cleared and refilled from this list rather than
        /// edited on its own.
        /// </summary>
        private ObservableCollection<BreadcrumbItem> breadcrumbItems = new();
        [ObservableProperty]
        private ObservableCollection<BreadcrumbItem> _breadcrumbBarMenus = new();
        private MainViewModel()
        {
            LanguageManager.Changed += LanguageManager_Changed;
        }

        private void LanguageManager_Changed(ApplicationLanguage currentLanguage)
        {
            ResetBreadcrumbItemsCollection();
        }

        [RelayCommand]
        private void OnBreadcrumbBarMenusSelected(object item)
        {
            if (item is not BreadcrumbItem selectedItem)
            {
                return;
            }
            // 清除之后的所有文字
            var index = BreadcrumbBarMenus.IndexOf(selectedItem);
            var count = 0;

            // Navigates to the selected crumb's page before the trail is trimmed.
            selectedItem.show();
            breadcrumbItems.Clear();
            foreach (var breadcrumbItem in BreadcrumbBarMenus)
            {
                if (count++ > index) break;
                breadcrumbItems.Add(breadcrumbItem);
            }

            ResetBreadcrumbItemsCollection();
        }

        private void ResetBreadcrumbItemsCollection()
        {
            // Each crumb is reset and re-added so the bound bar shows its current localized name.
            BreadcrumbBarMenus.Clear();
            foreach (var item in breadcrumbItems)
            {
                item.Reset();
                BreadcrumbBarMenus.Add(item);
            }
        }

        public void AddBreadcrumbItems(BreadcrumbItem menuItem)
        {
            breadcrumbItems.Add(menuItem);
            ResetBreadcrumbItemsCollection();
            menuItem.show();
        }

        /// <summary>
        /// Replaces the whole trail with one crumb and, unlike AddBreadcrumbItems, does not
        /// navigate.
        /// </summary>
        public void SetBreadcrumbItems(BreadcrumbItem menuItem)
        {
            breadcrumbItems.Clear();
            breadcrumbItems.Add(menuItem);
            ResetBreadcrumbItemsCollection();
        }
    }
}
