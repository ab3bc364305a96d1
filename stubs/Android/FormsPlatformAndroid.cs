// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, ExportRendererAttribute, the renderer
// base classes 001/002 derive from, and FormsApplicationActivity, which plays the phone's screen:
// pages get Appearing/Disappearing as they come and go, elements with an exported renderer get
// one, alerts are shown (printed) and answered, the back button goes to the app.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using Log = Android.Util.Log;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
#pragma warning disable CS0618
            Context = activity;
#pragma warning restore CS0618
            Device.PlatformServices = new AndroidPlatformServices(Looper.MainLooper);
            Device.Info = new AndroidDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        private sealed class AndroidDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        private sealed class AndroidPlatformServices : IPlatformServices
        {
            private readonly Looper _looper;

            public AndroidPlatformServices(Looper looper)
            {
                _looper = looper;
            }

            public bool IsInvokeRequired => !_looper.IsCurrentThread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                _looper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new LooperTicker(_looper);
            }

            /// <summary>Every assembly loaded (in this app's load context) and every one they reference.</summary>
            public Assembly[] GetAssemblies()
            {
                var context = AssemblyLoadContext.GetLoadContext(typeof(Forms).Assembly);
                var assemblies = context.Assemblies.ToList();
                for (var i = 0; i < assemblies.Count; i++)
                {
                    foreach (var name in assemblies[i].GetReferencedAssemblies())
                    {
                        if (!assemblies.Any(a => a.GetName().Name == name.Name))
                        {
                            assemblies.Add(context.LoadFromAssemblyName(name));
                        }
                    }
                }
                return assemblies.ToArray();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Caption: return 12;
                    default: return 16;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public void OpenUriAction(Uri uri)
            {
                Log.Print("OPEN " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => _looper.Post(() =>
                {
                    if (callback())
                    {
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    }
                    else
                    {
                        timer.Dispose();
                    }
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest();
            }

            public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void QuitApplication() => throw new NotSupportedException();
        }

        /// <summary>Animation frames: about 60 a second, on the main thread, while animations run.</summary>
        private sealed class LooperTicker : Ticker
        {
            private readonly Looper _looper;
            private Timer _timer;

            public LooperTicker(Looper looper)
            {
                _looper = looper;
            }

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => _looper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color color)
        {
            return new AColor((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
        }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public AView View => this;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            SetElement((TElement)element);
        }

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
#pragma warning disable CS0618
        protected ViewRenderer() : base(Forms.Context)
#pragma warning restore CS0618
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                RemoveView(Control);
            }
            Control = control;
            AddView(control);
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use LabelRenderer(Context) instead.")]
        public LabelRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new TextView(Context));
            }
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use PickerRenderer(Context) instead.")]
        public PickerRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new EditText(Context));
            }
        }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : AView
    {
        protected EntryRendererBase(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use EntryRendererBase(Context) instead.")]
        protected EntryRendererBase()
        {
        }

        protected abstract TControl CreateNativeControl();

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(CreateNativeControl());
            }
        }
    }

    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use EntryRenderer(Context) instead.")]
        public EntryRenderer()
        {
        }

        protected override FormsEditText CreateNativeControl()
        {
            return new FormsEditText(Context);
        }
    }

    public class CellRenderer : IRegisterable
    {
    }

    public class EntryCellRenderer : CellRenderer
    {
    }

    /// <summary>What the screen shows: the pages under the popups, and their elements.</summary>
    public static class ElementTree
    {
        public static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case ListView list:
                    return list.TemplatedItems.Cast<Element>();
                case ViewCell cell:
                    return cell.View == null ? Enumerable.Empty<Element>() : new Element[] { cell.View };
                default:
                    return element.LogicalChildren;
            }
        }

        public static IEnumerable<Element> Descendants(Element root)
        {
            var seen = new HashSet<Element>();
            var stack = new Stack<Element>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var element = stack.Pop();
                if (!seen.Add(element))
                {
                    continue;
                }
                yield return element;
                foreach (var child in Children(element).Reverse())
                {
                    stack.Push(child);
                }
            }
        }
    }

    public static class Platform
    {
        /// <summary>
        /// The renderer exported for the element's type (null when none is), created with the
        /// context when it takes one, with the element set: what the screen does for each element.
        /// </summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                return null;
            }
            var withContext = type.GetConstructor(new[] { typeof(Context) });
            var renderer = (IVisualElementRenderer)(withContext != null ? withContext.Invoke(new object[] { context }) : Activator.CreateInstance(type));
            renderer.SetElement(element);
            return renderer;
        }
    }

    public class FormsApplicationActivity : Activity
    {
        private readonly List<Page> _shown = new List<Page>();
        private readonly Dictionary<VisualElement, IVisualElementRenderer> _renderers = new Dictionary<VisualElement, IVisualElementRenderer>();
        private Application _application;

        /// <summary>The page on top: the top popup if one is open, else the main page's current page.</summary>
        public Page TopPage => OnScreenPages().LastOrDefault();

        protected void LoadApplication(Application application)
        {
            _application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                Log.Print("ALERT " + alert.Title + ": " + alert.Message);
                alert.SetResult(alert.Accept != null);
            });
            Looper.MainLooper.ItemDone += Refresh;
            // After OnCreate comes OnStart: the application starts, then its page is shown.
            Looper.MainLooper.Post(application.SendStart);
        }

        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }

        private List<Page> OnScreenPages()
        {
            var pages = new List<Page>();
            for (var page = _application?.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                pages.Add(page);
            }
            pages.AddRange(PopupNavigation.PopupStack);
            return pages;
        }

        private void Refresh()
        {
            for (var i = 0; i < 10 && RefreshPages(); i++)
            {
            }
            RefreshRenderers();
        }

        /// <summary>Sends Disappearing to pages that left the screen and Appearing to new ones.</summary>
        private bool RefreshPages()
        {
            var pages = OnScreenPages();
            var gone = _shown.Where(p => !pages.Contains(p)).ToList();
            var come = pages.Where(p => !_shown.Contains(p)).ToList();
            foreach (var page in gone)
            {
                _shown.Remove(page);
                page.SendDisappearing();
            }
            foreach (var page in come)
            {
                _shown.Add(page);
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            return gone.Count + come.Count > 0;
        }

        private void RefreshRenderers()
        {
            var elements = new HashSet<VisualElement>(OnScreenPages().Where(p => !(p is IPageContainer<Page>))
                .SelectMany(ElementTree.Descendants).OfType<VisualElement>());
            foreach (var pair in _renderers.Where(r => !elements.Contains(r.Key)).ToList())
            {
                _renderers.Remove(pair.Key);
                ShowSurfaces(pair.Value.View, false);
                pair.Value.Dispose();
            }
            foreach (var element in elements.Where(e => !_renderers.ContainsKey(e)))
            {
                var renderer = Platform.CreateRendererWithContext(element, this);
                if (renderer != null)
                {
                    _renderers[element] = renderer;
                }
            }
            foreach (var renderer in _renderers.Values.ToList())
            {
                ShowSurfaces(renderer.View, true);
            }
        }

        private static void ShowSurfaces(AView view, bool shown)
        {
            if (view is SurfaceView surface)
            {
                surface.SetShown(shown);
            }
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    ShowSurfaces(group.GetChildAt(i), shown);
                }
            }
        }
    }
}
