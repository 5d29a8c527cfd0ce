/*
 * Refreshes hardware readings: visiting the computer walks each hardware item, which updates
 * itself and then passes the visitor to its sub-hardware, while sensors and parameters are
 * skipped.
 */
using LibreHardwareMonitor.Hardware;

namespace Miteren.Managers;

/// <summary>
///     read hardwares
/// </summary>
public class UpdateVisitor : IVisitor
{
    public void VisitComputer(IComputer computer)
    {
        computer.Traverse(this);
    }

    public void VisitHardware(IHardware hardware)
    {
        hardware.Update();
        foreach (var subHardware in hardware.SubHardware) subHardware.Accept(this);
    }

    public void VisitSensor(ISensor sensor)
    {
    }

    public void VisitParameter(IParameter parameter)
    {
    }
}
