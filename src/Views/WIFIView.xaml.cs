/*
 * Code-behind for the Wi-Fi hotspot page, which mirrors WiFiDirectManager's SSID, password and
 * status in its controls. The text boxes start from the stored values, and each change button
 * appears only while the hotspot is not Down and the typed value differs from the stored one. The
 * start, change and close buttons write the typed values to the manager before calling Start or
 * Stop, and SetPage refreshes button visibility from the manager's status.
 */
using Miteren.Managers;
using System.Windows;
using System.Windows.Controls;

namespace Miteren.Views
{
    /// <summary>
    /// Interaction logic for WIFIView.xaml
    /// </summary>
    public partial class WIFIView : UserControl
    {
        public WIFIView()
        {
            InitializeComponent();
            Input_WIFI_SSID.Text = Managers.WiFiDirectManager.SSID;
            Input_WIFI_Pass.Text = Managers.WiFiDirectManager.PASS;
            SetPage();
        }

        /// <summary>
        /// Runs SetPage only when the changed property is named "WifiView" and ignores every other
        /// name.
        /// </summary>
        private void PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WifiView")
            {
                SetPage();
            }
        }

        private void Input_WIFI_Pass_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox? textBox = sender as TextBox;
            if (textBox is null)
                return;
            // Visibility is worked out from the text as it was typed, before filtering; with SSID
            // "abc" stored, the hotspot Up and "abcd" typed, the change button is shown.
            var status = Managers.WiFiDirectManager.PASS == Input_WIFI_Pass.Text || Managers.WiFiDirectManager.Status == WiFiStatusType.Down;
            // The null check lets this handler run before the button field has been assigned.
            if (Button_Change_Pass != null)
                Button_Change_Pass.Visibility = status ? Visibility.Hidden : Visibility.Visible;

            string pattern = "[^a-zA-Z0-9]";
            string filteredText = System.Text.RegularExpressions.Regex.Replace(textBox.Text, pattern, "");

            // Writing the filtered text raises TextChanged again; the second pass finds nothing to
            // remove, so it does not loop and it recomputes visibility from the filtered text.
            if (filteredText != textBox.Text)
            {
                textBox.Text = filteredText;
            }

        }

        private void Input_WIFI_SSID_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same visibility rule as for the password: the button is hidden when the text matches
            // the stored SSID or the hotspot is Down.
            var status = Managers.WiFiDirectManager.SSID == Input_WIFI_SSID.Text || Managers.WiFiDirectManager.Status == WiFiStatusType.Down;
            if (Button_Change_SSID != null)
                Button_Change_SSID.Visibility = status ? Visibility.Hidden : Visibility.Visible;
        }

        private void Button_Start_WIFI_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both values are written before Start so the hotspot uses what is typed now. An
                // exception from Start is logged and shown as a failed start.
                Managers.WiFiDirectManager.SSID = Input_WIFI_SSID.Text;
                Managers.WiFiDirectManager.PASS = Input_WIFI_Pass.Text;
                WiFiDirectManager.Start(false);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the user sees the localized
                // "WIFIError" warning.
                Tools.ConsoleLogHelper.WriteError(ex.Message);
                Services.MiteRenService.ShowWarning(LanguageManager.Find("WIFIError"));
                return;
            }
        }

        private void Button_Close_WIFI_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from Stop is dropped without logging or notice, and the buttons
                // are not refreshed here.
                WiFiDirectManager.Stop();
            }
            catch (Exception)
            {
                return;
            }
        }

        private void SetPage()
        {
            try
            {
                // Invoke runs the updates on the UI thread, so SetPage can also be called from
                // another thread; an exception is swallowed and leaves the buttons as they were.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var status = Managers.WiFiDirectManager.SSID == Input_WIFI_SSID.Text || Managers.WiFiDirectManager.Status == WiFiStatusType.Down;
                    Button_Change_SSID.Visibility = status ? Visibility.Hidden : Visibility.Visible;
                    status = Managers.WiFiDirectManager.PASS == Input_WIFI_Pass.Text || Managers.WiFiDirectManager.Status == WiFiStatusType.Down;
                    Button_Change_Pass.Visibility = status ? Visibility.Hidden : Visibility.Visible;
                    // Only Up shows the close button; any other status shows the start button.
                    if (Managers.WiFiDirectManager.Status == WiFiStatusType.Up)
                    {
                        Button_Start_WIFI.Visibility = Visibility.Hidden;
                        Button_Close_WIFI.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Button_Start_WIFI.Visibility = Visibility.Visible;
                        Button_Close_WIFI.Visibility = Visibility.Hidden;
                    }
                });
            }
            catch (Exception)
            {
                return;
            }
        }
        /// <summary>
        /// Writes both fields, not just the SSID, then calls Start(false) again, exactly as the
        /// password change handler does.
        /// </summary>
        private void Button_Change_SSID_Click(object sender, RoutedEventArgs e)
        {
            Managers.WiFiDirectManager.SSID = Input_WIFI_SSID.Text;
            Managers.WiFiDirectManager.PASS = Input_WIFI_Pass.Text;
            WiFiDirectManager.Start(false);
        }

        private void Button_Change_Pass_Click(object sender, RoutedEventArgs e)
        {
            Managers.WiFiDirectManager.SSID = Input_WIFI_SSID.Text;
            Managers.WiFiDirectManager.PASS = Input_WIFI_Pass.Text;
            WiFiDirectManager.Start(false);
        }
    }
}
