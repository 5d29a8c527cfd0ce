/*
 * Supplies the tray icon's localized title and menu texts, plus two commands. One command toggles
 * the main window between hidden and shown, and the other ends the application. The texts load at
 * construction and reload on every LanguageManager.Changed event.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Miteren.Managers;
using Miteren.Views.Windows;
using System.Windows;

namespace Miteren.ViewModels.Resources
{
    public partial class NotifyIconViewModel : ViewModel
    {
        private static NotifyIconViewModel instance;
        public static NotifyIconViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NotifyIconViewModel();
                }
                return instance;
            }
        }
        [ObservableProperty]
        private string _notifyIconOpen = "";
        [ObservableProperty]
        private string _notifyIconExit = "";
        [ObservableProperty]
        private string _title = "";

        /// <summary>
        /// Private, so Instance holds the only object and the language handler is attached once.
        /// </summary>
        private NotifyIconViewModel() 
        {
            SetLanguage();
            LanguageManager.Changed += LanguageChanged;
        }
        private void SetLanguage()
        {
            Title = LanguageManager.Find("Title");
            NotifyIconOpen = LanguageManager.Find("NotifyIconOpen");
            NotifyIconExit = LanguageManager.Find("NotifyIconExit");          
        }
        private void LanguageChanged(ApplicationLanguage currentLanguage)
            => SetLanguage();

        [RelayCommand]
        public void OnShowWindow()
        {
            // Marshals to the UI thread, where window visibility must be changed. A visible window
            // is hidden, and a hidden one is brought back through MainWindow.ShowMiteRen.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var mainWindow = (MainWindow)Application.Current.MainWindow;
                if (mainWindow.IsVisible)
                {
                    mainWindow.Hide();
                }
                else
                {
                    MainWindow.ShowMiteRen();
                }

            });
        }
        [RelayCommand]
        public void OnExitApplication()
        {
            Application.Current.Shutdown();
        }

    }
}
