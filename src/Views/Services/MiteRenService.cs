/*
 * Holds one lazily created navigation, snackbar and content dialog service for the whole app,
 * reached through static properties, and shows messages with them. The services are created
 * without controls. MainWindow attaches its navigation view, snackbar presenter and dialog host to
 * them when it loads. Success and warning notices are queued onto the UI thread, while ShowMessage
 * opens a modal message box and can be awaited.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Wpf.Ui;
using Wpf.Ui.Controls;
using Miteren.Managers;

namespace Miteren.Views.Services
{
    class MiteRenService
    {
        private static Wpf.Ui.NavigationService? navigationService = null;
        private static Wpf.Ui.SnackbarService? snackbarService = null;
        private static Wpf.Ui.ContentDialogService? contentDialogService = null;
        public static Wpf.Ui.NavigationService NavigationService
        {
            get
            {
                // Created with a null service provider; its navigation control is supplied later
                // through SetNavigationControl.
                if (navigationService is null) navigationService = new Wpf.Ui.NavigationService(null!);
                return navigationService;
            }
        }
        public static Wpf.Ui.SnackbarService SnackbarService
        {
            get
            {
                if (snackbarService is null) snackbarService = new Wpf.Ui.SnackbarService();
                return snackbarService;
            }
        }
        public static Wpf.Ui.ContentDialogService ContentDialogService
        {
            get
            {
                if (contentDialogService is null) contentDialogService = new Wpf.Ui.ContentDialogService();
                return contentDialogService;
            }
        }
        /// <summary>
        /// Builds a fresh message box each call and completes when the user closes it.
        /// </summary>
        public static async Task ShowMessage(string title, string content)
        {
            Wpf.Ui.Controls.MessageBox messageBox = new Wpf.Ui.Controls.MessageBox();
            messageBox.Title = title;
            messageBox.Content = content;
            await messageBox.ShowDialogAsync();
        }
        public static void ShowSuccess(string info)
        {
            // BeginInvoke queues the snackbar on the UI thread and returns at once, so a save
            // handler or a background thread can call this without blocking.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SnackbarService.Show(
                    LanguageManager.Find("Notice"),
                    info,
                    ControlAppearance.Success,
                    new SymbolIcon(SymbolRegular.Checkmark28, 14),
                    TimeSpan.FromSeconds(3)
                );
            }, null);
        }
        public static void ShowWarning(string info)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Same as ShowSuccess but with the Danger look and a warning icon, titled by the
                // localized Warning text, for three seconds.
                SnackbarService.Show(
                    LanguageManager.Find("Warning"),
                    info,
                    ControlAppearance.Danger,
                    new SymbolIcon(SymbolRegular.Warning28, 14),
                    TimeSpan.FromSeconds(3)
                );
            }, null);
        }
    }
}
