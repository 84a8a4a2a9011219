// Stands in for the Android head and Xamarin.Forms' platform: starts App, reads the user's commands, shows each screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Torravio.Skladnik.Host
{
    static class Program
    {
        static MainLoop loop;
        internal static BarcodeReader Reader;

        public static void Out(string text)
        {
            lock (Console.Out) { Console.Out.WriteLine(text); Console.Out.Flush(); }
        }

        public static void Error(Exception e)
        {
            while (e is TargetInvocationException or AggregateException && e.InnerException != null) e = e.InnerException;
            Out(e is CommandException ? $"ERROR: {e.Message}" : $"ERROR: {e.GetType().Name}: {e.Message}");
        }

        static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.InputEncoding = System.Text.Encoding.UTF8;
            int i = Array.IndexOf(args, "--prefs");
            var prefs = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("SKLADNIK_PREFS");
            Xamarin.Essentials.Preferences.FilePath = Path.GetFullPath(string.IsNullOrEmpty(prefs) ? "skladnik.prefs.json" : prefs);

            loop = new MainLoop();
            loop.Post(_ => Start(), null);
            new Thread(ReadCommands) { IsBackground = true }.Start();
            loop.Run();
            return 0;
        }

        // What the Android head does before and when it shows the app.
        static void Start()
        {
            Device.PlatformServices = new PlatformServices(loop);
            // Always a phone, whatever the screen, so Device.Idiom never reports Tablet.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.RegisterSingleton<IBarcodeReaderService>(Reader = new BarcodeReader());
            DependencyService.RegisterSingleton<IBeeping>(new Beeper());
            // Loaded now so GetAssemblies offers its XmlnsDefinitions to pages whose XAML is parsed at run time.
            _ = typeof(DevExpress.XamarinForms.CollectionView.DXCollectionView).Assembly;

            var app = new App();
            var shell = (Shell)app.MainPage;
            // Shell builds a root ShellContent's page only through a renderer: do it on each change of state.
            shell.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Shell.CurrentState)) Realize(shell); };
            Realize(shell);
            // Only start and the shell's Appearing are sent: nothing here calls SendSleep or
            // SendResume, so OnSleep and OnResume never run, unlike Android, which sends them as
            // the activity pauses and resumes.
            app.SendStart();
            ((IPageController)shell).SendAppearing();
        }

        static void Realize(Shell shell) =>
            (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();

        static void ReadCommands()
        {
            loop.WaitIdle();
            Show();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Out("> " + line);
                if (line == "quit") break;
                loop.Post(_ => Commands.Run(line), null);
                loop.WaitIdle();
                Show();
            }
            Console.Out.Flush();
            Environment.Exit(0);
        }

        static void Show()
        {
            string text = null;
            try { loop.Send(_ => text = Screen.Render(), null); }
            catch (Exception e) { Error(e); }
            Out((text ?? "") + "----");
        }
    }

    sealed class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }
}
