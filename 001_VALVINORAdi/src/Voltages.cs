/*
 * Reads three voltages through native calls and prints each in millivolts, or prints an error with
 * the native last-error code when a read fails.
 */
using System;
using VALVINOR.Adi.Interop;

namespace VALVINOR.Adi
{
    class Voltages
    {
        static int Main()
        {
            // One variable, passed by ref, is reused for all three reads; a value is printed only
            // after a successful call.
            int voltage = 0;

            if (NativeMethods.AdiGetVoltage(VoltageValue.VOLTAGE_TYPE_VBAT, ref voltage)) {
                Console.WriteLine(
                    string.Format(
                        "Vbat: {0} mV", voltage)
                    );
            } else {
                // The error code is read right after the failed call, with no other native call in
                // between.
                Console.WriteLine(
                    string.Format(
                        "ERROR: can't get battery voltage (error {0})",
                        NativeMethods.AdiGetLastError())
                    );
            }

            if (NativeMethods.AdiGetVoltage(VoltageValue.VOLTAGE_TYPE_EXT_IN, ref voltage)) {
                Console.WriteLine(
                    string.Format(
                        "Vin: {0} mV", voltage)
                    );
            } else {
                Console.WriteLine(
                    string.Format(
                        "ERROR: can't get input voltage (error {0})",
                        NativeMethods.AdiGetLastError())
                    );
            }

            if (NativeMethods.AdiGetVoltage(VoltageValue.VOLTAGE_TYPE_EXT_CPU_POWER, ref voltage)) {
                Console.WriteLine(
                    string.Format(
                        "Wcpu: {0} mV", voltage)
                    );
            } else {
                Console.WriteLine(
                    string.Format(
                        "ERROR: can't get CPU power (error {0})",
                        NativeMethods.AdiGetLastError())
                    );
            }

            // Returns 0 even when reads fail, so the exit code does not reflect errors.
            return 0;
        }
    }
}
