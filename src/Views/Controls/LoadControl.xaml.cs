/*
 * Animated loading indicator that eases a displayed percentage toward the Value dependency
 * property. A DispatcherTimer ticks about 30 times per second. Each tick turns the progress
 * element's current amount into a percentage using maxProgress, moves a tenth of the way toward
 * Value, and snaps to Value once it is within one point. The label shows the rounded percentage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Miteren.Views.Controls
{
    /// <summary>
    /// Interaction logic for LoadControl.xaml
    /// </summary>
    public partial class LoadControl : UserControl
    {
        DispatcherTimer _timer;
        public string Title
        {
            get => TextTitle.Text;
            set => TextTitle.Text = value;
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        /// <summary>
        /// The amount on the progress element that counts as 100%. With 75, a full load fills the
        /// element to 75.
        /// </summary>
        public double maxProgress = 75.0;
        public LoadControl()
        {
            InitializeComponent();


            _timer = new DispatcherTimer();
            // 1/30 s is about 33 ms per frame.
            _timer.Interval = TimeSpan.FromSeconds(1.0 / 30);
            _timer.Tick += Timer_Tick;
            _timer.Start();
            // The running timer keeps the control alive, so it stops while the control is out of
            // the visual tree and starts again when it comes back.
            Unloaded += (sender, e) => _timer.Stop();
            Loaded += (sender, e) => _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Example: with Progress at 37.5 and maxProgress 75, the current value is 50%. If
            // Value is 80, diff is 30, v becomes 53, and 53 * 75 / 100 = 39.75 is written back.
            double currentProgress = Progress.Progress / maxProgress * 100;
            var diff = Value - currentProgress;
            double v;
            if( Math.Abs(diff)< 1.0f)
            {
                v = currentProgress + diff;
            } else
            {
                v = currentProgress + diff/10;
            }
            
            Progress.Progress = v * maxProgress / 100;
            ProgressLabel.Text = Math.Round(v) + "%";
        }

        /// <summary>
        /// If the control is finalized, the timer is stopped and the tick handler detached.
        /// </summary>
        ~LoadControl()
        {
            _timer.Stop();
            _timer.Tick -= Timer_Tick;
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(LoadControl));
    }
}
