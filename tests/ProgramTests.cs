/*
 * Runs each example program end to end through Terminal.Run on a device file of readings, then
 * checks its exit code and terminal output, including the echo of typed keys. A reading absent
 * from the file makes the matching call fail with error 1, and text after # is ignored; several
 * tests rely on this to force failures. The USB tests also check that toggles persist in the file
 * and use Run's steps to edit it between keystrokes.
 */
using System;
using System.IO;
using Xunit;

namespace VALVINOR.Adi.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Voltages()
        {
            // No line feeds voltage 2, the CPU power reading, so that read reports error 1 while
            // the program still exits 0.
            var (exitCode, output) = Terminal.Run("Voltages", Terminal.Device("voltage 0 3012\nvoltage 1 24150 # mV\n"));

            Assert.Equal(0, exitCode);
            Assert.Equal("Vbat: 3012 mV\nVin: 24150 mV\nERROR: can't get CPU power (error 1)\n", output);
        }

        [Fact]
        public void PanelState()
        {
            // Hardware 0 and 1 are panel present and linked. Panel 3 reads both as 0, which leaves
            // two blank words and so the two spaces before the line end.
            string device = Terminal.Device(
                "panel 0 hardware 0 1\npanel 0 hardware 1 1\npanel 0 locked 1\npanel 0 keys 1\n" +
                "panel 3 hardware 0 0\npanel 3 hardware 1 0\npanel 3 locked 0\npanel 3 keys 1\n");

            var (exitCode, output) = Terminal.Run("PanelState", device);

            Assert.Equal(0, exitCode);
            Assert.Equal("Panel 0: detected linked locked\n keys are enabled\nPanel 3: NOT detected  \n keys are enabled\n", output);
        }

        [Fact]
        public void BiosVersion()
        {
            // The firmware text keeps its double space because ReadText stops only at the zero
            // byte.
            var (exitCode, output) = Terminal.Run("BiosVersion", Terminal.Device("voltage 0 3012\nfirmware 0 V 1.02  R3\n"));

            Assert.Equal(0, exitCode);
            Assert.Equal("BIOS version: V 1.02  R3\n", output);
        }

        [Fact]
        public void PanelInfo()
        {
            // Factory values 0 to 5 are DeviceId, ModelNo, HwRevision, SerialNo, VendorId and
            // CompatId. The expected decimals follow from the hex: 0x00A1B2C3 = 10597059, 0x1A2B =
            // 6699 and 16 = 0010h.
            string device = Terminal.Device(
                "panel 2 module 0 name Display 15\"\npanel 2 module 0 factory 0 0 0x00A1B2C3\npanel 2 module 0 factory 1 0 DP-15T\n" +
                "panel 2 module 0 factory 2 0 B2\npanel 2 module 0 factory 3 0 SN 0042\npanel 2 module 0 factory 4 0 0x1A2B\n" +
                "panel 2 module 0 factory 5 0 16\npanel 2 module 1 name Link\npanel 2 module 1 factory 1 0 LK-1\n" +
                "panel 2 module 2 factory 0 0 255\n");

            // The typed 2 shows in the output because the terminal echoes input.
            var (exitCode, output) = Terminal.Run("PanelInfo", device, "2\n");

            Assert.Equal(0, exitCode);
            Assert.Equal(
                "Enter panel number(0 to 15): \n2\n" +
                "Module name: Display 15\"\nModel number: DP-15T\nHW revision: B2\nSerial number: SN 0042\n" +
                "Vendor ID: 00001A2Bh (6699)\nDevice ID: 00A1B2C3h (10597059)\nCompat.ID: 0010h (16)\n" +
                "Module name: 2\nERROR: can't get model number (error 1)\nERROR: can't get hardware revision (error 1)\n" +
                "ERROR: can't get serial number (error 1)\nERROR: can't get vendor ID (error 1)\nDevice ID: 000000FFh (255)\n" +
                "ERROR: can't get compatibility ID (error 1)\n",
                output);
        }

        [Fact]
        public void Temperatures()
        {
            // Sensors without a line print nothing, a module without a name prints as Module 1,
            // and 29.125 shows rounded to two decimals as 29.13.
            string device = Terminal.Device(
                "module 0 name Mainboard\nmodule 0 temperature 0 0 41.5\nmodule 0 temperature 0 2 38\nmodule 1 temperature 0 3 55.25\n" +
                "panel 4 module 2 name Keypad\npanel 4 module 2 temperature 0 1 29.125\n");

            var (exitCode, output) = Terminal.Run("Temperatures", device, "xq");

            Assert.Equal(0, exitCode);
            Assert.Equal(
                "Press return to read the temperatures - quit with 'q'...\n\n" +
                "Mainboard sensor 0 temperature: 41.50 degrees Celsius\nMainboard sensor 2 temperature: 38.00 degrees Celsius\n" +
                "Module 1 sensor 3 temperature: 55.25 degrees Celsius\nKeypad sensor 1 temperature: 29.13 degrees Celsius\n",
                output);
        }

        [Fact]
        public void UpsState()
        {
            // Hardware 2 to 6 are UpsExists, UpsConnected, UpsStatus, UpsVoltageMv and
            // UpsCurrentMa. Status 0x441 sets bits 0, 6 and 10, and a temperature of -128 prints
            // as (none).
            string device = Terminal.Device(
                "hardware 2 1\nhardware 3 1\nhardware 4 0x441\nhardware 5 26800\nhardware 6 -350\ntemperature 0 -128\n");

            var (exitCode, output) = Terminal.Run("UpsState", device, "xq");

            Assert.Equal(0, exitCode);
            Assert.Equal(
                "Press return to read the UPS status & values - quit with 'q'...\n\n" +
                "Status flags:\n Power OK\n Shutdown active\n Battery temperature alarm\n" +
                "Battery voltage: 26800 mV\nBattery current: -350 mA\nBattery temperature: (none)\n",
                output);
        }

        [Fact]
        public void UsbState()
        {
            string device = Terminal.Device(
                "hardware 7 1\npanel 1 hardware 7 1\npanel 1 hardware 8 0\npanel 1 hardware 9 1\npanel 1 hardware 10 0\npanel 1 hardware 11 0\n");

            // Typing 1 selects panel 1 and 3 toggles USB3, giving 1,0,1,1,0. Then a flips all five
            // ports to 0,1,0,0,1, and q quits.
            var (exitCode, output) = Terminal.Run("UsbState", device, "1\n3aq");

            Assert.Equal(0, exitCode);
            Assert.Equal(
                "Enter panel number(0 to 15): \n1\n" +
                "USB0: enabled\nUSB1: disabled\nUSB2: enabled\nUSB3: disabled\nUSB4: disabled\n" +
                "Which USB port do you want to toggle? (0 to 4) -press 'a' for all - quit with 'q': \n" +
                "USB3 enabled\nUSB0 disabled\nUSB1 enabled\nUSB2 disabled\nUSB3 disabled\nUSB4 enabled\n",
                output);
            // A second run shows the states the first run left, and the line without a panel
            // prefix stays unchanged.
            Assert.Contains("USB0: disabled\nUSB1: enabled\nUSB2: disabled\nUSB3: disabled\nUSB4: enabled\n", Terminal.Run("UsbState", device, "1\nq").Output);
            Assert.StartsWith("hardware 7 1\n", File.ReadAllText(device));

            // a port whose set fails keeps its state, at 'a' and at its own key
            Action drop = () => File.WriteAllText(device, File.ReadAllText(device).Replace("panel 1 hardware 10 ", "# "));
            Action restore = () => File.WriteAllText(device, File.ReadAllText(device).Replace("# ", "panel 1 hardware 10 "));
            const string failed = "ERROR: can't set USB state (error 1)\n";
            // Starting from 0,1,0,0,1, a flips every port but USB3, a restored 3 enables it, a
            // dropped 3 fails, and a restored 3 disables it again. Each step waits for its text
            // before editing the file and typing.
            Assert.EndsWith(
                "USB0 enabled\nUSB1 disabled\nUSB2 enabled\n" + failed + "USB4 disabled\nUSB3 enabled\n" + failed + "USB3 disabled\n",
                Terminal.Run("UsbState", device, "1\n", ("quit with 'q': \n", drop, "a"), ("USB4 disabled\n", restore, "3"),
                    ("USB3 enabled\n", drop, "3"), (failed, restore, "3q")).Output);
        }

        /// <summary>
        /// 16 is past the range 0 to 15 and x is not a number; both end with exit code 1.
        /// </summary>
        [Theory]
        [InlineData("PanelInfo", "16\n", 1)]
        [InlineData("UsbState", "x\n", 1)]
        public void PanelNumberOutOfRangeOrNotANumber(string program, string input, int expectedExitCode)
        {
            var (exitCode, output) = Terminal.Run(program, Terminal.Device("panel 0 hardware 7 1\n"), input);

            Assert.Equal(expectedExitCode, exitCode);
            Assert.EndsWith("ERROR: invalid value\n", output);
        }

        [Fact]
        public void UsbStateOnAPanelTheFileLacksOrAnotherKey()
        {
            string device = Terminal.Device(
                "panel 0 hardware 7 1\npanel 0 hardware 8 1\npanel 0 hardware 9 1\npanel 0 hardware 10 1\npanel 0 hardware 11 1\n");

            // Panel 5 has no lines, so selecting it fails and the program exits with Error.
            var (exitCode, output) = Terminal.Run("UsbState", device, "5\n");
            Assert.Equal((int)ReturnCode.Error, exitCode);
            Assert.EndsWith("ERROR: can't select panel (error 1)\n", output);

            (exitCode, output) = Terminal.Run("UsbState", device, "0\n5bq");
            Assert.Equal((int)ReturnCode.Success, exitCode);
            Assert.EndsWith("quit with 'q': \nERROR: invalid value\nERROR: invalid value\n", output);
        }

        [Fact]
        public void UpsStateWithoutUpsOrNotConnected()
        {
            // Without a UPS the program exits 1 before the prompt.
            var (exitCode, output) = Terminal.Run("UpsState", Terminal.Device("hardware 2 0\nhardware 3 1\n"), "q");
            Assert.Equal(1, exitCode);
            Assert.Equal("UPS does not exist\n", output);

            (exitCode, output) = Terminal.Run("UpsState", Terminal.Device("hardware 2 1\nhardware 3 0\nhardware 4 1\n"), "xq");
            Assert.Equal(0, exitCode);
            Assert.Equal("Press return to read the UPS status & values - quit with 'q'...\n\nUPS not connected\n\n", output);
        }
    }
}
