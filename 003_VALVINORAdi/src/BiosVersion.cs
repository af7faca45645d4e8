/*
 * Console program that asks the native firmware interface for the BIOS version string and prints
 * it, or prints an error code if the query fails.
 */
using System;

namespace VALVINOR.Adi
{
    class BiosVersion
    {
        private static int Main()
        {
            String version;
            if (Interop.NativeMethods.AdiGetFirmwareValue(Interop.FirmwareValue.BIOS_VER, out version))
            {
                Console.WriteLine("BIOS version: " + version);
            }
            else
            {
                Console.WriteLine(String.Format("ERROR: can't get BIOS version (error {0})", Interop.NativeMethods.AdiGetLastError()));
            }
            // The exit code is 0 even when the query failed, so only the printed text shows the
            // outcome.
            return 0;
        }
    }
}
