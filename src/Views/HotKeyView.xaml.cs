using System.Windows.Controls;

namespace Miteren.Views
{
    /// <summary>
    /// Interaction logic for HotKeyView.xaml
    /// </summary>
    public partial class HotKeyView : UserControl
    {
        /// <summary>
        /// Holds no logic beyond loading the XAML labels and grid.
        /// </summary>
        public HotKeyView()
        {

            InitializeComponent();
        }

    }
}
