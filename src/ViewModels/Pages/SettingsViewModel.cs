/*
 * Single shared view model for the settings page: it shows the assembly version and keeps the
 * chosen theme and language. Each change is applied at once through the theme or language manager,
 * then stored as an int in settings and saved.
 */
namespace Miteren.ViewModels.Pages;

using CommunityToolkit.Mvvm.ComponentModel;
using Miteren.Managers;
using Miteren.Properties;
using System.Reflection;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;

public partial class SettingsViewModel : ViewModel
{
    private static SettingsViewModel instance;
    public static SettingsViewModel Instance
    {
        get
        {
            instance ??= new SettingsViewModel();
            return instance;
        }
    }

    [ObservableProperty]
    private string _appVersion = string.Empty;

    [ObservableProperty]
    private ApplicationTheme _currentApplicationTheme;

    [ObservableProperty]
    private ApplicationLanguage _currentApplicationLanguage;

    /// <summary>
    /// Assigns through the generated properties, so the change handlers can run here and reapply
    /// and save the current theme and language on first use.
    /// </summary>
    private SettingsViewModel()
    {
        CurrentApplicationLanguage = LanguageManager.CurrentApplicationLanguage;
        CurrentApplicationTheme = ApplicationThemeManager.GetAppTheme();
        AppVersion = GetAssemblyVersion();
    }

    private static string GetAssemblyVersion()
    {
        // Returns an empty string when the assembly has no version.
        return Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? string.Empty;
    }

    partial void OnCurrentApplicationThemeChanged(ApplicationTheme oldValue, ApplicationTheme newValue)
    {
        // Applies the theme with the Mica backdrop; the true argument is passed through to
        // ApplicationThemeManager.Apply.
        ApplicationThemeManager.Apply(newValue, WindowBackdropType.Mica, true);

        Settings.Default.currentTheme = (int)newValue;
        Settings.Default.Save();
    }

    partial void OnCurrentApplicationLanguageChanged(ApplicationLanguage oldValue, ApplicationLanguage newValue)
    {
        LanguageManager.Apply(newValue);

        Settings.Default.currentLanguage = (int)newValue;
        Settings.Default.Save();
    }
}
