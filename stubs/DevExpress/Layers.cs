// Stand-in for DevExpress's map layers, colorizers, legends, overlays, mini map and the
// OpenStreetMap tile provider. No tile server is reached: a tile layer raises WebRequest for
// each tile's address and draws a plain placeholder tile.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraMap
{
    public enum VisibilityMode { Auto, Visible, Hidden }

    public delegate void DataLoadedEventHandler(object sender, DataLoadedEventArgs e);

    public class DataLoadedEventArgs : EventArgs
    {
    }

    public abstract class LayerBase
    {
        public string Name { get; set; } = "";
        internal MapControl Map { get; private set; }

        internal virtual void Attach(MapControl map) { Map = map; }
        internal void Detach() { Map = null; }
        internal void Invalidate() => Map?.Invalidate();
    }

    public class LayerCollection : RepaintingCollection<LayerBase>
    {
        private readonly MapControl map;
        internal LayerCollection(MapControl map) : base(map) { this.map = map; }

        public LayerBase this[string name] => this.FirstOrDefault(l => l.Name == name);

        protected override void InsertItem(int index, LayerBase item) { item.Attach(map); base.InsertItem(index, item); }
        protected override void RemoveItem(int index) { this[index].Detach(); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var layer in this) layer.Detach(); base.ClearItems(); }
    }

    /// <summary>A layer of items; its Data is loaded once the layer is in a map.</summary>
    public class VectorItemsLayer : LayerBase
    {
        private IMapDataAdapter data;
        private MapColorizer colorizer;
        private string shapeTitlesPattern = "";
        private VisibilityMode shapeTitlesVisibility = VisibilityMode.Auto;

        public event DataLoadedEventHandler DataLoaded;
        public string ShapeTitlesPattern { get => shapeTitlesPattern; set { shapeTitlesPattern = value; Invalidate(); } }
        public VisibilityMode ShapeTitlesVisibility { get => shapeTitlesVisibility; set { shapeTitlesVisibility = value; Invalidate(); } }
        public string ToolTipPattern { get; set; } = "";
        public MapColorizer Colorizer { get => colorizer; set { colorizer = value; Invalidate(); } }

        public IMapDataAdapter Data
        {
            get => data;
            set { data = value; if (Map != null && data != null) Map.RequestLoad(this); }
        }

        internal override void Attach(MapControl map)
        {
            base.Attach(map);
            if (data != null) map.RequestLoad(this);
        }

        /// <summary>Loads the data, as the map's message loop gets to it, as long as the layer is still in that map.</summary>
        internal void LoadData(MapControl map, IMapDataAdapter requested)
        {
            if (Map != map || data != requested)
                return;
            try
            {
                if (data is MapDataAdapterBase adapter)
                    adapter.Load();
            }
            catch (Exception ex)
            {
                // As a data source that can't be read: the layer stays empty.
                System.Diagnostics.Trace.WriteLine("Map layer data not loaded: " + ex.Message);
                return;
            }
            data.Items.Changed -= Invalidate;
            data.Items.Changed += Invalidate;
            Invalidate();
            DataLoaded?.Invoke(this, new DataLoadedEventArgs());
        }

        internal IList<MapItem> Items => data?.Items.ToList() ?? new List<MapItem>();

        /// <summary>
        /// Here the item itself is returned. DevExpress returns the data object the item was built
        /// from, such as the source row of a bubble that a BubbleChartDataAdapter made.
        /// </summary>
        public object GetItemSourceObject(MapItem item) => item;
    }

    public abstract class MapDataProviderBase
    {
    }

    public enum OpenStreetMapKind { Basic }

    public delegate void MapWebRequestEventHandler(object sender, MapWebRequestEventArgs e);

    public class MapWebRequestEventArgs : EventArgs
    {
        public Uri Uri { get; }
        public string UserAgent { get; set; }
        public string Referer { get; set; }
        public MapWebRequestEventArgs(Uri uri) { Uri = uri; }
    }

    public class OpenStreetMapDataProvider : MapDataProviderBase
    {
        private readonly HashSet<string> requested = new HashSet<string>();

        public OpenStreetMapKind Kind { get; set; }
        /// <summary>{1} is the zoom level, {2} and {3} the tile's column and row.</summary>
        public string TileUriTemplate { get; set; } = "";
        public event MapWebRequestEventHandler WebRequest;

        /// <summary>Requests each tile once; with no server here, nothing comes back.</summary>
        internal void RequestTile(int zoom, int x, int y)
        {
            // Placeholder {0} is filled with an empty string here. DevExpress fills it with a tile
            // server subdomain.
            string address = string.Format(CultureInfo.InvariantCulture, TileUriTemplate, "", zoom, x, y);
            if (requested.Add(address))
                WebRequest?.Invoke(this, new MapWebRequestEventArgs(new Uri(address)));
        }
    }

    public class ImageLayer : LayerBase
    {
        public MapDataProviderBase DataProvider { get; set; }
    }

    public abstract class MiniMapLayerBase
    {
    }

    public class MiniMapImageTilesLayer : MiniMapLayerBase
    {
        public MapDataProviderBase DataProvider { get; set; }
    }

    public enum MiniMapAlignment { TopLeft, TopRight, BottomLeft, BottomRight }

    public abstract class MiniMapBehaviorBase
    {
    }

    public class DynamicMiniMapBehavior : MiniMapBehaviorBase
    {
        public double ZoomOffset { get; set; } = -3;
    }

    public class MiniMap
    {
        public MiniMapBehaviorBase Behavior { get; set; } = new DynamicMiniMapBehavior();
        public List<MiniMapLayerBase> Layers { get; } = new List<MiniMapLayerBase>();
        public MiniMapAlignment Alignment { get; set; } = MiniMapAlignment.TopRight;
        public Size Size { get; set; } = new Size(160, 120);
    }

    public class MapOverlayTextItem
    {
        public Padding Padding { get; set; }
        public string Text { get; set; } = "";
        public TextElementStyle TextStyle { get; } = new TextElementStyle();
    }

    public class TextElementStyle
    {
        public Font Font { get; set; } = AppearanceObject.DefaultFont;
        public Color TextColor { get; set; } = Color.Black;
    }

    public class MapOverlay
    {
        public ContentAlignment Alignment { get; set; } = ContentAlignment.TopLeft;
        public Padding Margin { get; set; }
        public List<MapOverlayTextItem> Items { get; } = new List<MapOverlayTextItem>();
    }

    public enum LegendAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    public abstract class MapLegendBase
    {
        public LegendAlignment Alignment { get; set; } = LegendAlignment.TopRight;
        public VisibilityMode Visibility { get; set; } = VisibilityMode.Auto;
        public string Header { get; set; } = "";
        public string Description { get; set; } = "";

        /// <summary>The rows of the legend: a marker (colour, or diameter for a size) and a text.</summary>
        internal abstract IEnumerable<(Color color, int size, string text)> Rows();
    }

    public class ColorListLegend : MapLegendBase
    {
        public VectorItemsLayer Layer { get; set; }
        public string RangeStopsFormat { get; set; } = "";

        internal override IEnumerable<(Color, int, string)> Rows() =>
            Layer?.Colorizer?.LegendRows(Layer.Items, RangeStopsFormat).Select(r => (r.color, 0, r.text)) ?? Enumerable.Empty<(Color, int, string)>();
    }

    public class SizeLegendItem
    {
        public int MarkerSize { get; set; }
        public string Text { get; set; } = "";
        public double Value { get; set; }
    }

    public class SizeLegend : MapLegendBase
    {
        public List<SizeLegendItem> CustomItems { get; } = new List<SizeLegendItem>();

        /// <summary>
        /// Only CustomItems give rows here, so with none the legend shows no rows. DevExpress
        /// builds size rows from the bubble layer when no custom items are given.
        /// </summary>
        internal override IEnumerable<(Color, int, string)> Rows() => CustomItems.Select(i => (Color.Empty, i.MarkerSize, i.Text));
    }

    /// <summary>A collection whose changes redraw the map that shows it.</summary>
    public abstract class RepaintingCollection<T> : Collection<T>
    {
        private readonly Control map;
        internal RepaintingCollection(Control map) { this.map = map; }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); map.Invalidate(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); map.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); map.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); map.Invalidate(); }
    }

    public class LegendCollection : RepaintingCollection<MapLegendBase>
    {
        internal LegendCollection(Control map) : base(map) { }
    }

    public class OverlayCollection : RepaintingCollection<MapOverlay>
    {
        internal OverlayCollection(Control map) : base(map) { }
    }
}
