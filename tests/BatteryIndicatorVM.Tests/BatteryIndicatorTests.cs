/*
 * Runs the battery client against a local battery service process, and checks theme event delivery
 * and log appending. The client finds that process only when the configuration's BatteryServiceUrl
 * matches the address passed to it here. The readings file, the process and the log file live
 * outside the tests, so each test sets up or cleans what it touches.
 */
using Contract.BatteryLib;
using Ixtelin.Synapse3.Common;
using Ixtelin.Synapse3.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace BatteryIndicatorVM.Tests
{
    /// <summary>
    /// Tests of the parts of the battery indicator that load without WPF.
    /// </summary>
    public class BatteryIndicatorTests
    {
        [Fact]
        public async Task BatteryClientReadsEachDeviceFromTheServiceAndThrowsForAnUnknownHandle()
        {
            var readings = Path.GetTempFileName();
            File.WriteAllText(readings, "1 67 Charging\n2 35 Discharging\n");
            var service = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BatteryService.exe"), "http://localhost:51789/ " + readings)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            try
            {
                // The service prints its first line only after the listener has started, so
                // waiting for it keeps the requests from arriving before anything listens.
                service.StandardOutput.ReadLine();
                var charging = await new BatteryClient().GetByDeviceHandle(1);
                var discharging = await new BatteryClient().GetByDeviceHandle(2);

                Assert.Equal(67u, charging.BatteryPercentage);
                Assert.Equal(BatteryState.Charging, charging.BatteryState);
                Assert.Equal(35u, discharging.BatteryPercentage);
                Assert.Equal(BatteryState.Discharging, discharging.BatteryState);
                // Handle 3 has no line in the readings file, so the service answers 404 and
                // EnsureSuccessStatusCode throws.
                await Assert.ThrowsAsync<HttpRequestException>(() => new BatteryClient().GetByDeviceHandle(3));
            }
            finally
            {
                // The service loops forever, so it must be killed or it would outlive the test
                // run.
                service.Kill();
                File.Delete(readings);
            }
        }

        [Fact]
        public void ThemeChangeReachesSubscribersUntilTheyUnsubscribe()
        {
            var themes = new List<SynapseUiTheme>();
            Action<SynapseUiTheme> handler = themes.Add;

            UtilityFunctions.ThemeChange += handler;
            UtilityFunctions.ChangeTheme(SynapseUiTheme.Light);
            UtilityFunctions.ThemeChange -= handler;
            // The handler was removed first, so Dark is not recorded and the list holds only
            // Light.
            UtilityFunctions.ChangeTheme(SynapseUiTheme.Dark);

            Assert.Equal(SynapseUiTheme.Light, Assert.Single(themes));
        }

        [Fact]
        public void WriteLogsAppendsTheMessageAsTheLastLineOfTheLogFile()
        {
            // The unique suffix keeps lines from earlier runs in the same log file from matching.
            var message = "Error in BatteryDetails " + Guid.NewGuid();

            RzLogger.WriteLogs(message);

            var logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixtelin", "Synapse3", "Logs", "Synapse3.log");
            // The leading space is the separator written after the timestamp.
            Assert.EndsWith(" " + message, File.ReadLines(logFile).Last());
        }
    }
}
