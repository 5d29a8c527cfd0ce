/*
 * Backs the Wi-Fi Direct page with one shared instance that edits the SSID and password held by
 * WiFiDirectManager. Switching on runs the same validation and restart as Apply, switching off
 * stops the manager, and edits stay local until a valid Apply copies them to the manager and
 * restarts it. CheckButtonApply runs after every edit and action so the Apply button appears only
 * while the switch is on and the fields differ from the manager's values.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Miteren.Managers;
using Miteren.Views.Services;
using System.Windows;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;

namespace Miteren.ViewModels.Pages
{
    public partial class WiFiDirectViewModel : ViewModel
    {
        private static WiFiDirectViewModel instance;

        public static WiFiDirectViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WiFiDirectViewModel();
                }
                return instance;
            }
        }

        [ObservableProperty]
        private bool _clicked;

        [ObservableProperty]
        private string _sSID = "";

        [ObservableProperty]
        private string _pASS = "";

        [ObservableProperty]
        private Visibility _buttonApplyVisible;

        private void CheckButtonApply()
        {
            // Both flags require Clicked, so with the switch off the button stays hidden however
            // much the fields differ.
            bool ssidChanged = (WiFiDirectManager.SSID != SSID && Clicked);
            bool passChanged = (WiFiDirectManager.PASS != PASS && Clicked);
            ButtonApplyVisible = (ssidChanged || passChanged) ? Visibility.Visible : Visibility.Hidden;
        }

        [RelayCommand]
        private void OnToggleSwitchClicked()
        {
            if (Clicked)
            {
                OnButtonApplyClicked();
            }
            else
            {
                WiFiDirectManager.Stop();
            }
            // Rechecked here because turning the switch off hides the button even while edits are
            // pending.
            CheckButtonApply();
        }

        [RelayCommand]
        private void OnButtonApplyClicked()
        {
            // Checks run in order, emptiness first and then length; a 7-character password such as
            // "abc1234" passes the first check and stops at the second, leaving the manager
            // unchanged.
            if (SSID == "" || PASS == "")
            {
                MiteRenService.ShowWarning(LanguageManager.Find("Warning_NullSSIDandPass"));
                return;
            }
            if(PASS.Length < 8)
            {
                MiteRenService.ShowWarning(LanguageManager.Find("Warning_PassLength"));
                return;
            }
            // After these copies the fields equal the manager's values, so the check below hides
            // the button.
            WiFiDirectManager.SSID = SSID;
            WiFiDirectManager.PASS = PASS;
            WiFiDirectManager.Restart();
            CheckButtonApply();
        }

        partial void OnSSIDChanged(string oldValue, string newValue)
        {
            CheckButtonApply();
        }

        partial void OnPASSChanged(string oldValue, string newValue)
        {
            CheckButtonApply();
        }
    }
}
