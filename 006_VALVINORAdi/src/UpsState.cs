/*
 * A console tool that first checks once that a UPS exists, then on each key press other than 'q'
 * reads and prints its status flags, battery voltage, current and temperature. Every reading goes
 * through a NativeMethods call that fills a ref argument and returns a bool. When that bool is
 * false, the error code is fetched from AdiGetLastError. Main returns 1 when no UPS is found and 0
 * once the loop ends.
 */
using System;
using VALVINOR.Adi.Interop;

namespace VALVINOR.Adi {
    class UpsState {
        static int Main() {
            bool upsExists = false;
            // Because of short-circuiting, upsExists is only checked when the query succeeded. A
            // failed query and an absent UPS both give exit code 1.
            if (!NativeMethods.AdiGetHardwareValue(HardwareValue.UpsExists, ref upsExists) || !upsExists) {
                Console.WriteLine("UPS does not exist");
                return 1;
            }
            Console.WriteLine("Press return to read the UPS status & values - quit with 'q'...\n");
            // ReadKey(true) does not echo the key. Any key except Q, return included, starts one
            // read cycle.
            while (Console.ReadKey(true).Key != ConsoleKey.Q) {
                bool upsConnected = false;
                UpsStatus upsStatus = default(UpsStatus);
                // A disconnected UPS only skips this cycle and waits for the next key. A failed
                // status read below ends the loop instead.
                if (!NativeMethods.AdiGetHardwareValue(HardwareValue.UpsConnected, ref upsConnected) || !upsConnected) {
                    Console.WriteLine("UPS not connected\n");
                    continue;
                }
                else if (!NativeMethods.AdiGetHardwareValue(HardwareValue.UpsStatus, ref upsStatus)) {
                    Console.WriteLine(String.Format("ERROR: can't get flags (error {0})", NativeMethods.AdiGetLastError()));
                    // Breaking out means Main still returns 0 after this error.
                    break;
                }
                Console.WriteLine("Status flags:");
                // Each listed flag that is set prints its own line, so several can appear
                // together. None print when no listed flag is set.
                if (upsStatus.HasFlag(UpsStatus.PowerOk))
                    Console.WriteLine(" Power OK");
                if (upsStatus.HasFlag(UpsStatus.BatterySettingsFailure))
                    Console.WriteLine(" Battery settings failure");
                if (upsStatus.HasFlag(UpsStatus.InBatteryMode))
                    Console.WriteLine(" On battery");
                if (upsStatus.HasFlag(UpsStatus.LowBattery))
                    Console.WriteLine(" Low battery");
                if (upsStatus.HasFlag(UpsStatus.BatteryInReverse))
                    Console.WriteLine(" Battery polarity reversed");
                if (upsStatus.HasFlag(UpsStatus.BatteryFailure))
                    Console.WriteLine(" Battery failure");
                if (upsStatus.HasFlag(UpsStatus.ShutdownActive))
                    Console.WriteLine(" Shutdown active");
                if (upsStatus.HasFlag(UpsStatus.OverCurrentAlarm))
                    Console.WriteLine(" Over current alarm");
                if (upsStatus.HasFlag(UpsStatus.FactorySettingsFailure))
                    Console.WriteLine(" Factory settings failure");
                if (upsStatus.HasFlag(UpsStatus.UserSettingsFailure))
                    Console.WriteLine(" User settings failure");
                if (upsStatus.HasFlag(UpsStatus.BatteryOverTemperature))
                    Console.WriteLine(" Battery temperature alarm");

                // Get UPS voltage & current
                int value = 0;
                if (NativeMethods.AdiGetHardwareValue(HardwareValue.UpsVoltageMv, ref value)) {
                    Console.WriteLine(String.Format("Battery voltage: {0} mV", value));
                }
                else {
                    Console.WriteLine(String.Format("ERROR: can't get voltage (error {0})", NativeMethods.AdiGetLastError()));
                }

                if (NativeMethods.AdiGetHardwareValue(HardwareValue.UpsCurrentMa, ref value)) {
                    Console.WriteLine(String.Format("Battery current: {0} mA", value));
                }
                else {
                    Console.WriteLine(String.Format("ERROR: can't get current (error {0})", NativeMethods.AdiGetLastError()));
                }

                sbyte temperature = 0;
                if (NativeMethods.AdiGetTemperature(TemperatureValue.UpsTemperature, ref temperature)) {
                    // sbyte.MinValue (-128) is read as "no sensor value" and is not printed as a
                    // temperature.
                    if (temperature == sbyte.MinValue)
                        Console.WriteLine("Battery temperature: (none)");
                    else
                        Console.WriteLine(String.Format("Battery temperature: {0} degrees Celsius", temperature));
                }
                else {
                    Console.WriteLine(String.Format("ERROR: can't get temperature (error {0})", NativeMethods.AdiGetLastError()));
                }
            }

            // This is reached after 'q' or after a failed status read.
            return 0;
        }
    }
}
