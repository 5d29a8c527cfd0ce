/*
 * Static helpers for user feedback and shared Wpf.Ui services. ShowMessage awaits a modal
 * MessageBox, while ShowSuccess and ShowWarning post localized snackbar notices through the shared
 * SnackbarService. The NavigationService, SnackbarService and ContentDialogService are each
 * created on first access and the same instance is reused afterwards, so every caller works with
 * one object of each kind.
 */
using System.Windows.Controls;
using Wpf.Ui;
using Wpf.Ui.Controls;
using MessageBox = Wpf.Ui.Controls.MessageBox;

namespace Miteren.Services
{
    class MiteRenService
    {
        #region 对话框类方法
        /// <summary>
        /// The returned task completes only after the user closes the dialog.
        /// </summary>
        public static async Task ShowMessage(string title, string content)
        {
            var msg = new MessageBox
            {
                Title = title,
                Content = content,
            };
            await msg.ShowDialogAsync();
        }

        /// <summary>
        /// Shows a success snackbar for three seconds, titled with the localized "Notice" text.
        /// </summary>
        public static void ShowSuccess(string info)
        {
            SnackbarService.Show(
              Managers.LanguageManager.Find("Notice"),
              info,
              ControlAppearance.Success,
              new SymbolIcon(SymbolRegular.Checkmark28, 14),
              TimeSpan.FromSeconds(3)
            );
        }
        /// <summary>
        /// Shows a warning in the Danger style for three seconds, titled with the localized
        /// "Warning" text.
        /// </summary>
        public static void ShowWarning(string info)
        {
            SnackbarService.Show(
              Managers.LanguageManager.Find("Warning"),
              info,
              ControlAppearance.Danger,
              new SymbolIcon(SymbolRegular.Warning28, 14),
              TimeSpan.FromSeconds(3)
            );
        }
        #endregion

        #region Fluent库信息

        private static NavigationService? navigationService;
        public static NavigationService NavigationService
        {
            get
            {
                if (navigationService == null)
                {
                    navigationService = new NavigationService();
                }
                return navigationService;
            }
        }

        private static SnackbarService? snackbarService;
        public static SnackbarService SnackbarService
        {
            get
            {
                if (snackbarService == null)
                {
                    snackbarService = new SnackbarService();
                }
                return snackbarService;
            }
        }

        private static ContentDialogService? contentDialogService;
        public static ContentDialogService ContentDialogService
        {
            get
            {
                if (contentDialogService == null)
                {
                    contentDialogService = new ContentDialogService();
                }
                return contentDialogService;
            }
        }
        #endregion
    }
}
