// The phone stand-in: installs and starts the app (the launcher activity's OnCreate on the main
// thread), then runs commands and prints the screen each time it is still. Everything the phone
// shows (toasts, alerts, the screen...) goes to one output.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using Android.App;
using Android.Gms.Vision;
using Android.OS;
using Android.Util;
using Xamarin.Forms.Platform.Android;

namespace MiraDor.Device
{
    public sealed class Session : IDisposable
    {
        public const string Usage = "USAGE: tap <number|text> | type <number> <text> | pick <number> <index> | toggle <number> | back | scan <text> | quit";
        public static readonly string[] FolderVariables = { "HOME", "XDG_DOCUMENTS_DIR", "XDG_CONFIG_HOME" };
        private static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(200);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(120);

        private readonly Screen _screen = new Screen();
        private readonly StringWriter _capture;
        private readonly TextWriter _out;
        private Looper _looper;
        private FormsApplicationActivity _activity;

        private Session(TextWriter output)
        {
            _capture = output == null ? new StringWriter() : null;
            _out = TextWriter.Synchronized(output ?? _capture);
        }

        /// <summary>The last screen printed.</summary>
        public string Screen { get; private set; }

        /// <summary>What was printed from the start until the first still screen.</summary>
        public string StartOutput { get; private set; }

        public bool Ended => _looper.HasQuit;

        /// <summary>
        /// Boots the app with its files in the data folder (a new folder is a fresh install).
        /// With no output, what is printed is returned by StartOutput and Send instead.
        /// </summary>
        public static Session Start(string dataFolder, TextWriter output)
        {
            var session = new Session(output);
            Log.Out = session._out;
            // The app's own folder, as on a phone: .NET on Linux takes the Personal folder from
            // XDG_DOCUMENTS_DIR (else $HOME/Documents) and ApplicationData from XDG_CONFIG_HOME,
            // and gives "" for a folder that does not exist.
            Directory.CreateDirectory(dataFolder);
            foreach (var name in FolderVariables)
            {
                Environment.SetEnvironmentVariable(name, Path.GetFullPath(dataFolder));
            }

            // Like Xamarin.Android, which loads the app package's assemblies at start, the app's
            // own assemblies (the projects in this program's deps file) are loaded first.
            var context = AssemblyLoadContext.GetLoadContext(typeof(Session).Assembly);
            var deps = JsonDocument.Parse(File.ReadAllText(((string)AppContext.GetData("APP_CONTEXT_DEPS_FILES")).Split(';')[0]));
            foreach (var library in deps.RootElement.GetProperty("libraries").EnumerateObject())
            {
                if (library.Value.GetProperty("type").GetString() == "project")
                {
                    context.LoadFromAssemblyName(new AssemblyName(library.Name.Split('/')[0]));
                }
            }
            var launcher = context.LoadFromAssemblyName(new AssemblyName("MiraDor.Droid")).GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

            session._looper = Looper.PrepareMainLooper();
            session._looper.Post(() =>
            {
                session._activity = (FormsApplicationActivity)Activator.CreateInstance(launcher);
                session._activity.PerformCreate(null);
            });
            session.StartOutput = session.Show();
            return session;
        }

        /// <summary>Runs one command line and returns what was printed for it (when capturing).</summary>
        public string Send(string command)
        {
            if (Ended)
            {
                return "";
            }
            var verb = command.Trim().Split(' ')[0];
            var rest = command.Trim().Substring(verb.Length).TrimStart();
            if (verb == "quit")
            {
                _looper.Quit();
                return Take();
            }
            _looper.Post(() => Execute(verb, rest));
            return Show();
        }

        public void Dispose()
        {
            _looper.Quit();
        }

        private void Execute(string verb, string rest)
        {
            var args = rest.Split(new[] { ' ' }, 2);
            var value = args.Length > 1 ? args[1] : "";
            var element = _screen.Find(verb == "tap" ? rest : args[0]);
            if (verb == "back")
            {
                _activity.OnBackPressed();
            }
            else if (verb == "scan")
            {
                if (!CameraSource.See(rest.Replace("\\r", "\r").Replace("\\n", "\n")))
                {
                    Log.Print("NO CAMERA RUNNING");
                }
            }
            else if (verb == "tap" && element != null)
            {
                _screen.Tap(element);
            }
            else if (verb == "type" && element is Xamarin.Forms.InputView input)
            {
                input.Text = value;
            }
            else if (verb == "pick" && element is Xamarin.Forms.Picker picker && int.TryParse(value, out var index))
            {
                picker.SelectedIndex = index;
            }
            else if (verb == "toggle" && element is Xamarin.Forms.Switch toggle)
            {
                toggle.IsToggled = !toggle.IsToggled;
            }
            else
            {
                Log.Print(new[] { "tap", "type", "pick", "toggle" }.Contains(verb) ? "CANNOT " + verb + " " + rest : Usage);
            }
        }

        /// <summary>Waits for the screen to be still, prints it, and returns what was printed.</summary>
        private string Show()
        {
            _looper.WaitStill(Settle, Timeout);
            if (!Ended)
            {
                Screen = _looper.Invoke(() => _screen.Print(_activity.TopPage));
                _out.Write(Screen);
                _out.Flush();
            }
            return Take();
        }

        private string Take()
        {
            if (_capture == null)
            {
                return "";
            }
            lock (_out)
            {
                var text = _capture.ToString();
                _capture.GetStringBuilder().Clear();
                return text;
            }
        }
    }
}
