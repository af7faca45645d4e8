/*
 * Console tool that asks for a panel number from 0 to 15 and selects that panel through the native
 * interop layer. It then reads and prints the enabled state of five USB ports into a local array.
 * After that it loops on keypresses, toggling one port (digit keys 0 to 4) or all five ('a') until
 * 'q' is pressed. The panel must be selected before any USB value is read or written. Failures
 * while selecting or reading return the error code, while failed sets only print the native error
 * and the loop continues.
 */
using VALVINOR.Adi.Interop;
using System;

namespace VALVINOR.Adi
{
    class UsbState
    {
        static int Main()
        {
            // write out number of panels
            Console.WriteLine("Enter panel number(0 to 15): ");

            // get user input
            byte panelNumber;
            // TryParse rejects non-numeric input and anything outside a byte, and the upper check
            // limits the panel to 0 to 15, so entering 16 returns an error.
            if (!byte.TryParse(Console.ReadLine(), out panelNumber) || panelNumber < 0 || panelNumber >= 16)
            {
                // output error message
                Console.WriteLine("ERROR: invalid value");
                return (int)Adi.ReturnCode.Error;
            }

            // select panel
            if (!NativeMethods.AdiSelectPanel(panelNumber))
            {
                Console.WriteLine($"ERROR: can't select panel (error {NativeMethods.AdiGetLastError()})");
                return (int)Adi.ReturnCode.Error;
            }

            // get USB states
            bool[] states = new bool[5];
            byte i;
            // Each port's hardware value is found by offsetting from Usb0, so USB0 to USB4 must be
            // consecutive values; the loop stops at the first read failure.
            for (i = 0; i < 5; i++) {
                if (NativeMethods.AdiGetHardwareValue(HardwareValue.Usb0 + i, ref states[i])) {
                    Console.WriteLine($"USB{i}: {(states[i] ? "enabled" : "disabled")}");
                }
                else {
                    Console.WriteLine($"ERROR: can't get state of USB{i} (error {NativeMethods.AdiGetLastError()})");
                    return (int)Adi.ReturnCode.Error;
                }
            }

            // toggle USB states
            Console.WriteLine("Which USB port do you want to toggle? (0 to 4) -press 'a' for all - quit with 'q': ");
            ConsoleKey key;
            // Keys are read without echo, and only the top-row digit keys D0 to D4 and 'a' are
            // accepted.
            while ((key = Console.ReadKey(true).Key) != ConsoleKey.Q) {
                if (key != ConsoleKey.A && (key < ConsoleKey.D0 || key  > ConsoleKey.D4)) {
                    Console.WriteLine("ERROR: invalid value");
                    continue;
                }

                if(key == ConsoleKey.A) {
                    for(i = 0; i < 5; i++) {
                        // Each port is flipped on its own, so a failed set leaves that port's
                        // entry unchanged and the loop moves on to the next port.
                        if (NativeMethods.AdiSetHardwareValue(HardwareValue.Usb0 + i, !states[i])) {
                            states[i] = !states[i];
                            Console.WriteLine($"USB{i} {(states[i] ? "enabled" : "disabled")}");
                        }
                        else {
                            Console.WriteLine($"ERROR: can't set USB state (error {NativeMethods.AdiGetLastError()})");
                        }
                    }
                    continue;
                }

                // convert key to value
                int usb = key - ConsoleKey.D0;

                // set new USB state
                if (NativeMethods.AdiSetHardwareValue(HardwareValue.Usb0 + usb, !states[usb])) {
                    // The array is changed only after a successful set, which keeps it in step
                    // with the last known hardware state.
                    states[usb] = !states[usb];
                    Console.WriteLine($"USB{usb} {(states[usb] ? "enabled" : "disabled")}");
                }
                else {
                    Console.WriteLine($"ERROR: can't set USB state (error {NativeMethods.AdiGetLastError()})");
                }
            }

            // This is reached only when 'q' is pressed.
            return (int)Adi.ReturnCode.Success;
        }
    }
}
