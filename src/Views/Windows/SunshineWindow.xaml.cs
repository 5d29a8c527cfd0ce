/*
 * Defines a Fluent-styled window whose constructor builds its XAML layout, then calls
 * InitializeWebView2Async.
 */
using Miteren.ViewModels.Windows;
using System.Windows;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace Miteren.Views.Windows
{
    public partial class SunshineWindow : FluentWindow
    {
        /// <summary>
        /// 初始化Sunshine Web管理界面窗口
        /// </summary>
        public SunshineWindow()
        {
            InitializeComponent();
            
            // Called after InitializeComponent so that controls declared in XAML already exist.
            InitializeWebView2Async();
        }

        private void InitializeWebView2Async()
        {
        }
    }
}
