/*
 * Runs the built service executable as separate processes under mono-service and installutil, each
 * service run in a fresh temporary folder that becomes its working directory. The tests watch the
 * journal and log the service writes there, send messages to its queue, and stop it with SIGTERM
 * to check that it shuts down cleanly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Renrotec.QSRLibrary.Data;
using Xunit;

namespace QSRKitchen.Tests
{
    /// <summary>
    /// The built service run with the README's commands.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// The name of the folder above the test output folder, such as the build configuration,
        /// picks the matching build of the service.
        /// </summary>
        private static readonly string Exe = Path.Combine(Kitchen.Root, "RENROTEC.QSRKitchenService", "bin",
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48", "RENROTEC.QSRKitchenService.exe");

        private static Process Run(string fileName, string arguments, string folder)
        {
            var start = new ProcessStartInfo(fileName, arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true };
            // Without this variable the service writes QSRPOSi.journal into its working folder,
            // which is where the tests read it.
            start.EnvironmentVariables.Remove("QSRPOSI_JOURNAL");
            return Process.Start(start);
        }

        [Fact]
        public void ServiceStartsForwardsAQueuedMessageAndStopsOnSigterm()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "QSRKitchen.Tests." + Guid.NewGuid().ToString("N"))).FullName;
            var journal = Path.Combine(folder, "QSRPOSi.journal");
            // --no-daemon keeps mono-service in the foreground, so this Process is the service
            // itself and its Id can be signalled; the lock file lands in the fresh folder.
            var service = Run("mono-service", "--no-daemon -l:QSRKitchenService.lock " + Exe, folder);

            Kitchen.Send("qsrkitchen", "TableOpened", new TableOpenParam { TableNumber = 21, GuestCount = 3 });

            Assert.Contains("SetTableOpened tableNumber=21 guestCount=3", Kitchen.WaitFor("SetTableOpened tableNumber=21", 0, journal));
            // The first journal line shows that the address and port from ConnectSmartNetwork.xml
            // reached the network setup.
            Assert.Equal("InitializeNetwork localIPAddress=127.0.0.1 localPort=33040 kdsPort=32768", Kitchen.Journal(journal)[0]);
            Assert.True(File.Exists(Path.Combine(folder, "QSRAutomations", "Data", "QsrPOSi.xml")));
            Assert.True(Directory.Exists(Path.Combine(folder, "QSRAutomations", "Log")));

            // A message that comes while the worker still waits in Receive is forwarded before the
            // network is closed.
            Run("kill", "-TERM " + service.Id, folder).WaitForExit();
            // The pause lets the signal arrive before the second message is sent, so that message
            // reaches a worker that has already been told to stop.
            Thread.Sleep(1000);
            Kitchen.Send("qsrkitchen", "TableOpened", new TableOpenParam { TableNumber = 22, GuestCount = 3 });
            Assert.True(service.WaitForExit(60000));
            Assert.Contains("SetTableOpened tableNumber=22 guestCount=3", Kitchen.Journal(journal));
            Assert.Equal("CloseNetwork", Kitchen.Journal(journal).Last());
            var log = File.ReadAllText(Path.Combine(folder, "QSRKitchenService.log"));
            Assert.Contains("TableOpen Table #21, Guest Count: 3", log);
            Assert.Contains("Exiting worker thread", log);
        }

        [Fact]
        public void ServiceKeepsRunningWhenTheLibraryThrowsOnTheFirstPing()
        {
            // A copy of the built service whose library lacks PingServer: the dllmap names an entry
            // point that libQSRPOSi.so does not have.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "QSRKitchen.Tests." + Guid.NewGuid().ToString("N"))).FullName;
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(Exe)))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            var config = Path.Combine(folder, "Renrotec.QSRLibrary.dll.config");
            // Pointing the dllmap at an entry point the native library lacks makes the first
            // PingServer call throw EntryPointNotFoundException.
            File.WriteAllText(config, File.ReadAllText(config).Replace("target=\"PingServer\"", "target=\"NoPingServer\""));
            var log = Path.Combine(folder, "QSRKitchenService.log");
            var service = Run("mono-service", "--no-daemon -l:QSRKitchenService.lock " + Path.GetFileName(Exe), folder);

            var watch = Stopwatch.StartNew();
            // Polls every 100 ms for up to 60 seconds until the log reports the exception or the
            // process exits, whichever comes first.
            while (!service.HasExited && watch.Elapsed.TotalSeconds < 60 && !(File.Exists(log) && File.ReadAllText(log).Contains("Exception in IsQsrAlive")))
            {
                Thread.Sleep(100);
            }
            Assert.False(service.HasExited);
            Run("kill", "-TERM " + service.Id, folder).WaitForExit();
            Assert.True(service.WaitForExit(60000));
            Assert.Contains("Exiting worker thread", File.ReadAllText(log));
        }

        [Fact]
        public void InstallutilRunsTheInstallerAndItsUninstall()
        {
            // installutil reads an argument that starts with "/" as an option, so the exe is named
            // relative to its folder.
            var folder = Path.GetDirectoryName(Exe);
            // The empty argument installs, and "/u " then uninstalls, so the second pass undoes
            // the first.
            foreach (var arguments in new[] { "", "/u " })
            {
                var installutil = Run("mono", "/usr/lib/mono/4.5/installutil.exe " + arguments + Path.GetFileName(Exe), folder);
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // child, and the output becomes the failure message.
                var output = installutil.StandardOutput.ReadToEnd();
                installutil.WaitForExit();
                Assert.True(installutil.ExitCode == 0, output);
            }
        }
    }
}
