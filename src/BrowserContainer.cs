/*
 * Wraps a native web engine core and one web view of a set pixel size behind a disposable managed
 * object. Each constructor except the copying one creates the core, has it create the view, and
 * attaches a listener built with a link back to this object. Navigation, resizing, mouse,
 * keyboard, zoom and focus calls go straight to the view, and the page title is read from the
 * listener. Copies share the same native pointers and one freed flag, so the native objects are
 * released once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Awesomium;

namespace WebControlWrapper
{
    public partial class BrowserContainer : IDisposable
    {
        private unsafe WebCore* webCore;
        private unsafe WebView* webView;
        private unsafe MyWebViewListener* webListener;
        private int Width;
        private int Height;
        private StrongBox<bool> freed = new StrongBox<bool>();
        /// <summary>
        /// Takes the other instance's pointers, size and freed flag box as they are, so both
        /// objects drive the same native view.
        /// </summary>
        public BrowserContainer(BrowserContainer b)
        {
            unsafe
            {
                webCore = b.webCore;
                webView = b.webView;
                webListener = b.webListener;
                freed = b.freed;
                Width = b.Width;
                Height = b.Height;
            }
        }
        /// <summary>
        /// The core must exist before the view, since the view is created by the core; the listener
        /// needs this instance, so it comes after the fields are set.
        /// </summary>
        public BrowserContainer(int w, int h)
        {
            Width = w;
            Height = h;
            unsafe
            {
                webCore = WebCore.New(LogLevel.LogNormal, true, PixelFormat.Bgra);
                webView = webCore->CreateWebView(Width, Height, false, false, 70);
                webListener = MyWebViewListener.New(this);
                // The listener is cast to the view's listener type so the view sends its callbacks
                // to it.
                webView->SetListener((WebViewListener*)webListener);
            }
        }
        /// <summary>
        /// Same steps as the sized constructor, with a 512 by 512 view.
        /// </summary>
        public BrowserContainer()
        {
            Width = 512;
            Height = 512;
            unsafe
            {
                webCore = WebCore.New(LogLevel.LogNormal, true, PixelFormat.Bgra);
                webView = webCore->CreateWebView(Width, Height, false, false, 70);
                webListener = MyWebViewListener.New(this);
                webView->SetListener((WebViewListener*)webListener);
            }
        }
        private void Free()
        {
            // A copy shares this flag with its source, so the first Dispose of either frees the
            // native objects and every later one does nothing.
            if (freed.Value)
                return;
            // Set before any native call, so a second Free on this or a sharing instance returns
            // early.
            freed.Value = true;
            unsafe
            {
                // The view is torn down first, then the listener it was given, then the core that
                // created it.
                webView->Destroy();
                if (webListener != null)
                {
                    MyWebViewListener.Delete(webListener);
                }
                if (webCore != null)
                {
                    WebCore.Delete(webCore);
                }
            }
        }
        /// <summary>
        /// Handlers get no arguments, so they read state such as Title themselves.
        /// </summary>
        public delegate void delVoid();
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event delVoid BeginNavigation;
        [SpecialName]
        protected void raise_BeginNavigation()
        {
            // Reading the event into a local once means a handler removed after the null check
            // still leaves a non-null delegate to call.
            delVoid BeginNavigationEvent = BeginNavigation;
            if (BeginNavigationEvent != null)
                BeginNavigationEvent();
        }
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event delVoid BeginLoading;
        [SpecialName]
        protected void raise_BeginLoading()
        {
            delVoid BeginLoadingEvent = BeginLoading;
            if (BeginLoadingEvent != null)
                BeginLoadingEvent();
        }
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event delVoid FinishLoading;
        [SpecialName]
        protected void raise_FinishLoading()
        {
            delVoid FinishLoadingEvent = FinishLoading;
            if (FinishLoadingEvent != null)
                FinishLoadingEvent();
        }
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event delVoid TitleChanged;
        [SpecialName]
        protected void raise_TitleChanged()
        {
            delVoid TitleChangedEvent = TitleChanged;
            if (TitleChangedEvent != null)
                TitleChangedEvent();
        }
        public string Title
        {
            get
            {
                unsafe
                {
                    // Copies whatever title the listener last stored into a new managed string on
                    // each read.
                    return new string(webListener->title.c_str());
                }
            }
        }
        public void LoadURL(string url)
        {
            unsafe
            {
                webView->LoadURL(url);
            }
        }
        public void SetSize(int W, int H)
        {
            // The stored size follows the last resize, and the copy constructor carries it to
            // copies.
            Width = W;
            Height = H;
            unsafe
            {
                webView->Resize(W, H);
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsDirty()
        {
            unsafe
            {
                return webView->IsDirty();
            }
        }
        public void MouseMove(int x, int y)
        {
            unsafe
            {
                webView->InjectMouseMove(x, y);
            }
        }
        public void LMouseDown(int x, int y)
        {
            unsafe
            {
                // The view takes button events without coordinates, so the pointer is moved to x,
                // y first to place the press there.
                webView->InjectMouseMove(x, y);
                webView->InjectMouseDown(MouseButton.MouseButtonLeft);
            }
        }
        public void LMouseUp(int x, int y)
        {
            unsafe
            {
                webView->InjectMouseMove(x, y);
                webView->InjectMouseUp(MouseButton.MouseButtonLeft);
            }
        }
        public void MouseWheel(int amt)
        {
            unsafe
            {
                webView->InjectMouseWheel(amt);
            }
        }
        public void ZoomIn()
        {
            unsafe
            {
                webView->ZoomIn();
            }
        }
        public void ZoomOut()
        {
            unsafe
            {
                webView->ZoomOut();
            }
        }
        public void ResetZoom()
        {
            unsafe
            {
                webView->ResetZoom();
            }
        }
        public void Focus()
        {
            unsafe
            {
                webView->Focus();
            }
        }
        public void UnFocus()
        {
            unsafe
            {
                webView->Unfocus();
            }
        }
        public void KeyEvent(IntPtr Window, int Msg, int WParam, int LParam)
        {
            unsafe
            {
                // Msg and WParam are reinterpreted as unsigned, so -1 becomes 4294967295, while
                // LParam is passed through as a signed int.
                webView->InjectKeyboardEvent((HWND__*)Window, (uint)Msg, (uint)WParam, LParam);
            }
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // With disposing false nothing is released.
            if (disposing)
                Free();
        }
        public void Dispose()
        {
            Dispose(true);
            // Called after Dispose(true) has run Free.
            GC.SuppressFinalize(this);
        }
    }
}
