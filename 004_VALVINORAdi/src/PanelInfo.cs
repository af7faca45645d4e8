/*
 * Reads a panel number from the console, then walks every value of the PanelModuleNumber
 * enumeration for that panel and prints each module's name and factory-set values. A module whose
 * device ID cannot be read is treated as absent and skipped without output. Each remaining field
 * is read on its own, so one failed read prints an error with the native last-error code and moves
 * on to the next field.
 */
using StatusCode = VALVINOR.Adi.Interop.StatusCode;

using System;

namespace VALVINOR.Adi
{
   class PanelInfo
   {
      static int Main()
      {
         Console.WriteLine("Enter panel number(0 to 15): ");
         byte panelNo;
         // Input above 255 or non-numeric input fails TryParse, and 16 or more fails the range
         // check, so only 0 to 15 reach the native calls.
         if (!byte.TryParse(Console.ReadLine(), out panelNo) ||
             panelNo < 0 || panelNo >= 16)
         {
            Console.WriteLine("ERROR: invalid value");
            // The error status is returned as the process exit code.
            return (int)StatusCode.AdiErrUndefined;
         }

         // These variables are declared once and reused by every loop pass, and each is printed
         // only right after a successful read for the current module.
         uint deviceId = 0;
         string moduleName = null; string modelNo = null, hwRevision = null, serialNo = null;
         uint vendorId = 0;
         ushort compatId = 0;
         foreach (Interop.PanelModuleNumber p in Enum.GetValues(typeof(Interop.PanelModuleNumber)))
         {
            // Retrieve module device type.
            if (!Interop.NativeMethods.AdiGetPanelModuleFactoryValue(Interop.ModuleFactoryValue.DeviceId, panelNo, p, 0, ref deviceId))
            {
               // A failed device ID read means nothing is printed for this module, not even an
               // error line.
               continue;
            }
            // Retrieve module name.
            if (!Interop.NativeMethods.AdiGetPanelModuleName(panelNo, p, ref moduleName))
            {
               // If the name cannot be read, the module number is printed instead; for example,
               // module 3 prints "Module name: 3".
               moduleName = ((byte)p).ToString();
            }
            Console.WriteLine("Module name: " + moduleName);

            // Retrieve factory-set value.
            if (Interop.NativeMethods.AdiGetPanelModuleFactoryValue(Interop.ModuleFactoryValue.ModelNo, panelNo, p, 0, ref modelNo))
            {
               Console.WriteLine("Model number: " + modelNo);
            }
            else
            {
               Console.WriteLine(string.Format("ERROR: can't get model number (error {0})",
                  Interop.NativeMethods.AdiGetLastError()));
            }
            // Retrieve factory-set value.
            if (Interop.NativeMethods.AdiGetPanelModuleFactoryValue(Interop.ModuleFactoryValue.HwRevision, panelNo, p, 0, ref hwRevision))
            {
               Console.WriteLine("HW revision: " + hwRevision);
            }
            else
            {
               Console.WriteLine(string.Format("ERROR: can't get hardware revision (error {0})",
                  Interop.NativeMethods.AdiGetLastError()));
            }
            // Retrieve factory-set value.
            if (Interop.NativeMethods.AdiGetPanelModuleFactoryValue(Interop.ModuleFactoryValue.SerialNo, panelNo, p, 0, ref serialNo))
            {
               Console.WriteLine("Serial number: " + serialNo);
            }
            else
            {
               Console.WriteLine(string.Format("ERROR: can't get serial number (error {0})",
                  Interop.NativeMethods.AdiGetLastError()));
            }
            // Retrieve factory-set value.
            if (Interop.NativeMethods.AdiGetPanelModuleFactoryValue(Interop.ModuleFactoryValue.VendorId, panelNo, p, 0, ref vendorId))
            {
               // Prints the value as eight hex digits and then in decimal; for example, 255 prints
               // "000000FFh (255)".
               Console.WriteLine(string.Format("Vendor ID: {0:X8}h ({1})", vendorId, vendorId));
            }
            else
            {
               Console.WriteLine(string.Format("ERROR: can't get vendor ID (error {0})",
                  Interop.NativeMethods.AdiGetLastError()));
            }
            // Module /device ID was obtained earlier.
            Console.WriteLine(string.Format("Device ID: {0:X8}h ({1})", deviceId, deviceId));
            // Retrieve factory-set value.
            if (Interop.NativeMethods.AdiGetPanelModuleFactoryValue(Interop.ModuleFactoryValue.CompatId, panelNo, p, 0, ref compatId))
            {
               // Prints four hex digits, so 4660 prints "1234h (4660)".
               Console.WriteLine(string.Format("Compat.ID: {0:X4}h ({1})", compatId, compatId));
            }
            else
            {
               Console.WriteLine(string.Format("ERROR: can't get compatibility ID (error {0})",
                  Interop.NativeMethods.AdiGetLastError()));
            }
         }

         // Success is returned even if some modules were skipped or some field reads failed.
         return (int)StatusCode.AdiSuccess;
      }
   }
}
