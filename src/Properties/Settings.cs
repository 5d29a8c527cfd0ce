using System.Configuration;

namespace Miteren.Properties
{
    /// <summary>
    /// User-scoped settings, saved per user by Save. Defaults agree with Settings.MiteRenSetting: the
    /// Smart mode, its TDP limits and fan points, and empty SSID, password and key bindings.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks this instance so its property reads and writes take a lock.
        /// WiFiDirectManager saves SSID and PASS from a pool thread.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("0")]
        public int currentLanguage
        {
            // Each getter casts the stored object, so a value of another type fails with
            // InvalidCastException. Defaults are parsed from the attribute string into the
            // property type.
            get => (int)this[nameof(currentLanguage)];
            set => this[nameof(currentLanguage)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int currentTheme
        {
            get => (int)this[nameof(currentTheme)];
            set => this[nameof(currentTheme)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsInted
        {
            get => (bool)this[nameof(IsInted)];
            set => this[nameof(IsInted)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string L1
        {
            get => (string)this[nameof(L1)];
            set => this[nameof(L1)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string L2
        {
            get => (string)this[nameof(L2)];
            set => this[nameof(L2)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string L3
        {
            get => (string)this[nameof(L3)];
            set => this[nameof(L3)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string L4
        {
            get => (string)this[nameof(L4)];
            set => this[nameof(L4)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int powerMode
        {
            get => (int)this[nameof(powerMode)];
            set => this[nameof(powerMode)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("18")]
        public int tdp_power
        {
            get => (int)this[nameof(tdp_power)];
            set => this[nameof(tdp_power)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("12")]
        public int tdp_nopower
        {
            get => (int)this[nameof(tdp_nopower)];
            set => this[nameof(tdp_nopower)] = value;
        }

        /// <summary>
        /// The four fan points default to rising values: 30, 50, 80 and 100.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("30")]
        public int fan1
        {
            get => (int)this[nameof(fan1)];
            set => this[nameof(fan1)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("50")]
        public int fan2
        {
            get => (int)this[nameof(fan2)];
            set => this[nameof(fan2)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("80")]
        public int fan3
        {
            get => (int)this[nameof(fan3)];
            set => this[nameof(fan3)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("100")]
        public int fan4
        {
            get => (int)this[nameof(fan4)];
            set => this[nameof(fan4)] = value;
        }

        /// <summary>
        /// An empty SSID, the default, makes WiFiDirectManager.Initialize build a name and a random
        /// password instead.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string SSID
        {
            get => (string)this[nameof(SSID)];
            set => this[nameof(SSID)] = value;
        }

        /// <summary>
        /// Written only after a hotspot start is confirmed, together with SSID.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string PASS
        {
            get => (string)this[nameof(PASS)];
            set => this[nameof(PASS)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string VirtualDisplaHardwareId
        {
            get => (string)this[nameof(VirtualDisplaHardwareId)];
            set => this[nameof(VirtualDisplaHardwareId)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsOpenVirtualScreenWhenStart
        {
            get => (bool)this[nameof(IsOpenVirtualScreenWhenStart)];
            set => this[nameof(IsOpenVirtualScreenWhenStart)] = value;
        }
    }
}
