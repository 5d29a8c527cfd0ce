/*
 * Hosts a WebView2 that loads a web interface served on the local machine over HTTPS. The
 * constructor starts async initialization; once the core is ready, server certificate errors are
 * accepted only for loopback addresses.
 */
using Microsoft.Web.WebView2.Core;
using System.Windows.Controls;

namespace Miteren.Views
{
    /// <summary>
    /// Interaction logic for SunshineView.xaml
    /// </summary>
    public partial class SunshineView : UserControl
    {
        public SunshineView()
        {
            InitializeComponent();
            // Async void, so the constructor returns before the WebView2 core exists, and an
            // exception inside is not seen by the caller.
            InitializeWebView2Async();
        }

        private async void InitializeWebView2Async()
        {
            // Subscribed before EnsureCoreWebView2Async so the certificate handler is attached
            // before the navigation that follows.
            webView.CoreWebView2InitializationCompleted += CoreWebView2InitializationCompleted;
            await webView.EnsureCoreWebView2Async();
            webView.CoreWebView2.Navigate("https://localhost:47990");
        }

        private void CoreWebView2InitializationCompleted(object? sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            webView.CoreWebView2.ServerCertificateErrorDetected += (certSender, args) =>
            {
                // Any address that does not parse as an absolute URI, or is not loopback, keeps
                // the default certificate error handling.
                if (Uri.TryCreate(args.RequestUri, UriKind.Absolute, out var requestUri) && requestUri.IsLoopback)
                {
                    args.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
                }
            };
        }
    }
}
