/*
 * Code-behind for the Bluetooth keyboard page; its one button opens the Windows Bluetooth settings
 * page through Explorer and the ms-settings URI.
 */
using Miteren.Tools;
using System.Windows;
using System.Windows.Controls;

namespace Miteren.Views
{
    /// <summary>
    /// Interaction logic for BluetoothKeyBoardView.xaml
    /// </summary>
    public partial class BluetoothKeyBoardView : UserControl
    {
        public BluetoothKeyBoardView()
        {
            InitializeComponent();
        }

        private void Button_Bluetooth_Click(object sender, RoutedEventArgs e)
        {
            MiteRenTools.SystemCommand("explorer.exe ms-settings:bluetooth");
        }
    }
}
