// Stand-in for LibreHardwareMonitorLib, which NuGet does not serve here: the members Miteren calls, with
// readings taken from Windows' WMI on every Update. CPU "Package" power has no WMI source, so that sensor
// is absent. Where WMI is not available (Linux) a group has no hardware or no sensors.
using System.Management;

namespace LibreHardwareMonitor.Hardware
{
    public enum HardwareType
    {
        Motherboard,
        Cpu,
        GpuAmd,
        Battery,
    }

    public enum SensorType
    {
        Load,
        Temperature,
        Power,
        Current,
    }

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);

        void VisitHardware(IHardware hardware);

        void VisitSensor(ISensor sensor);

        void VisitParameter(IParameter parameter);
    }

    public interface IParameter
    {
    }

    public interface ISensor
    {
        SensorType SensorType { get; }

        string Name { get; }

        float? Value { get; }
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }

        ISensor[] Sensors { get; }

        IHardware[] SubHardware { get; }

        void Update();

        void Accept(IVisitor visitor);
    }

    public interface IComputer
    {
        void Accept(IVisitor visitor);

        void Traverse(IVisitor visitor);
    }

    internal record Sensor(SensorType SensorType, string Name, float? Value) : ISensor;

    /// <summary>
    /// One group whose sensors are read again by each Update; a failed read leaves it without sensors.
    /// </summary>
    internal class WmiHardware : IHardware
    {
        private readonly Func<IEnumerable<ISensor>> read;

        public WmiHardware(HardwareType hardwareType, Func<IEnumerable<ISensor>> read)
        {
            HardwareType = hardwareType;
            this.read = read;
        }

        public HardwareType HardwareType { get; }

        public ISensor[] Sensors { get; private set; } = [];

        public IHardware[] SubHardware { get; } = [];

        public void Update()
        {
            try
            {
                Sensors = read().ToArray();
            }
            catch
            {
                Sensors = [];
            }
        }

        public void Accept(IVisitor visitor) => visitor.VisitHardware(this);

        internal static IEnumerable<ManagementBaseObject> Query(string scope, string query)
        {
            using var searcher = new ManagementObjectSearcher(scope, query);
            return searcher.Get().Cast<ManagementBaseObject>().ToList();
        }
    }

    public class Computer : IComputer
    {
        private const string Cimv2 = @"root\CIMV2";
        // GPU engine names carry the engine type at the end, e.g. "..._engtype_3D".
        private const string Engine3D = "engtype_3D";

        public bool IsCpuEnabled { get; set; }

        public bool IsGpuEnabled { get; set; }

        public bool IsBatteryEnabled { get; set; }

        public bool IsMotherboardEnabled { get; set; }

        public IList<IHardware> Hardware { get; } = new List<IHardware>();

        public void Open()
        {
            if (IsMotherboardEnabled)
            {
                try
                {
                    foreach (var board in WmiHardware.Query(Cimv2, "SELECT Manufacturer, Product FROM Win32_BaseBoard"))
                        Hardware.Add(new Motherboard.Motherboard(board["Manufacturer"]?.ToString() ?? "", board["Product"]?.ToString() ?? ""));
                }
                catch
                {
                    // No WMI: no board.
                }
            }
            if (IsCpuEnabled)
                Hardware.Add(new WmiHardware(HardwareType.Cpu, ReadCpu));
            // Every GPU is reported under GpuAmd, with all 3D engines summed into one group,
            // whatever the maker. LibreHardwareMonitor gives each GPU its own hardware with a
            // vendor type such as GpuNvidia or GpuIntel.
            if (IsGpuEnabled)
                Hardware.Add(new WmiHardware(HardwareType.GpuAmd, ReadGpu));
            if (IsBatteryEnabled)
                Hardware.Add(new WmiHardware(HardwareType.Battery, ReadBattery));
        }

        public void Close() => Hardware.Clear();

        public void Accept(IVisitor visitor) => visitor.VisitComputer(this);

        public void Traverse(IVisitor visitor)
        {
            foreach (var hardware in Hardware)
                hardware.Accept(visitor);
        }

        private static IEnumerable<ISensor> ReadCpu()
        {
            foreach (var cpu in WmiHardware.Query(Cimv2, "SELECT PercentProcessorTime FROM Win32_PerfFormattedData_PerfOS_Processor WHERE Name = '_Total'"))
                yield return new Sensor(SensorType.Load, "CPU Total", Convert.ToSingle(cpu["PercentProcessorTime"]));
            // Thermal zones report kelvin.
            foreach (var zone in WmiHardware.Query(Cimv2, "SELECT Name, Temperature FROM Win32_PerfFormattedData_Counters_ThermalZoneInformation"))
                yield return new Sensor(SensorType.Temperature, zone["Name"]?.ToString() ?? "", Convert.ToSingle(zone["Temperature"]) - 273.15f);
        }

        private static IEnumerable<ISensor> ReadGpu()
        {
            float load = 0;
            foreach (var engine in WmiHardware.Query(Cimv2, "SELECT Name, UtilizationPercentage FROM Win32_PerfFormattedData_GPUPerformanceCounters_GPUEngine"))
            {
                if (engine["Name"]?.ToString()?.EndsWith(Engine3D) == true)
                    load += Convert.ToSingle(engine["UtilizationPercentage"]);
            }
            yield return new Sensor(SensorType.Load, "D3D 3D", Math.Min(load, 100));
        }

        /// <summary>
        /// Discharge current in amperes from the discharge rate (mW) and voltage (mV); positive only
        /// while the battery is discharging.
        /// </summary>
        private static IEnumerable<ISensor> ReadBattery()
        {
            foreach (var battery in WmiHardware.Query(@"root\WMI", "SELECT Discharging, DischargeRate, Voltage FROM BatteryStatus"))
            {
                var voltage = Convert.ToSingle(battery["Voltage"]);
                var current = (bool)battery["Discharging"] && voltage > 0 ? Convert.ToSingle(battery["DischargeRate"]) / voltage : 0;
                yield return new Sensor(SensorType.Current, "Discharge Current", current);
            }
        }
    }
}

namespace LibreHardwareMonitor.Hardware.Motherboard
{
    public class BoardInformation
    {
        public string ManufacturerName { get; init; }

        public string ProductName { get; init; }
    }

    public class SMBios
    {
        public BoardInformation Board { get; init; }
    }

    /// <summary>
    /// The board's maker and product, read once when the computer opens.
    /// </summary>
    public class Motherboard : IHardware
    {
        public Motherboard(string manufacturerName, string productName)
        {
            SMBios = new SMBios { Board = new BoardInformation { ManufacturerName = manufacturerName, ProductName = productName } };
        }

        public SMBios SMBios { get; }

        public HardwareType HardwareType => HardwareType.Motherboard;

        public ISensor[] Sensors { get; } = [];

        public IHardware[] SubHardware { get; } = [];

        public void Update()
        {
        }

        public void Accept(IVisitor visitor) => visitor.VisitHardware(this);
    }
}
