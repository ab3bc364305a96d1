// Stand-in for Mono.Android (Xamarin.Android's binding of the Android API): only the types and
// members that 001 and 002 call. Views hold no pixels; a SurfaceView's holder tells its callbacks
// when the surface is created and destroyed (the platform stand-in does that as views come and go).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.Interop
{
    public static class JavaObjectExtensions
    {
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string Vibrate = "android.permission.VIBRATE";
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string VibratorService = "vibrator";

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // Any name other than the vibrator one gives null in this stub, unlike Android, which
            // returns the matching system service; each call also makes a new Vibrator.
            return name == VibratorService ? new Android.OS.Vibrator() : null;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        /// <summary>What the system does to start the activity: runs its OnCreate.</summary>
        public void PerformCreate(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>Nothing handled the back button: the activity finishes and the app is left.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            Log.Print("APP LEFT");
            // Finishing here quits the main looper and so ends the whole session, unlike Android,
            // where Finish ends only this activity and the app's main thread keeps running.
            Android.OS.Looper.MainLooper?.Quit();
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public class Vibrator : Java.Lang.Object
    {
        /// <summary>
        /// Always true in this stub, unlike Android, where it depends on whether the device has
        /// vibrator hardware.
        /// </summary>
        public bool HasVibrator => true;

        public void Vibrate(long milliseconds)
        {
            Log.Print("VIBRATE " + milliseconds);
        }
    }

    /// <summary>Killing the app's own process ends the device session.</summary>
    public static class Process
    {
        public static int MyPid()
        {
            return Environment.ProcessId;
        }

        public static void KillProcess(int pid)
        {
            // The pid is ignored and nothing is killed in this stub: it logs and quits the main
            // looper, unlike Android, which kills the process with that pid.
            Log.Print("PROCESS KILLED");
            Looper.MainLooper?.Quit();
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public int ToArgb()
        {
            return A << 24 | R << 16 | G << 8 | B;
        }
    }

    public enum Format
    {
        Unknown = 0
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1
    }

    public class SparseArray : Java.Lang.Object
    {
        private readonly List<Java.Lang.Object> _values = new List<Java.Lang.Object>();

        public void Append(int key, Java.Lang.Object value)
        {
            // The key is ignored in this stub, so ValueAt returns values in append order, unlike
            // Android, which stores the key and orders values by it.
            _values.Add(value);
        }

        public int Size()
        {
            return _values.Count;
        }

        public Java.Lang.Object ValueAt(int index)
        {
            return _values[index];
        }
    }

    /// <summary>
    /// What the phone shows besides the screen (toasts, alerts, vibration...): one line each, to
    /// the device's output.
    /// </summary>
    public static class Log
    {
        public static System.IO.TextWriter Out { get; set; } = Console.Out;

        public static void Print(string line)
        {
            Out?.WriteLine(line);
        }
    }
}

namespace Android.Text
{
    public enum InputTypes
    {
        ClassText = 1
    }
}

namespace Android.Text.Method
{
    public class DigitsKeyListener : Java.Lang.Object
    {
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        None = 0,
        WebUrls = 1,
        EmailAddresses = 2,
        PhoneNumbers = 4,
        MapAddresses = 8,
        All = 15
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public void SetBackgroundColor(Color color)
        {
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index)
        {
            return _children[index];
        }

        public void AddView(View child)
        {
            // No parent check in this stub, unlike Android, which throws when the child already
            // has a parent, so the same view can be added twice.
            _children.Add(child);
        }

        public void RemoveView(View child)
        {
            _children.Remove(child);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
            }
        }
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    public interface ISurfaceHolderCallback
    {
        void SurfaceChanged(ISurfaceHolder holder, [Android.Runtime.GeneratedEnum] Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public class SurfaceView : View
    {
        private readonly SurfaceHolder _holder = new SurfaceHolder();

        public SurfaceView(Context context) : base(context)
        {
        }

        public ISurfaceHolder Holder => _holder;

        /// <summary>The window shows or hides the surface: its holder's callbacks are told.</summary>
        public void SetShown(bool shown)
        {
            if (shown == _holder.Created)
            {
                return;
            }
            _holder.Created = shown;
            foreach (var callback in _holder.Callbacks.ToArray())
            {
                if (shown)
                {
                    callback.SurfaceCreated(_holder);
                }
                else
                {
                    callback.SurfaceDestroyed(_holder);
                }
            }
        }

        private sealed class SurfaceHolder : ISurfaceHolder
        {
            public readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();
            public bool Created;

            public void AddCallback(ISurfaceHolderCallback callback)
            {
                Callbacks.Add(callback);
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Done = 6
    }
}

namespace Android.Widget
{
    using Android.Text.Util;
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public MatchOptions AutoLinkMask { get; set; }

        public void SetTextColor(Color color)
        {
        }

        public int CurrentHintTextColor { get; private set; }

        public void SetHintTextColor(Color color)
        {
            CurrentHintTextColor = color.ToArgb();
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public enum LayoutRules
    {
        CenterInParent = 13
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb)
            {
            }
        }
    }
}
