/*
 * Drives a BrowserContainer from the command line. It attaches console printers to the four page
 * events and loads the first argument as a URL or file path. It then sends size, mouse, zoom,
 * focus and key input, and prints the dirty flag before and after.
 */
using System;
using WebControlWrapper;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (BrowserContainer browser = new BrowserContainer(800, 600))
            {
                browser.BeginNavigation += () => Console.WriteLine("BeginNavigation");
                browser.BeginLoading += () => Console.WriteLine("BeginLoading");
                browser.TitleChanged += () => Console.WriteLine("TitleChanged: " + browser.Title);
                browser.FinishLoading += () => Console.WriteLine("FinishLoading");
                Console.WriteLine("IsDirty: " + browser.IsDirty());
                // The program needs at least one argument: with none, args[0] throws
                // IndexOutOfRangeException before any page is requested.
                browser.LoadURL(args[0]);
                browser.SetSize(1024, 768);
                browser.MouseMove(100, 50);
                browser.LMouseDown(100, 50);
                browser.LMouseUp(100, 50);
                browser.MouseWheel(-120);
                browser.ZoomIn();
                browser.ZoomOut();
                browser.ResetZoom();
                browser.Focus();
                // WM_CHAR for the letter a, repeated once.
                browser.KeyEvent(IntPtr.Zero, 0x0102, 'a', 1);
                browser.UnFocus();
                Console.WriteLine("IsDirty: " + browser.IsDirty());
            }
        }
    }
}
