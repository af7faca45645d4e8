/*
 * Reads temperatures from native module and panel-module sensors and prints them to the console
 * each time a key is pressed, until 'q' is pressed. Each pass first walks every ModuleNumber
 * value, then panels 0 to 15 with every PanelModuleNumber value, trying sensors 0 to 3 for each.
 * The name lookup and the temperature reads go through NativeMethods. One name buffer is reused
 * and passed by ref throughout.
 */
namespace VALVINOR.Adi
{
    using VALVINOR.Adi.Interop;
    using System;

    internal class Temperatures
    {
        private static int Main()
        {
            Console.WriteLine("Press return to read the temperatures - quit with 'q'...\n");

            // ReadKey(true) blocks without echoing the key; any key other than Q starts one full
            // pass.
            while (Console.ReadKey(true).Key != ConsoleKey.Q)
            {
                string moduleOrPanelName = string.Empty;

                foreach (ModuleNumber moduleNumber in Enum.GetValues(typeof(ModuleNumber)))
                {
                    // If the lookup fails, a label is built from the enum's byte value, so printed
                    // lines still carry a name.
                    if (!NativeMethods.AdiGetModuleName(moduleNumber, ref moduleOrPanelName))
                    {
                        moduleOrPanelName = "Module " + (byte)moduleNumber;
                    }

                    for (byte sensor = 0; sensor < 4; sensor++)
                    {
                        float temp = 0.0f;

                        // Only reads that report success are printed; failed sensors are skipped
                        // silently.
                        if (NativeMethods.AdiGetModuleTemperatureValue(ModuleTemperatureValue.Current, moduleNumber, sensor, ref temp))
                        {
                            Console.WriteLine("{0} sensor {1} temperature: {2:0.00} degrees Celsius", moduleOrPanelName, sensor, temp);
                        }
                    }
                }

                uint maxPanels = 16;

                for (byte panelNumber = 0; panelNumber < maxPanels; panelNumber++)
                {
                    foreach (PanelModuleNumber moduleNumber in Enum.GetValues(typeof(PanelModuleNumber)))
                    {
                        if (!NativeMethods.AdiGetPanelModuleName(panelNumber, moduleNumber, ref moduleOrPanelName))
                        {
                            // For example, panel 3 with a module value of 2 gives "Panel 3 module
                            // 2".
                            moduleOrPanelName = string.Format("Panel {0} module {1}", panelNumber, (byte)moduleNumber);
                        }

                        for (byte sensor = 0; sensor < 4; sensor++)
                        {
                            float temp = 0.0f;

                            if (NativeMethods.AdiGetPanelModuleTemperatureValue(ModuleTemperatureValue.Current, panelNumber, moduleNumber, sensor, ref temp))
                            {
                                Console.WriteLine("{0} sensor {1} temperature: {2:0.00} degrees Celsius", moduleOrPanelName, sensor, temp);
                            }
                        }
                    }
                }
            }

            return 0;
        }
    }
}
