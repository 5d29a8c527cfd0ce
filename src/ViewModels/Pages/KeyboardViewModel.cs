/*
 * Backs the keyboard page. It holds four combination-key models, L1 to L4, and sends key presses,
 * mouse-button presses, clear, hide and recover actions to the model picked by an index from 1 to
 * 4. After each action it republishes that model's ToString text through the matching observable
 * L#String property. Edits show the save button, which stays visible until the save command calls
 * CombinationKeyManager.SaveKeys. It also builds a localized Bluetooth status line from
 * KeyBoardManager.Status, and it rebuilds that line and the four texts whenever LanguageManager
 * raises Changed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Miteren.Managers;
using Miteren.Models;
using Miteren.Tools;
using System;
using System.Windows;
using System.Windows.Input;

namespace Miteren.ViewModels.Pages
{
    internal partial class KeyboardViewModel : ViewModel
    {
        /// <summary>
        /// Created on the first read of Instance. The private constructor keeps this the single
        /// object, so the language handler is attached once.
        /// </summary>
        private static KeyboardViewModel instance;
        public static KeyboardViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new KeyboardViewModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// Rebuilds BluetoothDeviceName from the keyboard status. Close gives the connected-device
        /// label plus the no-device text, Connected appends deviceName, and Listening shows the
        /// wait text with WaitDeviceTime in seconds. Any other status leaves the previous text
        /// unchanged.
        /// </summary>
        public void ChangeConnectedDeviceStatus()
        {
            switch(KeyBoardManager.Status)
            {
                case KeyBoardManager.BlueToothKeyBoardStatus.Close:
                    BluetoothDeviceName =  LanguageManager.Find("ConnectedDevice") + " " + LanguageManager.Find("NoDevice");
                    break;
                case KeyBoardManager.BlueToothKeyBoardStatus.Connected:
                    BluetoothDeviceName = LanguageManager.Find("ConnectedDevice") + " " + deviceName;
                    break;
                case KeyBoardManager.BlueToothKeyBoardStatus.Listening:
                    BluetoothDeviceName = $"{LanguageManager.Find("WaitConnection")}  ({KeyBoardManager.WaitDeviceTime}s)";
                    break;
            }
        }
        [ObservableProperty]
        private Visibility _saveVisibility = Visibility.Collapsed;

        [ObservableProperty]
        private string _l1String = "";

        [ObservableProperty]
        private string _l2String = "";

        [ObservableProperty]
        private string _l3String = "";

        [ObservableProperty]
        private string _l4String = "";

        /// <summary>
        /// These are the four combinations edited by index 1 to 4. They stay null until
        /// SetCombinationKeyModels assigns them, and every index-based method below needs them set
        /// first.
        /// </summary>
        public CombinationKeyModel L1;
        public CombinationKeyModel L2;
        public CombinationKeyModel L3;
        public CombinationKeyModel L4;

        public string deviceName = "";

        [ObservableProperty]
        private string _bluetoothDeviceName = "";

        public  object lockObject = new object();

        /// <summary>
        /// Holds the time of the last accepted AddKey call and starts at construction time.
        /// </summary>
        private DateTime time = DateTime.Now;
        private KeyboardViewModel()
        {
            ChangeConnectedDeviceStatus();
            LanguageManager.Changed += LanguageChanged;
        }

        public void AddKey(Key key, int index)
        {
            // Drops a key that arrives within 50 ms of the last accepted one. With a key accepted
            // at 0 ms, a key at 30 ms is ignored and a key at 60 ms is taken. Only accepted keys
            // move the reference time, so ignored keys never stretch the window.
            if((DateTime.Now - time).TotalMilliseconds < 50)
                return;
            time = DateTime.Now;
            // An exception from a model or an unassigned slot is logged and not rethrown, and in
            // that case the save button is not shown.
            try
            {
                switch (index)
                {
                    case 1:
                        L1.addKey(key);
                        L1String = L1.ToString();
                        break;
                    case 2:
                        L2.addKey(key);
                        L2String = L2.ToString();
                        break;
                    case 3:
                        L3.addKey(key);
                        L3String = L3.ToString();
                        break;
                    case 4:
                        L4.addKey(key);
                        L4String = L4.ToString();
                        break;
                }
                // Also runs for an index outside 1 to 4, even though no model changes.
                SaveVisibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                ConsoleLogHelper.WriteError(e.Message);
            }
        }

        /// <summary>
        /// Forwards a right-button press to the chosen model and refreshes its text. Unlike AddKey,
        /// there is no 50 ms filter and exceptions are not caught.
        /// </summary>
        public void RightButtonDown(int index)
        {
            switch (index)
            {
                case 1:
                    L1.RightButtonDown();
                    L1String = L1.ToString();
                    break;
                case 2:
                    L2.RightButtonDown();
                    L2String = L2.ToString();
                    break;
                case 3:
                    L3.RightButtonDown();
                    L3String = L3.ToString();
                    break;
                case 4:
                    L4.RightButtonDown();
                    L4String = L4.ToString();
                    break;
            }
            SaveVisibility = Visibility.Visible;
        }
        /// <summary>
        /// Works like RightButtonDown for the left button, with the same refresh and save-button
        /// step.
        /// </summary>
        public void LeftButtonDown(int index)
        {
            switch (index)
            {
                case 1:
                    L1.LeftButtonDown();
                    L1String = L1.ToString();
                    break;
                case 2:
                    L2.LeftButtonDown();
                    L2String = L2.ToString();
                    break;
                case 3:
                    L3.LeftButtonDown();
                    L3String = L3.ToString();
                    break;
                case 4:
                    L4.LeftButtonDown();
                    L4String = L4.ToString();
                    break;
            }
            SaveVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Restores the chosen model and refreshes its text, but leaves the save button as it is.
        /// </summary>
        public void RecoverCombinationKeyModel(int index)
        {
            switch (index)
            {
                case 1:
                    L1.Recover();
                    L1String = L1.ToString();
                    break;
                case 2:
                    L2.Recover();
                    L2String = L2.ToString();
                    break;
                case 3:
                    L3.Recover();
                    L3String = L3.ToString();
                    break;
                case 4:
                    L4.Recover();
                    L4String = L4.ToString();
                    break;
            }

        }

        /// <summary>
        /// Hides the chosen model and refreshes its text, and like recover it does not show the
        /// save button.
        /// </summary>
        public void HideCombinationKeyModel(int index)
        {
            switch (index)
            {
                case 1:
                    L1.Hide();
                    L1String = L1.ToString();
                    break;
                case 2:
                    L2.Hide();
                    L2String = L2.ToString();
                    break;
                case 3:
                    L3.Hide();
                    L3String = L3.ToString();
                    break;
                case 4:
                    L4.Hide();
                    L4String = L4.ToString();
                    break;
            }
        }

        /// <summary>
        /// Stores the references as given. The L#String texts are not refreshed here, so they keep
        /// their old values until the next action or language change.
        /// </summary>
        public void SetCombinationKeyModels(CombinationKeyModel l1, CombinationKeyModel l2, CombinationKeyModel l3, CombinationKeyModel l4)
        {
            L1 = l1;
            L2 = l2;
            L3 = l3;
            L4 = l4;
        }
        private void LanguageChanged(ApplicationLanguage currentLanguage)
        {
            // Only L1 is checked, because SetCombinationKeyModels assigns all four slots together.
            if (L1 != null)
            {
                L1String = L1.ToString();
                L2String = L2.ToString();
                L3String = L3.ToString();
                L4String = L4.ToString();
            }
            ChangeConnectedDeviceStatus();
        }

        /// <summary>
        /// The command parameter is a string from "1" to "4". Any other value changes no model but
        /// still shows the save button.
        /// </summary>
        [RelayCommand]
        private void OnClearButtonClick(string keyIndex)
        {

            switch (keyIndex)
            {
                case "1":
                    L1.Clear();
                    L1String = L1.ToString();
                    break;

                case "2":
                    L2.Clear();
                    L2String = L2.ToString();
                    break;

                case "3":
                    L3.Clear();
                    L3String = L3.ToString();
                    break;

                case "4":
                    L4.Clear();
                    L4String = L4.ToString();
                    break;
            }
            SaveVisibility = Visibility.Visible;
        }

        [RelayCommand]
        public void OnSaveButtonClick()
        {
            // The button hides only after SaveKeys returns without throwing.
            CombinationKeyManager.SaveKeys(); 
            SaveVisibility = Visibility.Collapsed;
        }

        [RelayCommand]
        public void OnOpenBluetoothClick()
        {
            MiteRenTools.OpenBluetoothWindow();
            // Starts the service only from the Close status, so a listening or connected service
            // is not started a second time.
            if(KeyBoardManager.Status == KeyBoardManager.BlueToothKeyBoardStatus.Close)
                KeyBoardManager.StartBlueToothKeyBoardService();
        }
    }
}
