// Stand-in for DevExpress's MapControl: a Windows Forms control showing its layers in a
// Web-Mercator view (a 256-pixel tile at zoom 0, CenterPoint at the client area's centre),
// with hit tests, a plain renderer (flat fills, outlines, text), legends, overlays, a mini map,
// the navigation panel, exports (PNG, PDF through PDFsharp, RTF as text, XLS and XLSX through
// NPOI) and printing through Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Drawing;
using DevExpress.Map;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraMap
{
    public class NavigationPanelOptions
    {
        private readonly Control map;
        private bool visible = true, showCoordinates = true, showKilometersScale = true, showMilesScale = true, showScrollButtons = true, showZoomTrackbar = true;
        internal NavigationPanelOptions(Control map) { this.map = map; }

        public bool Visible { get => visible; set => Set(ref visible, value); }
        public bool ShowCoordinates { get => showCoordinates; set => Set(ref showCoordinates, value); }
        public bool ShowKilometersScale { get => showKilometersScale; set => Set(ref showKilometersScale, value); }
        public bool ShowMilesScale { get => showMilesScale; set => Set(ref showMilesScale, value); }
        public bool ShowScrollButtons { get => showScrollButtons; set => Set(ref showScrollButtons, value); }
        public bool ShowZoomTrackbar { get => showZoomTrackbar; set => Set(ref showZoomTrackbar, value); }
        /// <summary>In logical pixels.</summary>
        public int Height { get; set; } = 70;

        /// <summary>The map redraws itself when an option changes.</summary>
        private void Set(ref bool option, bool value) { option = value; map.Invalidate(); }
    }

    public enum MapHitUiElementType { None, Legend, NavigationPanel, MiniMap, Overlay }

    public class MapUiHitInfo
    {
        public MapHitUiElementType HitElement { get; internal set; }
    }

    public class MapHitInfo
    {
        private readonly Lazy<object[]> hitObjects;
        internal MapHitInfo(Func<object[]> hitObjects, MapUiHitInfo ui) { this.hitObjects = new Lazy<object[]>(hitObjects); UiHitInfo = ui; }

        /// <summary>The items under the point, topmost layer first.</summary>
        public object[] HitObjects => hitObjects.Value;
        public MapUiHitInfo UiHitInfo { get; }
    }

    public partial class MapControl : Control, ISupportInitialize
    {
        private double zoomLevel = 1;
        private CoordPoint centerPoint = new GeoPoint(0, 0);
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText;
        private Point mouse = new Point(-1, -1);
        private MiniMap miniMap;

        public MapControl()
        {
            Layers = new LayerCollection(this);
            Legends = new LegendCollection(this);
            Overlays = new OverlayCollection(this);
            NavigationPanelOptions = new NavigationPanelOptions(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.FromArgb(203, 227, 245);
        }

        public LayerCollection Layers { get; }
        public LegendCollection Legends { get; }
        public OverlayCollection Overlays { get; }
        public MiniMap MiniMap { get => miniMap; set { miniMap = value; Invalidate(); } }
        public NavigationPanelOptions NavigationPanelOptions { get; }
        /// <summary>
        /// This value is never read here, and tooltips show through a plain Windows Forms ToolTip.
        /// In DevExpress this controller shows the map's hints and sets their look.
        /// </summary>
        public ToolTipController ToolTipController { get; set; }
        public bool ShowToolTips { get; set; }
        /// <summary>
        /// This value is never read here, so zoom and centre changes take effect at once.
        /// DevExpress animates them when this is true.
        /// </summary>
        public bool EnableAnimation { get; set; } = true;
        /// <summary>
        /// This value is never read, and no border is drawn here. DevExpress draws the control's
        /// border in the chosen style.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        public double MinZoomLevel { get; set; } = 1;
        public double MaxZoomLevel { get; set; } = 20;

        public double ZoomLevel
        {
            get => zoomLevel;
            set { zoomLevel = Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, value)); Invalidate(); }
        }

        public CoordPoint CenterPoint
        {
            get => centerPoint;
            set { centerPoint = value; Invalidate(); }
        }

        private readonly List<Action> pendingLoads = new List<Action>();

        /// <summary>Layer data loads once the message loop runs, as it does in the background for DevExpress.</summary>
        internal void RequestLoad(VectorItemsLayer layer)
        {
            IMapDataAdapter data = layer.Data;
            Action load = () => layer.LoadData(this, data);
            if (IsHandleCreated)
                BeginInvoke(load);
            else
                pendingLoads.Add(load);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            foreach (Action load in pendingLoads)
                BeginInvoke(load);
            pendingLoads.Clear();
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        // ------------------------------ the view ------------------------------

        private static double WorldSize(double zoom) => 256 * Math.Pow(2, zoom);

        private static (double x, double y) World(CoordPoint point, double zoom)
        {
            double size = WorldSize(zoom);
            double sin = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, point.GetY())) * Math.PI / 180);
            return ((point.GetX() + 180) / 360 * size, (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size);
        }

        private static GeoPoint FromWorld(double x, double y, double zoom)
        {
            double size = WorldSize(zoom);
            double latitude = 90 - 360 * Math.Atan(Math.Exp(-(0.5 - y / size) * 2 * Math.PI)) / Math.PI;
            return new GeoPoint(latitude, x / size * 360 - 180);
        }

        public MapPoint CoordPointToScreenPoint(CoordPoint point) => ToScreen(point, zoomLevel, centerPoint, ClientSize);

        public CoordPoint ScreenPointToCoordPoint(MapPoint point)
        {
            var center = World(centerPoint, zoomLevel);
            return FromWorld(point.X - ClientSize.Width / 2.0 + center.x, point.Y - ClientSize.Height / 2.0 + center.y, zoomLevel);
        }

        public CoordPoint ScreenPointToCoordPoint(Point point) => ScreenPointToCoordPoint(new MapPoint(point.X, point.Y));

        private static MapPoint ToScreen(CoordPoint point, double zoom, CoordPoint center, Size size)
        {
            var p = World(point, zoom);
            var c = World(center, zoom);
            return new MapPoint(p.x - c.x + size.Width / 2.0, p.y - c.y + size.Height / 2.0);
        }

        private static IEnumerable<CoordPoint> PointsOf(MapItem item) => item switch
        {
            MapPath path => path.Points,
            MapDot dot when dot.Location != null => new[] { dot.Location },
            MapPointer pointer when pointer.Location != null => new[] { pointer.Location },
            _ => Enumerable.Empty<CoordPoint>()
        };

        /// <summary>Shows all the items of the layers, centred, with a margin.</summary>
        public void ZoomToFitLayerItems(IEnumerable<LayerBase> layers)
        {
            var points = layers.OfType<VectorItemsLayer>().SelectMany(l => l.Items).SelectMany(PointsOf).Select(p => World(p, 0)).ToList();
            if (points.Count == 0)
                return;
            double west = points.Min(p => p.x), east = points.Max(p => p.x), north = points.Min(p => p.y), south = points.Max(p => p.y);
            double scale = Math.Min(ClientSize.Width * 0.9 / Math.Max(east - west, 1e-9), (ClientSize.Height - NavPanelHeight) * 0.9 / Math.Max(south - north, 1e-9));
            ZoomLevel = Math.Log(scale, 2);
            CenterPoint = FromWorld((west + east) / 2, (north + south) / 2, 0);
        }

        // ------------------------------ hit tests ------------------------------

        public MapHitInfo CalcHitInfo(Point point)
        {
            MapHitUiElementType element = MapHitUiElementType.None;
            using (Graphics g = CreateMeasureGraphics())
            {
                if (LegendLayout(g).Any(l => l.bounds.Contains(point)))
                    element = MapHitUiElementType.Legend;
            }
            if (element == MapHitUiElementType.None && NavigationPanelOptions.Visible && point.Y >= ClientSize.Height - NavPanelHeight)
                element = MapHitUiElementType.NavigationPanel;
            return new MapHitInfo(() => ItemsAt(point).Select(h => (object)h.item).ToArray(),
                element == MapHitUiElementType.None ? null : new MapUiHitInfo { HitElement = element });
        }

        private static readonly Bitmap MeasureSurface = new Bitmap(1, 1);

        private static Graphics CreateMeasureGraphics() => Graphics.FromImage(MeasureSurface);

        private IEnumerable<(MapItem item, VectorItemsLayer layer)> ItemsAt(Point point)
        {
            foreach (var layer in Layers.OfType<VectorItemsLayer>().Reverse())
            {
                foreach (MapItem item in layer.Items.Reverse())
                {
                    bool hit = false;
                    if (item is MapPath path)
                    {
                        using GraphicsPath shape = ScreenPath(path);
                        if (path.IsClosed)
                            hit = shape.IsVisible(point);
                        else
                            using (var pen = new Pen(Color.Black, 8))
                                hit = shape.IsOutlineVisible(point, pen);
                    }
                    else if (item is MapDot dot && dot.Location != null)
                        hit = Distance(dot.Location, point) <= dot.Size / 2 + 3;
                    else if (item is MapPointer pointer && pointer.Location != null)
                        hit = Distance(pointer.Location, point) <= 8;
                    if (hit)
                        yield return (item, layer);
                }
            }
        }

        private double Distance(CoordPoint location, Point point)
        {
            MapPoint p = CoordPointToScreenPoint(location);
            return Math.Sqrt((p.X - point.X) * (p.X - point.X) + (p.Y - point.Y) * (p.Y - point.Y));
        }

        private GraphicsPath ScreenPath(MapPath path)
        {
            var shape = new GraphicsPath(FillMode.Alternate);
            foreach (var segment in path.Segments.Where(s => s.Points.Count > 1))
            {
                PointF[] points = segment.Points.Select(p => { var s = CoordPointToScreenPoint(p); return new PointF((float)s.X, (float)s.Y); }).ToArray();
                if (path.IsClosed) { shape.StartFigure(); shape.AddPolygon(points); }
                else { shape.StartFigure(); shape.AddLines(points); }
            }
            return shape;
        }

        private static readonly Regex Placeholder = new Regex(@"\{([^{}]*)\}");

        /// <summary>The pattern with each {FIELD} replaced by the item's attribute value.</summary>
        internal static string FillPattern(string pattern, MapItem item) =>
            Placeholder.Replace(pattern ?? "", m => Convert.ToString(item.Attributes[m.Groups[1].Value]?.Value, CultureInfo.CurrentCulture) ?? "");

        /// <summary>
        /// The pointer is only tracked here, for the coordinate readout and the tooltip. Dragging
        /// does not pan the map, as it does in DevExpress.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            mouse = e.Location;
            if (NavigationPanelOptions.Visible && NavigationPanelOptions.ShowCoordinates)
                Invalidate(new Rectangle(0, ClientSize.Height - NavPanelHeight, ClientSize.Width, NavPanelHeight));
            string text = null;
            if (ShowToolTips)
            {
                var hit = ItemsAt(e.Location).FirstOrDefault();
                string pattern = string.IsNullOrEmpty(hit.item?.ToolTipPattern) ? hit.layer?.ToolTipPattern : hit.item.ToolTipPattern;
                // Tags are stripped, so only plain text is shown here. DevExpress renders the HTML
                // formatting tags it supports in tooltip patterns.
                if (!string.IsNullOrEmpty(pattern))
                    text = Regex.Replace(FillPattern(pattern, hit.item), "<[^>]*>", "");
            }
            if (text != toolTipText)
            {
                toolTipText = text;
                if (text == null) toolTip.Hide(this);
                else toolTip.Show(text, this, e.X + 12, e.Y + 12);
            }
        }

        // ------------------------------ painting ------------------------------

        /// <summary>Read once: Mono's Windows Forms has no Control.DeviceDpi, and the panel's height is asked for on every paint and pointer move.</summary>
        private static readonly Lazy<float> ScreenDpi = new Lazy<float>(() =>
        {
            using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
                return screen.DpiX;
        });

        private int NavPanelHeight => NavigationPanelOptions.Visible ? (int)Math.Ceiling(NavigationPanelOptions.Height * ScreenDpi.Value / 96.0) : 0;

        protected override void OnPaint(PaintEventArgs e)
        {
            Render(e.Graphics);
            base.OnPaint(e);
        }

        internal void Render(Graphics g)
        {
            g.Clear(Enabled ? BackColor : ControlPaint.Light(BackColor));
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Layer by layer in order, the tile layers under the item layers.
            foreach (ImageLayer image in Layers.OfType<ImageLayer>().ToList())
                if (image.DataProvider is OpenStreetMapDataProvider provider)
                    DrawTiles(g, provider, zoomLevel, centerPoint, new Rectangle(Point.Empty, ClientSize));
            foreach (VectorItemsLayer vector in Layers.OfType<VectorItemsLayer>().ToList())
                DrawItems(g, vector);
            foreach (var overlay in Overlays)
                DrawOverlay(g, overlay);
            if (MiniMap != null)
                DrawMiniMap(g, MiniMap);
            foreach (var (legend, bounds) in LegendLayout(g))
                DrawLegend(g, legend, bounds);
            if (NavigationPanelOptions.Visible)
                DrawNavigationPanel(g);
        }

        private static void DrawTiles(Graphics g, OpenStreetMapDataProvider provider, double zoom, CoordPoint center, Rectangle area)
        {
            int z = (int)Math.Max(0, Math.Min(19, Math.Round(zoom)));
            double tile = 256 * Math.Pow(2, zoom - z);
            var c = World(center, zoom);
            double left = c.x - area.Width / 2.0, top = c.y - area.Height / 2.0;
            int count = 1 << z;
            using var fill = new SolidBrush(Color.FromArgb(242, 239, 233));
            using var line = new Pen(Color.FromArgb(215, 210, 200));
            for (int ty = Math.Max(0, (int)Math.Floor(top / tile)); ty <= Math.Min(count - 1, (int)Math.Floor((top + area.Height) / tile)); ty++)
                for (int tx = (int)Math.Floor(left / tile); tx <= (int)Math.Floor((left + area.Width) / tile); tx++)
                {
                    provider.RequestTile(z, ((tx % count) + count) % count, ty);
                    var r = new RectangleF((float)(area.X + tx * tile - left), (float)(area.Y + ty * tile - top), (float)tile, (float)tile);
                    g.FillRectangle(fill, r);
                    g.DrawRectangle(line, r.X, r.Y, r.Width, r.Height);
                }
        }

        private void DrawItems(Graphics g, VectorItemsLayer layer)
        {
            IList<MapItem> items = layer.Items;
            Func<MapItem, Color> colors = layer.Colorizer?.Colors(items) ?? (item => Color.Empty);
            using var outline = new Pen(Color.FromArgb(110, 110, 110));
            foreach (MapItem item in items)
            {
                Color color = colors(item);
                if (item is MapPath path)
                {
                    using GraphicsPath shape = ScreenPath(path);
                    if (path.IsClosed)
                        using (var fill = new SolidBrush(color.IsEmpty ? Color.FromArgb(226, 222, 204) : color))
                            g.FillPath(fill, shape);
                    g.DrawPath(outline, shape);
                }
                else if (item is MapDot dot && dot.Location != null)
                {
                    MapPoint p = CoordPointToScreenPoint(dot.Location);
                    var r = new RectangleF((float)(p.X - dot.Size / 2), (float)(p.Y - dot.Size / 2), (float)dot.Size, (float)dot.Size);
                    using (var fill = new SolidBrush(Color.FromArgb(200, color.IsEmpty ? Color.FromArgb(241, 193, 73) : color)))
                        g.FillEllipse(fill, r);
                    g.DrawEllipse(outline, r);
                }
                else if (item is MapPointer pointer && pointer.Location != null)
                {
                    MapPoint p = CoordPointToScreenPoint(pointer.Location);
                    g.FillEllipse(Brushes.Red, (float)p.X - 6, (float)p.Y - 6, 12, 12);
                    g.DrawEllipse(Pens.DarkRed, (float)p.X - 6, (float)p.Y - 6, 12, 12);
                }
            }
            // VisibilityMode.Auto shows no titles here, the same as Hidden. In DevExpress, Auto
            // shows a shape's title when the shape is large enough for it.
            if (layer.ShapeTitlesVisibility != VisibilityMode.Visible || string.IsNullOrEmpty(layer.ShapeTitlesPattern))
                return;
            using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            foreach (MapShape shape in items.OfType<MapShape>())
            {
                MapPoint p = CoordPointToScreenPoint(shape.GetCenter());
                g.DrawString(FillPattern(layer.ShapeTitlesPattern, shape), Font, Brushes.Black, (float)p.X, (float)p.Y, format);
            }
        }

        private static Rectangle Align(Rectangle area, Size size, ContentAlignment alignment)
        {
            int x = alignment switch
            {
                ContentAlignment.TopLeft or ContentAlignment.MiddleLeft or ContentAlignment.BottomLeft => area.Left,
                ContentAlignment.TopCenter or ContentAlignment.MiddleCenter or ContentAlignment.BottomCenter => area.Left + (area.Width - size.Width) / 2,
                _ => area.Right - size.Width
            };
            int y = alignment switch
            {
                ContentAlignment.TopLeft or ContentAlignment.TopCenter or ContentAlignment.TopRight => area.Top,
                ContentAlignment.MiddleLeft or ContentAlignment.MiddleCenter or ContentAlignment.MiddleRight => area.Top + (area.Height - size.Height) / 2,
                _ => area.Bottom - size.Height
            };
            return new Rectangle(new Point(x, y), size);
        }

        /// <summary>The client area above the navigation panel, less the margin.</summary>
        private Rectangle FreeArea(Padding margin) =>
            Rectangle.FromLTRB(margin.Left, margin.Top, ClientSize.Width - margin.Right, ClientSize.Height - NavPanelHeight - margin.Bottom);

        private void DrawOverlay(Graphics g, MapOverlay overlay)
        {
            var sizes = overlay.Items.Select(i => Size.Ceiling(g.MeasureString(i.Text, i.TextStyle.Font)) + i.Padding.Size).ToList();
            if (sizes.Count == 0)
                return;
            Rectangle box = Align(FreeArea(overlay.Margin), new Size(sizes.Max(s => s.Width), sizes.Sum(s => s.Height)), overlay.Alignment);
            using (var fill = new SolidBrush(Color.FromArgb(200, Color.White)))
                g.FillRectangle(fill, box);
            int y = box.Top;
            for (int i = 0; i < sizes.Count; i++)
            {
                MapOverlayTextItem item = overlay.Items[i];
                using (var brush = new SolidBrush(item.TextStyle.TextColor))
                    g.DrawString(item.Text, item.TextStyle.Font, brush, box.Left + item.Padding.Left, y + item.Padding.Top);
                y += sizes[i].Height;
            }
        }

        private void DrawMiniMap(Graphics g, MiniMap miniMap)
        {
            var alignment = miniMap.Alignment switch
            {
                MiniMapAlignment.TopLeft => ContentAlignment.TopLeft,
                MiniMapAlignment.BottomLeft => ContentAlignment.BottomLeft,
                MiniMapAlignment.BottomRight => ContentAlignment.BottomRight,
                _ => ContentAlignment.TopRight
            };
            Rectangle box = Align(FreeArea(new Padding(10)), miniMap.Size, alignment);
            double zoom = Math.Max(0, zoomLevel + ((miniMap.Behavior as DynamicMiniMapBehavior)?.ZoomOffset ?? 0));
            var state = g.Save();
            g.SetClip(box);
            g.FillRectangle(Brushes.White, box);
            foreach (var layer in miniMap.Layers.OfType<MiniMapImageTilesLayer>())
                if (layer.DataProvider is OpenStreetMapDataProvider provider)
                    DrawTiles(g, provider, zoom, centerPoint, box);
            // The main map's view, as a frame in the mini map.
            double ratio = Math.Pow(2, zoom - zoomLevel);
            var view = new RectangleF((float)(box.X + box.Width / 2.0 - ClientSize.Width * ratio / 2), (float)(box.Y + box.Height / 2.0 - ClientSize.Height * ratio / 2),
                (float)(ClientSize.Width * ratio), (float)(ClientSize.Height * ratio));
            g.DrawRectangle(Pens.OrangeRed, view.X, view.Y, view.Width, view.Height);
            g.Restore(state);
            g.DrawRectangle(Pens.Gray, box);
        }

        // ------------------------------ legends ------------------------------

        private const int RowHeight = 18, LegendPadding = 6;

        /// <summary>A colour swatch, or a circle as wide as its size.</summary>
        private static int MarkerWidth((Color color, int size, string text) row) => row.color.IsEmpty ? Math.Max(14, row.size) : 14;

        private static Size RowSize(Graphics g, (Color color, int size, string text) row, Font font)
        {
            int marker = MarkerWidth(row);
            Size text = Size.Ceiling(g.MeasureString(row.text, font));
            return new Size(marker + 6 + text.Width, Math.Max(RowHeight, marker + 4));
        }

        /// <summary>Where each visible legend is drawn: the same layout for painting and for hit tests.</summary>
        private List<(MapLegendBase legend, Rectangle bounds)> LegendLayout(Graphics g)
        {
            var layout = new List<(MapLegendBase, Rectangle)>();
            using var bold = new Font(Font, FontStyle.Bold);
            foreach (MapLegendBase legend in Legends)
            {
                if (legend.Visibility == VisibilityMode.Hidden)
                    continue;
                var rows = legend.Rows().Select(r => RowSize(g, r, Font)).ToList();
                var lines = new List<Size> { Size.Ceiling(g.MeasureString(legend.Header, bold)) };
                if (!string.IsNullOrEmpty(legend.Description))
                    lines.Add(Size.Ceiling(g.MeasureString(legend.Description, Font)));
                lines.AddRange(rows);
                var size = new Size(lines.Max(l => l.Width) + 2 * LegendPadding, lines.Sum(l => l.Height) + 2 * LegendPadding);
                var alignment = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), legend.Alignment.ToString());
                layout.Add((legend, Align(FreeArea(new Padding(10)), size, alignment)));
            }
            return layout;
        }

        private void DrawLegend(Graphics g, MapLegendBase legend, Rectangle bounds)
        {
            using var bold = new Font(Font, FontStyle.Bold);
            g.FillRectangle(Brushes.White, bounds);
            g.DrawRectangle(Pens.Gray, bounds);
            int x = bounds.Left + LegendPadding, y = bounds.Top + LegendPadding;
            g.DrawString(legend.Header, bold, Brushes.Black, x, y);
            y += Size.Ceiling(g.MeasureString(legend.Header, bold)).Height;
            if (!string.IsNullOrEmpty(legend.Description))
            {
                g.DrawString(legend.Description, Font, Brushes.DimGray, x, y);
                y += Size.Ceiling(g.MeasureString(legend.Description, Font)).Height;
            }
            foreach (var row in legend.Rows())
            {
                Size size = RowSize(g, row, Font);
                int marker = MarkerWidth(row);
                if (row.color.IsEmpty)
                {
                    g.FillEllipse(Brushes.Goldenrod, x + (marker - row.size) / 2f, y + (size.Height - row.size) / 2f, row.size, row.size);
                    g.DrawEllipse(Pens.DimGray, x + (marker - row.size) / 2f, y + (size.Height - row.size) / 2f, row.size, row.size);
                }
                else
                    using (var fill = new SolidBrush(row.color))
                        g.FillRectangle(fill, x, y + (size.Height - 14) / 2, 14, 14);
                g.DrawString(row.text, Font, Brushes.Black, x + marker + 6, y + (size.Height - Font.Height) / 2);
                y += size.Height;
            }
        }

        // ------------------------------ navigation panel ------------------------------

        private void DrawNavigationPanel(Graphics g)
        {
            int height = NavPanelHeight;
            var panel = new Rectangle(0, ClientSize.Height - height, ClientSize.Width, height);
            using (var fill = new SolidBrush(Color.FromArgb(190, 40, 40, 40)))
                g.FillRectangle(fill, panel);
            int x = 10, middle = panel.Top + height / 2;
            NavigationPanelOptions options = NavigationPanelOptions;
            // The arrows and the zoom trackbar are only drawn, and the panel takes no clicks here.
            // In DevExpress the arrows scroll the map and the trackbar changes the zoom.
            if (options.ShowScrollButtons)
            {
                var c = new Point(x + 20, middle);
                foreach (var (dx, dy) in new[] { (0, -1), (0, 1), (-1, 0), (1, 0) })
                {
                    var tip = new Point(c.X + dx * 16, c.Y + dy * 16);
                    var baseCentre = new Point(c.X + dx * 8, c.Y + dy * 8);
                    g.FillPolygon(Brushes.White, new[] { tip, new Point(baseCentre.X + dy * 6, baseCentre.Y + dx * 6), new Point(baseCentre.X - dy * 6, baseCentre.Y - dx * 6) });
                }
                x += 50;
            }
            if (options.ShowZoomTrackbar)
            {
                g.DrawLine(Pens.White, x, middle, x + 120, middle);
                float knob = (float)(x + 120 * (zoomLevel - MinZoomLevel) / Math.Max(1e-9, MaxZoomLevel - MinZoomLevel));
                g.FillRectangle(Brushes.White, knob - 3, middle - 8, 6, 16);
                x += 135;
            }
            double latitude = centerPoint.GetY();
            double kmPerPixel = 40075.016686 * Math.Cos(latitude * Math.PI / 180) / WorldSize(zoomLevel);
            if (options.ShowKilometersScale)
                x = DrawScale(g, x, middle - 10, kmPerPixel, "km");
            if (options.ShowMilesScale)
                x = DrawScale(g, x, middle + 8, kmPerPixel / 1.609344, "mi");
            if (options.ShowCoordinates)
            {
                CoordPoint at = ClientRectangle.Contains(mouse) ? ScreenPointToCoordPoint(new MapPoint(mouse.X, mouse.Y)) : centerPoint;
                string text = string.Format(CultureInfo.CurrentCulture, "{0:0.0000}°  {1:0.0000}°", at.GetY(), at.GetX());
                SizeF size = g.MeasureString(text, Font);
                g.DrawString(text, Font, Brushes.White, panel.Right - size.Width - 10, middle - size.Height / 2);
            }
        }

        private int DrawScale(Graphics g, int x, int y, double unitsPerPixel, string unit)
        {
            double target = unitsPerPixel * 100;
            double power = Math.Pow(10, Math.Floor(Math.Log10(target)));
            double value = new[] { 1, 2, 5, 10 }.Select(f => f * power).Last(v => v <= target);
            int width = (int)Math.Round(value / unitsPerPixel);
            g.DrawLine(Pens.White, x, y + 6, x + width, y + 6);
            g.DrawLine(Pens.White, x, y, x, y + 6);
            g.DrawLine(Pens.White, x + width, y, x + width, y + 6);
            g.DrawString(value.ToString("0.###", CultureInfo.CurrentCulture) + " " + unit, Font, Brushes.White, x + width + 4, y - 3);
            return Math.Max(x + 170, x + width + 60);
        }
    }
}
