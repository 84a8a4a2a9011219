/*
 * Drives the host as a child process over stdin and stdout. Settings writes the preferences file
 * that the host receives through --prefs, so it must run before StartAsync. Each command is
 * answered by one screen, and a screen ends at a "----" line. Quit allows StartAsync to launch the
 * host again on the same settings. Dispose kills a running host and deletes the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Skladnik.Tests
{
    /// <summary>
    /// The host stand-in (stubs/SkladnikHost) as its own process on a settings file of its own: a
    /// user's commands go in one at a time and the screen printed after each comes back.
    /// </summary>
    public sealed class HostSession : IDisposable
    {
        Process process;

        /// <summary>
        /// Each instance has a unique file, so parallel sessions do not share settings.
        /// </summary>
        public string PrefsFile { get; } = Path.Combine(Path.GetTempPath(), $"skladnik-{Guid.NewGuid():N}.prefs.json");

        /// <summary>
        /// Settings as Nastavení saves them.
        /// </summary>
        public HostSession Settings(string url, string printer = "Zebra")
        {
            // Preferences is pointed at this session's file before the values are set, so they
            // land where the host will read them.
            Xamarin.Essentials.Preferences.FilePath = PrefsFile;
            Xamarin.Essentials.Preferences.Set("skladnikOid", 1);
            Xamarin.Essentials.Preferences.Set("skladOid", 1);
            Xamarin.Essentials.Preferences.Set("printerName", printer);
            Xamarin.Essentials.Preferences.Set("baseUrl", url);
            return this;
        }

        /// <summary>
        /// Starts the app (again, after a quit) and returns its first screen.
        /// </summary>
        public Task<string> StartAsync()
        {
            var psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardInputEncoding = new UTF8Encoding(false),
                StandardOutputEncoding = Encoding.UTF8,
            };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SkladnikHost.dll"));
            psi.ArgumentList.Add("--prefs");
            psi.ArgumentList.Add(PrefsFile);
            process = Process.Start(psi);
            return ReadScreenAsync();
        }

        public async Task<string> SendAsync(string command)
        {
            await process.StandardInput.WriteLineAsync(command);
            // Flushing lets the host see the command before the reply is awaited.
            await process.StandardInput.FlushAsync();
            return await ReadScreenAsync();
        }

        public void Quit()
        {
            process.StandardInput.WriteLine("quit");
            // Waits at most 10 seconds, then releases the process whether or not it exited.
            process.WaitForExit(10000);
            process.Dispose();
            process = null;
        }

        async Task<string> ReadScreenAsync()
        {
            var screen = new StringBuilder();
            // The blocking ReadLine runs on its own task, so the wait can be bounded by a timeout.
            var read = Task.Run(() =>
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null && line != "----")
                    screen.AppendLine(line);
                // Returns true only when the separator was reached. Null means output closed.
                return line != null;
            });
            // Fails after 60 seconds or on closed output, and the message shows the partial
            // screen.
            Assert.True(await Task.WhenAny(read, Task.Delay(TimeSpan.FromSeconds(60))) == read && await read, "The host stopped: " + screen);
            return screen.ToString();
        }

        public void Dispose()
        {
            // After Quit the process is null, so nothing is killed. Otherwise the host and its
            // child processes are ended.
            if (process is { HasExited: false })
                process.Kill(true);
            process?.Dispose();
            File.Delete(PrefsFile);
        }
    }
}
