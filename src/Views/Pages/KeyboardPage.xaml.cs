/*
 * Records key presses into one of four key slots of the shared KeyboardViewModel while that slot's
 * text box has focus. Gaining focus starts a keyboard hook whose callback passes each key-down,
 * with the slot number, to the view model and swallows it. Losing focus releases the hook and
 * resets the slot to 0. Static fields carry the focused box and slot from the focus handlers to
 * the static callback and the mouse handlers.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Miteren.Helpers;
using Miteren.ViewModels.Pages;
using Miteren.Tools;
using Key = System.Windows.Input.Key;

namespace Miteren.Views.Pages;


public partial class KeyboardPage : System.Windows.Controls.Page
{
    /// <summary>
    /// Static, like index and textBox, so the static HookCallback can reach it; every new page
    /// points it at the same singleton.
    /// </summary>
    private static KeyboardViewModel viewModel;
    private readonly object lockObject = new object();
    private static int index = 0;
    private static System.Windows.Controls.TextBox textBox = null;
    public KeyboardPage()
    {
        viewModel = KeyboardViewModel.Instance;
        this.DataContext = viewModel;
        this.InitializeComponent();
    }

    private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        // Marks every key event handled so nothing is typed into the box; keys reach the view
        // model through the hook instead.
        e.Handled = true;
    }

    /// <summary>
    /// A key press, recorded or not, returns -1 and goes no further; a negative code and every
    /// other message are passed on to the next hook.
    /// </summary>
    static nint HookCallback(int nCode, int wParam, nint lParam)
    {
        try
        {
            if (nCode >= 0)
            {
                if (wParam == KeyBoardHelper.WM_KEYDOWN || wParam == KeyBoardHelper.WM_SYSKEYDOWN) // Key pressed
                {
                    // Reads the first 32-bit value at lParam as the virtual-key code and turns it
                    // into a WPF Key.
                    Key key = KeyInterop.KeyFromVirtualKey(Marshal.ReadInt32(lParam));
                    if (textBox != null && viewModel != null)
                    {
                        viewModel.AddKey(key, index);
                    }
                    return -1;
                }
            }
            return KeyBoardHelper.CallNextHookEx(0, nCode, wParam, lParam);
        }
        catch (Exception ex)
        {
            ConsoleLogHelper.WriteError(ex.Message);

            return -1;
        }
    }

    private void TextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        // Means only one textbox can be focused. 
        lock (lockObject)
        {
            KeyBoardHelper.StartHook(HookCallback);
            textBox = (System.Windows.Controls.TextBox)sender;
            // Maps the box name to a slot, TextL1 to 1 up to TextL4 to 4. Any other name leaves
            // index as it stands, which is normally 0 after the last focus loss, and then no model
            // is hidden.
            switch (textBox.Name)
            {
                case ("TextL1"):
                    index = 1;
                    break;
                case ("TextL2"):
                    index = 2;
                    break;
                case ("TextL3"):
                    index = 3;
                    break;
                case ("TextL4"):
                    index = 4;
                    break;
            }
            if (index != 0)
            {
                viewModel.HideCombinationKeyModel(index);
            }
        }
    }


    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        lock (lockObject)
        {
            KeyBoardHelper.ReleaseHook();
            System.Windows.Controls.TextBox tmpBox = (System.Windows.Controls.TextBox)sender;
            if (index != 0)
            {
                viewModel.RecoverCombinationKeyModel(index);
            }
            if (textBox == tmpBox)
            {
                textBox = null;
            }
            index = 0;
        }
    }

    private void TextBox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Only the box being recorded swallows the click and reports it with its slot; clicks on
        // any other box proceed as usual.
        if (textBox == (System.Windows.Controls.TextBox)sender)
        {
            e.Handled = true;
            viewModel.RightButtonDown(index);
        }
    }

    private void TextBox_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
    }

    private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (textBox == (System.Windows.Controls.TextBox)sender)
        {
            e.Handled = true;
            viewModel.LeftButtonDown(index);
        }
    }
}
