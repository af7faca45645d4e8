/*
 * Scans panel indices 0 to 15 through the native interop layer and prints, for each panel it can
 * select, whether it is present, linked and locked, and whether its keys are enabled. Every query
 * reads the panel chosen by the preceding select call. A failed query prints the native last error
 * and skips the rest of that panel's queries.
 */
using System;
using VALVINOR.Adi;
using VALVINOR.Adi.Interop;

namespace VALVINOR.Adi
{
    class PanelState
    {
        static Int32 Main()
        {
            byte nPanel;
            // Each flag is passed by ref and reused across panels; the initializers only give it a
            // definite value before the first call.
            bool is_present = false, is_linked = false, is_locked = false, are_keys_enabled = false;

            // Check all panels 0-15
            for (nPanel = 0; nPanel < 16; nPanel++)
            {
                // A panel that cannot be selected is skipped without any output.
                if (NativeMethods.AdiSelectPanel(nPanel))
                {
                    if (NativeMethods.AdiGetHardwareValue(HardwareValue.ADI_HW_PANEL_PRESENT, ref is_present))
                        Console.Write("Panel {0}: {1}detected ", nPanel, (is_present ? "" : "NOT "));
                    else
                    {
                        Console.WriteLine("ERROR: can't detect panel {0} (error {1})", nPanel, NativeMethods.AdiGetLastError());
                        continue;
                    }

                    if (NativeMethods.AdiGetHardwareValue(HardwareValue.ADI_HW_PANEL_LINKED, ref is_linked))
                        Console.Write((is_linked ? "linked" : "") + " ");
                    else
                    {
                        Console.WriteLine("ERROR: can't read linked state (error {0})", NativeMethods.AdiGetLastError());
                        continue;
                    }

                    // WriteLine ends the panel's line here, so the key state always prints on a
                    // separate line.
                    if (NativeMethods.AdiIsPanelLocked(ref is_locked))
                        Console.WriteLine(is_locked ? "locked" : "");
                    else
                    {
                        Console.WriteLine("ERROR: can't read lock state (error {0})", NativeMethods.AdiGetLastError());
                        continue;
                    }

                    if (NativeMethods.AdiAreKeysEnabled(ref are_keys_enabled))
                        Console.WriteLine(" keys are " + (are_keys_enabled ? "enabled" : "disabled"));
                    else
                    {
                        Console.WriteLine("ERROR: can't read keys enable state (error {0})", NativeMethods.AdiGetLastError());
                        continue;
                    }
                }
            }
            // Returns 0 even when selects or reads fail.
            return 0;
        }
    }
}
