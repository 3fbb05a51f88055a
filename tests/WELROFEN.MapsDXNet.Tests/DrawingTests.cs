/*
 * Drives the embedded map control through IMapsDXNet and checks what it draws: pixels read at the
 * screen points of known coordinates, the control's hit test, or counts of pixels of one kind in a
 * rectangle. Picture makes the control draw itself into a bitmap, while OnScreen copies what the
 * screen already shows after pumping messages. A change that the control never repaints by itself
 * therefore shows only in OnScreen. The last test hooks the tile provider's web requests instead
 * of reading pixels.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.XtraMap;
using Xunit;

namespace WELROFEN.MapsDXNet.Tests
{
    public class DrawingTests
    {
        /// <summary>The control as drawn.</summary>
        private static Bitmap Picture(MapHost host)
        {
            MapControl map = host.Control.MapsDXControl;
            var bitmap = new Bitmap(map.Width, map.Height);
            // The control renders itself here rather than being read off the screen, so this
            // picture cannot tell whether a repaint reached the screen.
            map.DrawToBitmap(bitmap, new Rectangle(Point.Empty, map.Size));
            return bitmap;
        }

        /// <summary>What the screen shows of the control, once the waiting messages are handled.</summary>
        private static Bitmap OnScreen(MapHost host)
        {
            // Lets pending paint messages run first; without this, the copy can show the screen
            // before the last call was painted.
            MapHost.Pump(300);
            MapControl map = host.Control.MapsDXControl;
            var bitmap = new Bitmap(map.Width, map.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.CopyFromScreen(map.PointToScreen(Point.Empty), Point.Empty, map.Size);
            return bitmap;
        }

        /// <summary>
        /// Counts the pixels of the area that satisfy the predicate; the area must lie inside the
        /// bitmap, since GetPixel throws for a point outside it.
        /// </summary>
        private static int Pixels(Bitmap bitmap, Rectangle area, Func<Color, bool> kind) =>
            Enumerable.Range(area.Left, area.Width).SelectMany(x => Enumerable.Range(area.Top, area.Height).Select(y => bitmap.GetPixel(x, y)))
                .Count(kind);

        /// <summary>
        /// True only when the hit test at that client point reports the legend; a point over no UI
        /// element gives a null UiHitInfo and so false.
        /// </summary>
        private static bool IsLegendAt(MapHost host, Point point) =>
            host.Control.MapsDXControl.CalcHitInfo(point).UiHitInfo?.HitElement == MapHitUiElementType.Legend;

        [Fact]
        public void ShapesAreColouredByRangeAndByKeyWithALegend()
        {
            using MapHost host = MapHost.Fitted();
            // Spain, France, Germany, Italy; the fit moves them when a legend comes.
            Func<Point[]> places = () => new[] { host.At(40, -4), host.At(47, 3), host.At(51, 10), host.At(42.5, 13) };
            // Spain's colour before any colouring, so the checks below can tell that colouring
            // changed it.
            Color plain = Picture(host).GetPixel(places()[0].X, places()[0].Y);

            // Three ranges, 0 to 60, 60 to 70 and 70 to 400 million, with the legend at the bottom
            // right; France's 67,750,000 falls in the middle one.
            host.Map.Colorize("POP_EST", "bottomright", new[] { 0, 60e6, 70e6, 400e6 }, "Population", "estimates", "N0");
            MapHost.Pump(300);
            using (Bitmap picture = Picture(host))
            {
                Color[] colors = places().Select(p => picture.GetPixel(p.X, p.Y)).ToArray();
                // Spain, France and Germany must each land in a different range, which gives three
                // distinct colours.
                Assert.Equal(3, colors.Take(3).Distinct().Count());
                Assert.DoesNotContain(plain, colors);
                // Italy (59 million) lies in Spain's range.
                Assert.Equal(colors[0], colors[3]);
            }
            Size size = host.Control.MapsDXControl.ClientSize;
            // Probes 15 pixels in from the right edge and 85 up from the bottom, where the
            // bottom-right legend is expected; the top-left corner must not hit it yet.
            Assert.True(IsLegendAt(host, new Point(size.Width - 15, size.Height - 70 - 15)));
            Assert.False(IsLegendAt(host, new Point(15, 15)));

            // With no ranges the field is coloured by key, one colour per distinct name, and the
            // legend moves to the top left.
            host.Map.Colorize("NAME", "topleft", new double[0], "", "", "");
            MapHost.Pump(300);
            using (Bitmap picture = Picture(host))
                Assert.Equal(4, places().Select(p => picture.GetPixel(p.X, p.Y)).Distinct().Count());
            Assert.True(IsLegendAt(host, new Point(15, 15)));
        }

        [Fact]
        public void BubblesShowTheValuesOfAnAddedField()
        {
            using MapHost host = MapHost.Fitted("bubbles");
            // One numeric column of width 10 with no decimals, given as [columns, rows]; the six
            // values follow the file's record order.
            var fields = new object[,] { { "Column1" }, { "Numeric" }, { 10 }, { 0 } };
            var data = new object[,] { { 5, 0, 7, 0, 3, 9 } };
            Assert.Equal(6, host.Map.DbAddFields(fields, data));
            host.Map.AddBubbleLayer("Column1", 0, 0, new[] { "NAME", "Sales" });
            MapControl map = host.Control.MapsDXControl;
            Func<MapBubble[]> bubbles = () => map.Layers.OfType<VectorItemsLayer>().Where(l => l.Data is BubbleChartDataAdapter)
                .SelectMany(l => l.Data.Items).OfType<MapBubble>().ToArray();
            // Six values with two zeros must give four bubbles, so a zero value gets no bubble.
            Assert.True(MapHost.PumpUntil(() => bubbles().Length == 4));
            // Larger for larger values: from MinBubbleSize to MaxBubbleSize.
            var sizes = bubbles().OrderBy(b => b.Value).Select(b => b.Size).ToArray();
            // Sizes run linearly from 6 at the smallest value to 60 at the largest: the values 3,
            // 5, 7 and 9 span 6, which gives 6, 6 + 54·2/6 = 24, 42 and 60.
            Assert.Equal(new[] { 6.0, 6 + 54 * 2 / 6.0, 6 + 54 * 4 / 6.0, 60 }, sizes);
            Assert.Equal("Sales", ((SizeLegend)map.Legends.Single()).Header);
            // The largest value, 9, belongs to the sixth record.
            Assert.Equal("United States", bubbles().OrderBy(b => b.Value).Last().Attributes["NAME"].Value);

            // A bare column number names the same field.
            host.Map.AddBubbleLayer("1", 0, 0, new[] { "NAME", "Sales" });
            // The layer just added is the last one, and it must also reach four bubbles.
            Assert.True(MapHost.PumpUntil(() => ((VectorItemsLayer)map.Layers.Last()).Data.Items.OfType<MapBubble>().Count() == 4));
            // A tooltip field that the data lacks: a message box.
            Assert.True(MapHost.ShowsMessage(() => host.Map.AddBubbleLayer("POP_EST", 0, 0, new[] { "NAME", "NOSUCH" })));
        }

        [Fact]
        public void TitlesAndTextOverlaysAreDrawn()
        {
            using MapHost host = MapHost.Fitted();
            Size size = host.Control.MapsDXControl.ClientSize;
            Point france = host.At(47.5, 2.5);
            // A pixel counts as dark when its three channels sum below 200, out of 765 for white.
            Func<Color, bool> dark = c => c.R + c.G + c.B < 200;
            Func<Color, bool> white = c => c.ToArgb() == Color.White.ToArgb();
            // The placeholder tiles' colour, which the mini map shows.
            Func<Color, bool> tile = c => c.ToArgb() == Color.FromArgb(242, 239, 233).ToArgb();
            Bitmap shown = OnScreen(host);
            // How many more pixels of that kind the screen shows in the area after the call, with no refresh asked.
            int Change(Action call, Rectangle area, Func<Color, bool> kind)
            {
                // Counts against the previous screenshot, so each call below is measured from the
                // state the one before it left, and their order matters.
                int before = Pixels(shown, area, kind);
                call();
                shown = OnScreen(host);
                return Pixels(shown, area, kind) - before;
            }
            Assert.True(Change(() => host.Map.ShowAttribute("NAME", true), new Rectangle(france.X - 25, france.Y - 10, 50, 20), dark) > 20);
            Assert.True(Change(() => host.Map.AddTextOverlay("Hello", new[] { 2, 2, 2, 2 }, new[] { 10, 10, 10, 10 }, "TopLeft"), new Rectangle(10, 10, 150, 40), dark) > 20);
            // The mini map in the top-right corner shows the placeholder tile colour, so at least
            // 1000 of the area's 19,200 pixels must turn that colour.
            Assert.True(Change(() => host.Map.AddMiniMap(), new Rectangle(size.Width - 170, 10, 160, 120), tile) > 1000);
            // The panel's scroll buttons go with it.
            Assert.True(Change(() => host.Map.ShowNavPanel = false, new Rectangle(10, size.Height - 60, 50, 50), white) < -100);
        }

        [Fact]
        public void OpenStreetMapTilesAreRequestedWithTheControlsUserAgent()
        {
            using var host = new MapHost();
            host.Map.ConnectToOpenStreetMap();
            var provider = (OpenStreetMapDataProvider)host.Control.MapsDXControl.Layers.OfType<ImageLayer>().Single().DataProvider;
            var requests = new System.Collections.Generic.List<MapWebRequestEventArgs>();
            // Records every tile request the provider makes, with its user agent, referrer and
            // address.
            provider.WebRequest += (sender, e) => requests.Add(e);
            host.Map.GoTo(48.85, 2.35, 5);
            host.Map.Refresh();
            MapHost.Pump(200);
            Assert.NotEmpty(requests);
            Assert.All(requests, r => Assert.Equal("WELROFEN.MapsDXNet/2.02 (+https://www.mapsdxnet.example/tools/mapsdxnet/)", r.UserAgent));
            Assert.All(requests, r => Assert.Null(r.Referer));
            // At zoom 5 there are 32 tiles a side; longitude 2.35 gives x = floor(182.35 / 360 ·
            // 32) = 16, and latitude 48.85 through the Web Mercator formula gives y = 11, hence
            // the tile 5/16/11.
            Assert.Contains(requests, r => r.Uri.AbsoluteUri == "https://tile.openstreetmap.org/5/16/11.png");
        }
    }
}
