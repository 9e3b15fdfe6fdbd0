/*
 * Checks BrowserContainer with xUnit against the shown view, which keeps a dirty flag and reads
 * pages from disk. The tests cover three things: every input marks a fresh container dirty,
 * disposal survives copies and repeats, and loading raises the page events in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WebControlWrapper;
using Xunit;

namespace WebControlWrapper.Tests
{
    public class BrowserContainerTests
    {
        [Fact]
        public void EachInputMakesANewViewDirty()
        {
            Action<BrowserContainer>[] inputs =
            {
                b => b.SetSize(640, 480), b => b.MouseMove(1, 2), b => b.LMouseDown(1, 2),
                b => b.LMouseUp(1, 2), b => b.MouseWheel(-120), b => b.ZoomIn(), b => b.ZoomOut(),
                b => b.ResetZoom(), b => b.Focus(), b => b.UnFocus(),
                b => b.KeyEvent(IntPtr.Zero, 0x0102, 'a', 1),
            };
            // Each input gets a new container, so a flag left dirty by an earlier input can't hide
            // one that fails; the index in the message names it.
            for (int i = 0; i < inputs.Length; i++)
            {
                using (BrowserContainer b = new BrowserContainer(320, 200))
                {
                    Assert.False(b.IsDirty());
                    inputs[i](b);
                    Assert.True(b.IsDirty(), "input " + i);
                }
            }
        }

        [Fact]
        public void DisposingTwiceOrDisposingACopyAndItsSourceFreesOnce()
        {
            BrowserContainer b = new BrowserContainer();
            BrowserContainer copy = new BrowserContainer(b);
            // There are no assertions here: the test passes if disposing the copy, then the source
            // twice, completes without an exception or crash.
            copy.Dispose();
            b.Dispose();
            b.Dispose();
        }

        /// <summary>
        /// The load runs synchronously, so the list is complete on return. Handlers from earlier
        /// calls stay attached, but each one writes to its own call's list.
        /// </summary>
        private static List<string> Load(BrowserContainer b, string url)
        {
            List<string> heard = new List<string>();
            b.BeginNavigation += () => heard.Add("BeginNavigation");
            b.BeginLoading += () => heard.Add("BeginLoading");
            b.TitleChanged += () => heard.Add("TitleChanged " + b.Title);
            b.FinishLoading += () => heard.Add("FinishLoading");
            b.LoadURL(url);
            return heard;
        }

        [Fact]
        public void LoadingAPageRaisesTheEventsInOrderAndSetsTheTitle()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<html><head><title>Hello</title></head></html>");
            using (BrowserContainer b = new BrowserContainer())
            {
                Assert.Equal(new[] { "BeginNavigation", "BeginLoading", "TitleChanged Hello", "FinishLoading" },
                    Load(b, new Uri(path).AbsoluteUri));
                Assert.Equal("Hello", b.Title);
            }
            File.Delete(path);
        }

        [Fact]
        public void AMissingPageOrOneWithoutATitleLeavesTheTitleEmpty()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<html><body>no title</body></html>");
            using (BrowserContainer b = new BrowserContainer())
            {
                string[] untitled = { "BeginNavigation", "BeginLoading", "FinishLoading" };
                // An unreadable path loads as an empty page, so the events still fire, just
                // without TitleChanged.
                Assert.Equal(untitled, Load(b, path + ".missing"));
                Assert.Equal(untitled, Load(b, path));
                Assert.Equal("", b.Title);
            }
            File.Delete(path);
        }
    }
}
