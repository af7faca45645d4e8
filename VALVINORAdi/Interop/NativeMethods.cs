/*
 * Exposes the native "adi" library to C#: most entry points are declared directly, while
 * text-returning and 16-bit calls get managed wrappers over private or wider imports. Text
 * wrappers pass a lambda to ReadText, which allocates the buffer, runs the native call on it and
 * decodes the result, so each text call uses one fresh 256-byte array. A false return is the only
 * failure signal, and the status is read afterwards with AdiGetLastError.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VALVINOR.Adi.Interop
{
    /// <summary>
    /// P/Invoke layer over the device's native ADI driver library. Each call returns false when it
    /// fails; AdiGetLastError then returns the status code of that failure.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// DllImport adds platform prefixes and suffixes when probing, so on Linux this resolves a
        /// library such as libadi.so; the tests put their stub on LD_LIBRARY_PATH.
        /// </summary>
        private const string Library = "adi";

        // Size of the buffer that the native library fills with a text, its terminating zero included.
        private const int TextSize = 256;

        [DllImport(Library)]
        public static extern int AdiGetLastError();

        [DllImport(Library)]
        public static extern bool AdiGetVoltage(VoltageValue value, ref int voltage);

        [DllImport(Library)]
        public static extern bool AdiSelectPanel(byte panel);

        /// <summary>
        /// Three overloads share one entry point; the ref type picks what the native side writes: a
        /// flag, a number such as UpsVoltageMv, or the UpsStatus bits.
        /// </summary>
        [DllImport(Library)]
        public static extern bool AdiGetHardwareValue(HardwareValue value, ref bool state);

        [DllImport(Library)]
        public static extern bool AdiGetHardwareValue(HardwareValue value, ref int number);

        [DllImport(Library)]
        public static extern bool AdiGetHardwareValue(HardwareValue value, ref UpsStatus status);

        [DllImport(Library)]
        public static extern bool AdiSetHardwareValue(HardwareValue value, bool state);

        // Lock and keys state of the selected panel.
        [DllImport(Library)]
        public static extern bool AdiIsPanelLocked(ref bool locked);

        [DllImport(Library)]
        public static extern bool AdiAreKeysEnabled(ref bool enabled);

        [DllImport(Library)]
        public static extern bool AdiGetPanelModuleFactoryValue(ModuleFactoryValue value, byte panel, PanelModuleNumber module, byte index, ref uint number);

        [DllImport(Library)]
        public static extern bool AdiGetModuleTemperatureValue(ModuleTemperatureValue value, ModuleNumber module, byte sensor, ref float temperature);

        [DllImport(Library)]
        public static extern bool AdiGetPanelModuleTemperatureValue(ModuleTemperatureValue value, byte panel, PanelModuleNumber module, byte sensor, ref float temperature);

        [DllImport(Library)]
        public static extern bool AdiGetTemperature(TemperatureValue value, ref sbyte temperature);

        /// <summary>
        /// Reads through the uint import and narrows the result to ushort; number is left as it was
        /// when the call fails.
        /// </summary>
        public static bool AdiGetPanelModuleFactoryValue(ModuleFactoryValue value, byte panel, PanelModuleNumber module, byte index, ref ushort number)
        {
            uint wide = 0;
            if (!AdiGetPanelModuleFactoryValue(value, panel, module, index, ref wide))
                return false;
            // In an unchecked context the cast keeps only the low 16 bits, so 0x00011A2B would
            // become 0x1A2B.
            number = (ushort)wide;
            return true;
        }

        /// <summary>
        /// Unlike the ref wrappers, text becomes null when the call fails, since an out parameter
        /// must be assigned.
        /// </summary>
        public static bool AdiGetFirmwareValue(FirmwareValue value, out string text)
        {
            text = null;
            return ReadText(buffer => GetFirmwareValue(value, buffer, buffer.Length), ref text);
        }

        public static bool AdiGetPanelModuleFactoryValue(ModuleFactoryValue value, byte panel, PanelModuleNumber module, byte index, ref string text)
        {
            return ReadText(buffer => GetPanelModuleFactoryText(value, panel, module, index, buffer, buffer.Length), ref text);
        }

        public static bool AdiGetModuleName(ModuleNumber module, ref string name)
        {
            return ReadText(buffer => GetModuleName(module, buffer, buffer.Length), ref name);
        }

        public static bool AdiGetPanelModuleName(byte panel, PanelModuleNumber module, ref string name)
        {
            return ReadText(buffer => GetPanelModuleName(panel, module, buffer, buffer.Length), ref name);
        }

        // Hands the native call a buffer for a zero-terminated UTF-8 text; text changes only when the
        // call succeeds.
        private static bool ReadText(Func<byte[], bool> call, ref string text)
        {
            byte[] buffer = new byte[TextSize];
            if (!call(buffer))
                return false;
            // Decodes up to the first zero byte, so inner spaces survive. The native side must
            // leave a zero within the 256 bytes, because with none IndexOf returns -1 and
            // GetString throws ArgumentOutOfRangeException.
            text = Encoding.UTF8.GetString(buffer, 0, Array.IndexOf(buffer, (byte)0));
            return true;
        }

        /// <summary>
        /// A byte array is blittable, so the marshaller pins it and the native writes land in the
        /// managed buffer; size tells the library its capacity.
        /// </summary>
        [DllImport(Library, EntryPoint = "AdiGetFirmwareValue")]
        private static extern bool GetFirmwareValue(FirmwareValue value, byte[] buffer, int size);

        [DllImport(Library, EntryPoint = "AdiGetPanelModuleFactoryText")]
        private static extern bool GetPanelModuleFactoryText(ModuleFactoryValue value, byte panel, PanelModuleNumber module, byte index, byte[] buffer, int size);

        [DllImport(Library, EntryPoint = "AdiGetModuleName")]
        private static extern bool GetModuleName(ModuleNumber module, byte[] buffer, int size);

        [DllImport(Library, EntryPoint = "AdiGetPanelModuleName")]
        private static extern bool GetPanelModuleName(byte panel, PanelModuleNumber module, byte[] buffer, int size);
    }
}
