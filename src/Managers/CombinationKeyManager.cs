/*
 * Binds four saved key combinations to four hardware scan codes and replays them when those keys
 * are pressed. Initialize must run first: it builds L1 to L4 from the stored settings strings,
 * hands them to the keyboard page's view model, and subscribes to the keyboard hook. Each hook
 * event picks the matching combination and calls its Down or Up, which send the saved combination,
 * not the unsaved edit. SaveKeys commits the edits and writes them back to settings, and Free
 * unsubscribes from the hook.
 */
using Miteren.Models;
using Miteren.Properties;
using Miteren.ViewModels.Pages;

namespace Miteren.Managers
{
    internal class CombinationKeyManager
    {
        private static KeyboardViewModel viewModel;

        /// <summary>
        /// Stay null until Initialize runs; the view model gets these same instances, so edits made
        /// on the page change what the hook replays.
        /// </summary>
        public static CombinationKeyModel L1;
        public static CombinationKeyModel L2;
        public static CombinationKeyModel L3;
        public static CombinationKeyModel L4;

        private static CombinationKeyModel ckm;

        public static void Initialize()
        {
            Tools.ConsoleLogHelper.WriteLine("Initialize CombinationKeyManager");
            L1 = new CombinationKeyModel(Miteren.Properties.Settings.Default.L1);
            L2 = new CombinationKeyModel(Miteren.Properties.Settings.Default.L2);
            L3 = new CombinationKeyModel(Miteren.Properties.Settings.Default.L3);
            L4 = new CombinationKeyModel(Miteren.Properties.Settings.Default.L4);
            viewModel = KeyboardViewModel.Instance;
            viewModel.SetCombinationKeyModels(L1, L2, L3, L4);

            KeyBoardManager.KeyboardHook += KeyBoardManager_KeyboardHook;
        }

        private static void KeyBoardManager_KeyboardHook(object sender, Event.KeyBoardHookEventArgs e)
        {
            switch (e.ScanCode)
            {
                // Only these four scan codes map to L1 to L4; any other code sets ckm to null, and
                // the event is ignored.
                case 0x71:
                    ckm = L1;
                    break;
                case 0x72:
                    ckm = L2;
                    break;
                case 0x74:
                    ckm = L3;
                    break;
                case 0x75:
                    ckm = L4;
                    break;
                default:
                    ckm = null;
                    break;
            }

            if (ckm != null)
            {
                // A press calls Down and a release calls Up, so holding the key holds the
                // combination for the same length of time.
                if (e.IsDown)
                {
                    ckm.Down();
                }
                else
                {
                    ckm.Up();
                }
            }

            // Cleared after each event so a later unmatched code can never reuse the previous
            // combination.
            ckm = null;
        }

        /// <summary>
        /// Order matters: Save commits each model's working edits into its saved fields, and
        /// ToSaveString reads only those saved fields. Reversed, the settings would keep the old
        /// values. The final Save call writes all four strings to disk at once.
        /// </summary>
        public static void SaveKeys()
        {
            L1.Save();
            L2.Save();
            L3.Save();
            L4.Save();
            Miteren.Properties.Settings.Default.L1 = L1.ToSaveString();
            Miteren.Properties.Settings.Default.L2 = L2.ToSaveString();
            Miteren.Properties.Settings.Default.L3 = L3.ToSaveString();
            Miteren.Properties.Settings.Default.L4 = L4.ToSaveString();

            Miteren.Properties.Settings.Default.Save();
        }

        public static void Free()
        {
            KeyBoardManager.KeyboardHook -= KeyBoardManager_KeyboardHook;
        }
    }
}
