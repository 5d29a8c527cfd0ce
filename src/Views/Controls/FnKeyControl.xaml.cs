/*
 * User control that shows a function key's name and its description. KeyName writes straight to a
 * text element. KeyInfo is a dependency property whose change callback copies each new value into
 * KeyInfoText, so it can be set from XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Miteren.Views.Controls
{
    public partial class FnKeyControl : UserControl
    {
        private bool isFirst;
        /// <summary>
        /// A null value or a non-string value becomes null through "as", which clears the text.
        /// </summary>
        private static void OnKeyInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FnKeyControl)d).KeyInfoText.Text = e.NewValue as string;
        }

        /// <summary>
        /// This is a plain CLR property backed by the text element, so it cannot be a binding
        /// target.
        /// </summary>
        public string KeyName
        {
            get => KeyNameText.Text;
            set => KeyNameText.Text = value;
        }

        public string KeyInfo
        {
            get => (string)GetValue(KeyInfoProperty);
            set => SetValue(KeyInfoProperty, value);
        }

        public bool IsFirst
        {
            get => isFirst;
            set
            {
                isFirst = value;
            }

        }

        public FnKeyControl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty KeyInfoProperty =
            DependencyProperty.Register("KeyInfo", typeof(string), typeof(FnKeyControl),
                new PropertyMetadata(string.Empty, OnKeyInfoChanged));

    }
}
