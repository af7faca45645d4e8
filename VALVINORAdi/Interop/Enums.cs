/*
 * Names the selectors, module slots and status codes that the native ADI calls in NativeMethods
 * take and return. Members without a set value count up from zero in declaration order, so
 * HardwareValue.Usb0 is 7 and Usb4 is 11, the numbers the tests' device files use.
 */
using System;

namespace VALVINOR.Adi.Interop
{
    public enum StatusCode
    {
        AdiSuccess = 0,
        /// <summary>
        /// Takes the value 1, which the example programs print as "error 1".
        /// </summary>
        AdiErrUndefined
    }

    public enum VoltageValue
    {
        VOLTAGE_TYPE_VBAT,
        VOLTAGE_TYPE_EXT_IN,
        VOLTAGE_TYPE_EXT_CPU_POWER
    }

    public enum HardwareValue
    {
        ADI_HW_PANEL_PRESENT,
        ADI_HW_PANEL_LINKED,
        UpsExists,
        UpsConnected,
        UpsStatus,
        UpsVoltageMv,
        UpsCurrentMa,
        // The USB ports follow each other: callers address them as Usb0 + n.
        Usb0,
        Usb1,
        Usb2,
        Usb3,
        Usb4
    }

    public enum FirmwareValue
    {
        BIOS_VER
    }

    public enum ModuleFactoryValue
    {
        DeviceId,
        ModelNo,
        HwRevision,
        SerialNo,
        VendorId,
        CompatId
    }

    public enum ModuleTemperatureValue
    {
        Current
    }

    public enum TemperatureValue
    {
        UpsTemperature
    }

    /// <summary>Module slots of the PC.</summary>
    public enum ModuleNumber : byte
    {
        Mainboard,
        Cpu,
        PowerSupply
    }

    /// <summary>Module slots of an operator panel.</summary>
    public enum PanelModuleNumber : byte
    {
        Display,
        Link,
        Keypad
    }

    /// <summary>
    /// Bits combine: a status of 0x441 is PowerOk, ShutdownActive and BatteryOverTemperature
    /// together.
    /// </summary>
    [Flags]
    public enum UpsStatus
    {
        PowerOk = 1 << 0,
        BatterySettingsFailure = 1 << 1,
        InBatteryMode = 1 << 2,
        LowBattery = 1 << 3,
        BatteryInReverse = 1 << 4,
        BatteryFailure = 1 << 5,
        ShutdownActive = 1 << 6,
        OverCurrentAlarm = 1 << 7,
        FactorySettingsFailure = 1 << 8,
        UserSettingsFailure = 1 << 9,
        BatteryOverTemperature = 1 << 10
    }
}
