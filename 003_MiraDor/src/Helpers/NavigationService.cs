/*
 * Keeps a table of string keys mapped to page descriptions and drives a Xamarin.Forms
 * NavigationPage stack with it, building pages by reflection and pushing, popping or removing
 * them. Configure fills the table and Initialize stores the NavigationPage; both must run before
 * any navigation member, since those use the stored page without a null check. Table reads and
 * writes happen under a lock on the dictionary, while most stack operations run outside it. Pages
 * are matched back to their entries by exact runtime type. Only GoBack(int) awaits its pop; the
 * other methods start push or pop calls without awaiting them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using MiraDor.Interfaces;
using Xamarin.Forms;

namespace MiraDor.Helpers
{
    public class NavigationService : IAppNavigationService, INavigationService
    {
        private Xamarin.Forms.NavigationPage _navigation;

        /// <summary>
        /// Key table from page key to PageInfo; it is also the object locked around every key
        /// lookup.
        /// </summary>
        private readonly Dictionary<string, PageInfo> _pagesByKey =
            new Dictionary<string, PageInfo>();

        public string CurrentPageKey
        {
            get
            {
                lock (_pagesByKey)
                {
                    if (_navigation.CurrentPage == null)
                    {
                        return null;
                    }

                    var pageInfo = GetCurrentPageInfo();

                    // Reverse lookup: takes the first key whose entry has the top page's type.
                    // First cannot throw here, because pageInfo was found among these same values.
                    return pageInfo == null
                        ? null
                        : _pagesByKey.First(p => p.Value.PageType == pageInfo.PageType).Key;
                }
            }
        }

        public Type CurrentPageType
        {
            get
            {
                lock (_pagesByKey)
                {
                    if (_navigation.CurrentPage == null)
                    {
                        return null;
                    }

                    return GetCurrentPageInfo()?.PageType;
                }
            }
        }

        public Type CurrentPageVMType
        {
            get
            {
                lock (_pagesByKey)
                {
                    if (_navigation.CurrentPage == null)
                    {
                        return null;
                    }

                    return GetCurrentPageInfo()?.VMType;
                }
            }
        }

        public void LogOff()
        {
            _navigation.Navigation.PopToRootAsync();
        }

        public void GoBack()
        {
            // Points at the page just below the top, e.g. index 1 on a three-page stack. With only
            // one page the index is clamped to 0, which is the top page itself.
            var pageIndex = (_navigation.Navigation.NavigationStack.Count - 2) < 0 ? 0 : (_navigation.Navigation.NavigationStack.Count - 2);
            var pageType = _navigation.Navigation.NavigationStack[pageIndex].GetType();
            var pageInfo = GetCurrentPageInfo(pageType);

            // With ReinitOnBack set, the page about to be revealed gets a new view model built
            // with this service as its only constructor argument, so VMType needs such a
            // constructor.
            if (pageInfo?.ReinitOnBack == true)
            {
                _navigation.Navigation.NavigationStack[pageIndex].BindingContext = Activator.CreateInstance(pageInfo.VMType, this);
            }
            _navigation.PopAsync();
        }

        public async void GoBack(int steps)
        {
            // Removes steps-1 pages lying just under the top, then pops the top. For example,
            // steps 3 on five pages leaves two. Steps of 0 or 1 only pop once.
            for (int i = 1; i < steps; i++)
            {
                _navigation.Navigation.RemovePage(_navigation.Navigation.NavigationStack[_navigation.Navigation.NavigationStack.Count - 2]);
            }
            await _navigation.Navigation.PopAsync();
        }

        public void GoBack(string pageKey)
        {
            Type t;
            lock (_pagesByKey)
            {
                if (!_pagesByKey.ContainsKey(pageKey))
                {
                    throw new ArgumentException(
                        "No such page: " + pageKey + ". Did you forget to call NavigationService.Configure?", nameof(pageKey));
                }

                t = _pagesByKey[pageKey].PageType;
            }

            // Pop to page.
            var page = _navigation.Navigation.NavigationStack.FirstOrDefault(p => p.GetType() == t);

            // Not found, we should push page directly.
            if (page is null)
            {
                // The target is not on the stack, so it is pushed as a new page instead.
                NavigateTo(pageKey);
                return;
            }

            // Remove pages from the back until the page we want to pop to appear on the top
            var pageIndex = _navigation.Navigation.NavigationStack.ToList().IndexOf(page);
            // Each pass removes the page second from the top and keeps the current top, until only
            // that top lies above the target. Target at index 1 of five pages: i runs 4 and 3, so
            // two removals leave [0, target, top], and the pop then reveals the target.
            for (int i = _navigation.Navigation.NavigationStack.Count - 1; i > pageIndex + 1; i--)
            {
                _navigation.Navigation.RemovePage(_navigation.Navigation.NavigationStack[_navigation.Navigation.NavigationStack.Count - 2]);
            }
            // A target already on top stays where it is.
            if (page != _navigation.CurrentPage)
                _navigation.Navigation.PopAsync();
        }

        public void JumpTo(string homePageKey, string destinationPageKey)
        {
            // Unwinds to the home page, or pushes it if it is absent, then pushes the destination
            // above it.
            GoBack(homePageKey);
            NavigateTo(destinationPageKey);
        }



        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            lock (_pagesByKey)
            {
                if (_pagesByKey.ContainsKey(pageKey))
                {
                    var type = _pagesByKey[pageKey].PageType;

                    ConstructorInfo constructor;
                    object[] values;

                    // No parameter selects a parameterless constructor. Otherwise the constructor
                    // must take exactly one parameter whose declared type equals the argument's
                    // exact runtime type, so constructors taking a base class or interface are not
                    // matched.
                    if (parameter == null)
                    {
                        constructor = type
                            .GetTypeInfo()
                            .DeclaredConstructors
                            .FirstOrDefault(c => !c.GetParameters().Any());

                        values = new object[0];
                    }
                    else
                    {
                        constructor = type
                            .GetTypeInfo()
                            .DeclaredConstructors
                            .FirstOrDefault(
                                c =>
                                {
                                    var p = c.GetParameters();
                                    return p.Count() == 1
                                           && p[0].ParameterType == parameter.GetType();
                                });

                        values = new[]
                        {
                            parameter
                        };
                    }

                    if (constructor == null)
                    {
                        throw new InvalidOperationException(
                            "No suitable constructor found for page " + pageKey);
                    }

                    var v = _pagesByKey[pageKey];
                    // The IoC registration of VMType under the entry's PageKey is removed before
                    // the page is built, so a later SimpleIoc lookup under that key creates a new
                    // instance.
                    if (v?.ReinitOnNavigateTo == true)
                    {
                        ReinitializeViewModel(v.PageKey, v.VMType);
                    }

                    // The registered PageType must derive from Page for this cast.
                    var page = constructor.Invoke(values) as Page;

                    _navigation.PushAsync(page);
                }
                else
                {
                    throw new ArgumentException(
                        "No such page: " + pageKey + ". Did you forget to call NavigationService.Configure?",
                        nameof(pageKey));
                }
            }

        }

        /// <summary>
        /// Adds the entry, or replaces it when the key already exists, so the last call for a key
        /// wins.
        /// </summary>
        public void Configure(string pageKey, PageInfo pageInfo)
        {
            lock (_pagesByKey)
            {
                if (_pagesByKey.ContainsKey(pageKey))
                {
                    _pagesByKey[pageKey] = pageInfo;
                }
                else
                {
                    _pagesByKey.Add(pageKey, pageInfo);
                }
            }
        }

        public void Initialize(NavigationPage navigation)
        {
            _navigation = navigation;
        }

        private void ReinitializeViewModel(string pageKey, Type vmType)
        {
            // SimpleIoc's generic Unregister<T>(string) is closed over VMType through reflection,
            // because that type is only known at runtime.
            var unregister = typeof(SimpleIoc).GetRuntimeMethod("Unregister", new[] { typeof(string) })
                                              .MakeGenericMethod(vmType);
            unregister.Invoke(SimpleIoc.Default, new object[] { pageKey });
        }

        private PageInfo GetCurrentPageInfo()
        {
            var t = _navigation.CurrentPage.GetType();
            return GetCurrentPageInfo(t);
        }

        /// <summary>
        /// Returns the first entry whose PageType matches t exactly, or null if none does. The
        /// properties call this under the lock, but GoBack() calls it without the lock.
        /// </summary>
        private PageInfo GetCurrentPageInfo(Type t)
        {
            return _pagesByKey.Values.Where(x => x.PageType == t).FirstOrDefault();
        }
    }



}
