using System;
using System.Runtime.InteropServices;
using Awesomium;

namespace WebControlWrapper
{
    public partial class BrowserContainer
    {
        /// <summary>
        /// A zero-terminated UTF-16 string in native memory, null until it is set.
        /// </summary>
        private unsafe struct NativeString
        {
            private char* chars;
            public NativeString(string s)
            {
                chars = (char*)Marshal.StringToHGlobalUni(s);
            }
            public char* c_str()
            {
                return chars;
            }
        }
        /// <summary>
        /// Hands the view's callbacks on to the container as its events, and keeps the page title.
        /// </summary>
        private unsafe struct MyWebViewListener
        {
            // First, so that a MyWebViewListener* is also a WebViewListener*.
            private WebViewListener listener;
            public NativeString title;
            private IntPtr container;
            public static MyWebViewListener* New(BrowserContainer b)
            {
                MyWebViewListener* l = (MyWebViewListener*)Marshal.AllocHGlobal(sizeof(MyWebViewListener));
                *l = default;
                l->container = GCHandle.ToIntPtr(GCHandle.Alloc(b));
                l->listener.OnBeginNavigation = &OnBeginNavigation;
                l->listener.OnBeginLoading = &OnBeginLoading;
                l->listener.OnChangeTitle = &OnChangeTitle;
                l->listener.OnFinishLoading = &OnFinishLoading;
                return l;
            }
            public static void Delete(MyWebViewListener* l)
            {
                Marshal.FreeHGlobal((IntPtr)l->title.c_str());
                GCHandle.FromIntPtr(l->container).Free();
                Marshal.FreeHGlobal((IntPtr)l);
            }
            private static BrowserContainer Container(WebViewListener* l)
            {
                return (BrowserContainer)GCHandle.FromIntPtr(((MyWebViewListener*)l)->container).Target;
            }
            private static void OnBeginNavigation(WebViewListener* l)
            {
                Container(l).raise_BeginNavigation();
            }
            private static void OnBeginLoading(WebViewListener* l)
            {
                Container(l).raise_BeginLoading();
            }
            private static void OnChangeTitle(WebViewListener* l, string title)
            {
                // The title is replaced before the event, so a handler already reads the new one.
                MyWebViewListener* self = (MyWebViewListener*)l;
                Marshal.FreeHGlobal((IntPtr)self->title.c_str());
                self->title = new NativeString(title);
                Container(l).raise_TitleChanged();
            }
            private static void OnFinishLoading(WebViewListener* l)
            {
                Container(l).raise_FinishLoading();
            }
        }
    }
}
