/*
 * Backs the virtual display page with one shared instance, created on first use of Instance, that
 * edits the virtual display settings. The toggle writes IsOpenVirtualScreenWhenStart at once,
 * while the hardware ID is edited locally and saved only by Apply. CheckApplyVisible shows the
 * Apply button whenever the edited ID differs from the saved one, and runs after every edit and
 * every save.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Miteren.Settings;
using Miteren.Tools;
using Miteren.ViewModels.Pages;
using System.Windows;

namespace Miteren.ViewModels.Pages
{
    public partial class SunshineViewModel : ViewModel
    {
        private static SunshineViewModel instance;

        public static SunshineViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SunshineViewModel();
                }
                return instance;
            }
        }

        [ObservableProperty]
        private bool _clicked;

        /// <summary>
        /// Starts from the saved ID, so the edited and saved values match and Apply starts hidden.
        /// </summary>
        [ObservableProperty]
        private string _virtualDisplayHardwareId = MiteRenSetting.VirtualDisplayHardwareId;

        [ObservableProperty]
        private Visibility _buttonApplyVisible = Visibility.Hidden;


        private SunshineViewModel()
        {

        }

        [RelayCommand]
        private void OnToggleSwitchClicked()
        {
            // Saved on each click, with no Apply step.
            MiteRenSetting.IsOpenVirtualScreenWhenStart = Clicked;
        }

        [RelayCommand]
        private void OnButtonApplyClicked()
        {
            MiteRenSetting.VirtualDisplayHardwareId = VirtualDisplayHardwareId;
            CheckApplyVisible();
        }

        /// <summary>
        /// Called by the toolkit's generated setter on each change of VirtualDisplayHardwareId, so
        /// typing shows or hides Apply immediately.
        /// </summary>
        partial void OnVirtualDisplayHardwareIdChanged(string oldValue, string newValue)
        {
            CheckApplyVisible();
        }

        private void CheckApplyVisible()
        {
            if(MiteRenSetting.VirtualDisplayHardwareId == VirtualDisplayHardwareId)
            {
                ButtonApplyVisible = Visibility.Hidden;
            }
            else
            {
                ButtonApplyVisible = Visibility.Visible;
            }
        }
    }
}
