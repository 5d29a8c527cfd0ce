/*
 * Labeled gauge that eases a progress element toward Value, scaled between MinValue and MaxValue,
 * and shows the raw value with a unit suffix. Value, MaxValue, MinValue and TitleContent are
 * dependency properties. TitleContent has a change callback that copies it into the title label.
 * Unit is a plain property backed by the public unit field. A DispatcherTimer ticks about 30 times
 * per second. Each tick moves the bar a tenth of the remaining gap and refreshes the value label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Miteren.Views.Controls
{
    /// <summary>
    /// Interaction logic for ProgressBarControl.xaml
    /// </summary>
    public partial class ProgressBarControl : UserControl
    {
        DispatcherTimer _timer;
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set
            {
                // Only values above MaxValue are capped; values below MinValue pass through.
                // Bindings and SetValue write the dependency property directly, so they skip this
                // cap.
                double v = Math.Min(value, MaxValue);
                SetValue(ValueProperty, v);
            }
        }

        /// <summary>
        /// This is not a dependency property, so the unit cannot be a binding target and a change
        /// shows only on the next tick.
        /// </summary>
        public string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }
        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public string TitleContent
        {
            get => (string)GetValue(TitleContentProperty);
            set => SetValue(TitleContentProperty, value);
        }

        private static void OnTitleContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ProgressBarControl)d).TitleLabel.Content = e.NewValue as string;
        }
        /// <summary>
        /// The unit is appended to the value label; the default is degrees Celsius.
        /// </summary>
        public string unit = "℃";
        public ProgressBarControl()
        {
            InitializeComponent();


            _timer = new DispatcherTimer();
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
            // The target is Value as a percentage of the Min–Max range. For example, with Min 20,
            // Max 120 and Value 70, the target is 50. If the bar is at 20, the gap is 30.
            double gap = (Value - MinValue) / (MaxValue - MinValue) * 100 - Progress.Value;
            double v;
            if (Math.Abs(gap) < 0.0f)
            {
                v = Progress.Value + gap;
            }
            else
            {
                // The bar moves a tenth of the gap each tick, so the approach slows as it nears
                // the target. A gap of 30 brings the bar to 23, and the next tick closes a tenth
                // of the remaining 27.
                v = Progress.Value + gap / 10;
            }      
            Progress.Value = v;
            // The label shows the actual Value rather than the eased bar position, rounded to one
            // decimal. For example, 36.47 shows as "36.5℃".
            ValueLabel.Content = Math.Round(Value, 1) + Unit;
        }

        ~ProgressBarControl()
        {
            _timer.Stop();
            _timer.Tick -= Timer_Tick;
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(ProgressBarControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(ProgressBarControl), new PropertyMetadata(100.0));

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(ProgressBarControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty TitleContentProperty =
            DependencyProperty.Register("TitleContent", typeof(string), typeof(ProgressBarControl),
                new PropertyMetadata(string.Empty, OnTitleContentChanged));
    }
}
