/*
 * Tests for the tool and driver wrappers, run without the real device or its programs. They check
 * the ryzenadj arguments built for a TDP change, that a missing program yields an error string
 * instead of an exception, and that EC reads give zero when WinRing0 is absent. They also check
 * host detection and the saved-setting defaults. Two tests change the static
 * MiteRenSetting.Device.
 */
using Miteren.Drivers;
using Miteren.Settings;
using Miteren.Tools;
using Xunit;

namespace Miteren.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void SetTdpRunsRyzenadjWithTheThreeLimitsInMilliwatts()
        {
            // The data script under tool/amd runs on Unix only; Windows needs a real program there.
            if (OperatingSystem.IsWindows())
                return;

            // 15 watts should become 15000 for each of the three limits.
            var output = RunCLI.setTDP(15);

            Assert.Equal("--stapm-limit=15000 --fast-limit=15000 --slow-limit=15000", output.Trim());
        }

        [Fact]
        public void RunCommandReportsAMissingProgramInsteadOfThrowing()
        {
            // The test expects no program at this path, so the run fails.
            var output = RunCLI.RunCommand("/enable \"x\"", true, Path.Combine(MiteRenTools.BaseDirectory, "DevManView.exe"));

            Assert.StartsWith("Error running CLI: ", output);
            // The error text ends with the arguments that were passed.
            Assert.EndsWith("/enable \"x\"", output);
        }

        [Fact]
        public void WithoutWinRing0OlsInitFailsAndECReadsGiveZero()
        {
            Assert.Equal(Ols.Status.DLL_NOT_FOUND, new Ols().GetStatus());
            Assert.False(OlsControll.OlsInit());
            Assert.Null(OlsControll.ols);

            var device = MiteRenSetting.Device;
            // Device is static, so the finally block restores it for the other tests.
            MiteRenSetting.Device = MiteRenSetting.DeviceType.MiteRen_LL1;
            try
            {
                Assert.Equal(0, OlsControll.ECRamRead4E4F(0x0219));
                Assert.Equal(0f, OlsControll.ReadFanSpeedMiteren());
            }
            finally
            {
                MiteRenSetting.Device = device;
            }
        }

        [Fact]
        public void AHostThatIsNotTheDeviceIsDetectedAsOther()
        {
            MiteRenSetting.Initialize();

            Assert.Equal(MiteRenSetting.DeviceType.Other, MiteRenSetting.Device);
        }

        [Fact]
        public void SavedSettingsDefaultToTheSmartProfile()
        {
            var settings = new Properties.Settings();

            Assert.Equal(MiteRenSetting.AutoTdpPower, settings.tdp_power);
            Assert.Equal(MiteRenSetting.AutoTdpNoPower, settings.tdp_nopower);
            // The range [1..5] takes indexes 1 to 4, which are compared with fan1 to fan4.
            Assert.Equal(MiteRenSetting.AutoFanSpeed[1..5], new[] { settings.fan1, settings.fan2, settings.fan3, settings.fan4 });
            Assert.Equal(0, settings.powerMode);
        }
    }
}
