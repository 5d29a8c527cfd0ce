/*
 * Base view model that connects page navigation callbacks to overridable hooks, OnNavigatedTo and
 * OnNavigatedFrom, and runs each hook through the application's dispatcher. Each async entry point
 * makes a new token source and passes its token to DispatchAsync.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace Miteren.ViewModels
{
    public abstract class ViewModel : ObservableObject, INavigationAware
    {
        /// <summary>
        /// Asynchronously invoke an action, using the dispatcher
        /// if one is available
        /// </summary>
        protected static async Task DispatchAsync(Action action, CancellationToken cancellationToken)
        {
            // The token is checked once, before dispatching; a token cancelled after this point
            // does not stop the queued action.
            if (cancellationToken.IsCancellationRequested)
                return;

            await Application.Current.Dispatcher.InvokeAsync(action);
        }

        /// <summary>
        /// Subclasses usually override the synchronous hook, not this method, so the hook body runs
        /// on the UI thread.
        /// </summary>
        public virtual async Task OnNavigatedToAsync()
        {
            using var source = new CancellationTokenSource();
            await DispatchAsync(OnNavigatedTo, source.Token);

        }

        public virtual void OnNavigatedTo()
        {
        }

        public virtual async Task OnNavigatedFromAsync()
        {
            using var source = new CancellationTokenSource();
            await DispatchAsync(OnNavigatedFrom, source.Token);
        }

        public virtual void OnNavigatedFrom()
        {
        }
    }
}
