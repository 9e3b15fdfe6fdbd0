// A plain stand-in for the native web engine, a renderer that is not rebuilt here. It draws
// nothing: a view keeps its size and whether it would need repainting, and LoadURL reads a page
// from disk and calls the view's listener back with the page's title.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Awesomium
{
    public enum LogLevel
    {
        LogNormal
    }
    public enum PixelFormat
    {
        Bgra
    }
    public enum MouseButton
    {
        MouseButtonLeft
    }
    /// <summary>
    /// Stands in for the Windows window handle type.
    /// </summary>
    public struct HWND__
    {
    }
    /// <summary>
    /// What a view calls back through; a deriving listener fills the fields.
    /// </summary>
    public unsafe struct WebViewListener
    {
        public delegate*<WebViewListener*, void> OnBeginNavigation;
        public delegate*<WebViewListener*, void> OnBeginLoading;
        public delegate*<WebViewListener*, string, void> OnChangeTitle;
        public delegate*<WebViewListener*, void> OnFinishLoading;
    }
    public unsafe struct WebCore
    {
        public static WebCore* New(LogLevel level, bool enablePlugins, PixelFormat format)
        {
            return (WebCore*)Marshal.AllocHGlobal(sizeof(WebCore));
        }
        public static void Delete(WebCore* core)
        {
            Marshal.FreeHGlobal((IntPtr)core);
        }
        public WebView* CreateWebView(int width, int height, bool transparent, bool asynchronous, int maxFramesPerSecond)
        {
            WebView* view = (WebView*)Marshal.AllocHGlobal(sizeof(WebView));
            *view = new WebView { width = width, height = height };
            return view;
        }
    }
    public unsafe struct WebView
    {
        internal int width;
        internal int height;
        private bool dirty;
        private WebViewListener* listener;
        public void SetListener(WebViewListener* l)
        {
            listener = l;
        }
        public void Destroy()
        {
            fixed (WebView* self = &this)
            {
                Marshal.FreeHGlobal((IntPtr)self);
            }
        }
        public void LoadURL(string url)
        {
            string page = "";
            try
            {
                page = File.ReadAllText(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
            }
            catch (Exception)
            {
                // A page that can't be read loads as an empty page.
            }
            dirty = true;
            listener->OnBeginNavigation(listener);
            listener->OnBeginLoading(listener);
            Match title = Regex.Match(page, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (title.Success)
                listener->OnChangeTitle(listener, WebUtility.HtmlDecode(title.Groups[1].Value).Trim());
            listener->OnFinishLoading(listener);
        }
        public void Resize(int w, int h)
        {
            width = w;
            height = h;
            dirty = true;
        }
        public bool IsDirty()
        {
            return dirty;
        }
        public void InjectMouseMove(int x, int y)
        {
            dirty = true;
        }
        public void InjectMouseDown(MouseButton button)
        {
            dirty = true;
        }
        public void InjectMouseUp(MouseButton button)
        {
            dirty = true;
        }
        public void InjectMouseWheel(int amount)
        {
            dirty = true;
        }
        public void ZoomIn()
        {
            dirty = true;
        }
        public void ZoomOut()
        {
            dirty = true;
        }
        public void ResetZoom()
        {
            dirty = true;
        }
        public void Focus()
        {
            dirty = true;
        }
        public void Unfocus()
        {
            dirty = true;
        }
        public void InjectKeyboardEvent(HWND__* window, uint msg, uint wParam, int lParam)
        {
            dirty = true;
        }
    }
}
