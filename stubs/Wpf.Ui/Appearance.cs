// Stand-in for the WPF-UI library (Wpf.Ui), which NuGet does not serve here: the theme calls Miteren
// makes, done with WPF's own system-colour resources.
using System.Windows;
using System.Windows.Media;
using Wpf.Ui.Controls;

namespace Wpf.Ui.Appearance
{
    public enum ApplicationTheme
    {
        Light,
        Dark,
    }

    public static class ApplicationThemeManager
    {
        private static ApplicationTheme current = ApplicationTheme.Light;

        public static ApplicationTheme GetAppTheme() => current;

        /// <summary>
        /// Dark overrides the system brushes that WPF's default styles read through dynamic resources,
        /// so every open window and page follows at once; Light drops the overrides again.
        /// </summary>
        public static void Apply(ApplicationTheme theme, WindowBackdropType backdrop, bool updateAccent)
        {
            current = theme;
            var resources = Application.Current?.Resources;
            if (resources == null)
                return;
            var brushes = new (object Key, Color Color)[]
            {
                (SystemColors.WindowBrushKey, Color.FromRgb(0x20, 0x20, 0x20)),
                (SystemColors.ControlBrushKey, Color.FromRgb(0x2D, 0x2D, 0x2D)),
                (SystemColors.WindowTextBrushKey, Colors.White),
                (SystemColors.ControlTextBrushKey, Colors.White),
            };
            foreach (var (key, color) in brushes)
            {
                if (theme == ApplicationTheme.Dark)
                    resources[key] = new SolidColorBrush(color);
                else
                    resources.Remove(key);
            }
        }
    }

    public static class SystemThemeWatcher
    {
        /// <summary>
        /// Gives the window the theme in force.
        /// </summary>
        public static void Watch(Window window, WindowBackdropType backdrop, bool updateAccents)
        {
            ApplicationThemeManager.Apply(ApplicationThemeManager.GetAppTheme(), backdrop, updateAccents);
        }
    }
}
