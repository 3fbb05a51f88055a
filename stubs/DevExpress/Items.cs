// Stand-in for DevExpress's map items, item storages and data adapters: shape files read through
// NetTopologySuite.IO.Esri.Shapefile, bubbles built from a data source, and a plain item storage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using DevExpress.Map;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;

namespace DevExpress.XtraMap
{
    public class MapItemAttribute
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>The attributes of an item, by index in field order and by name.</summary>
    public class MapItemAttributeCollection : Collection<MapItemAttribute>
    {
        public MapItemAttribute this[string name] => this.FirstOrDefault(a => a.Name == name);
    }

    public interface ISupportCoordPoints
    {
        IList<CoordPoint> Points { get; }
    }

    public abstract class MapItem
    {
        public MapItemAttributeCollection Attributes { get; } = new MapItemAttributeCollection();
        public string ToolTipPattern { get; set; }
    }

    public abstract class MapShape : MapItem
    {
        public abstract CoordPoint GetCenter();
    }

    public class MapPathSegment
    {
        public List<CoordPoint> Points { get; } = new List<CoordPoint>();
    }

    /// <summary>A polygon (one segment per ring) or a polyline (one segment per part).</summary>
    public class MapPath : MapShape, ISupportCoordPoints
    {
        public List<MapPathSegment> Segments { get; } = new List<MapPathSegment>();
        public bool IsClosed { get; set; } = true;

        public IList<CoordPoint> Points => Segments.SelectMany(s => s.Points).ToList();

        /// <summary>The centre of the bounding box of the largest segment.</summary>
        public override CoordPoint GetCenter()
        {
            MapPathSegment largest = Segments.OrderByDescending(s =>
                (s.Points.Max(p => p.GetX()) - s.Points.Min(p => p.GetX())) * (s.Points.Max(p => p.GetY()) - s.Points.Min(p => p.GetY())))
                .First(s => s.Points.Count > 0);
            return new GeoPoint((largest.Points.Max(p => p.GetY()) + largest.Points.Min(p => p.GetY())) / 2,
                (largest.Points.Max(p => p.GetX()) + largest.Points.Min(p => p.GetX())) / 2);
        }
    }

    public class MapDot : MapShape
    {
        public CoordPoint Location { get; set; }
        public double Size { get; set; } = 8;
        public override CoordPoint GetCenter() => Location;
    }

    /// <summary>A dot whose diameter shows its value.</summary>
    public class MapBubble : MapDot
    {
        public double Value { get; set; }
    }

    public abstract class MapPointer : MapItem
    {
        public CoordPoint Location { get; set; }
    }

    public class MapPushpin : MapPointer
    {
    }

    /// <summary>Items whose changes show once no update lock is held.</summary>
    public class MapItemCollection : Collection<MapItem>
    {
        private int updateLocks;
        internal event Action Changed;

        public bool IsUpdateLocked => updateLocks > 0;
        public void BeginUpdate() => updateLocks++;
        public void EndUpdate()
        {
            if (updateLocks > 0 && --updateLocks == 0)
                Changed?.Invoke();
        }

        private void Notify() { if (!IsUpdateLocked) Changed?.Invoke(); }
        protected override void InsertItem(int index, MapItem item) { base.InsertItem(index, item); Notify(); }
        protected override void SetItem(int index, MapItem item) { base.SetItem(index, item); Notify(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Notify(); }
        protected override void ClearItems() { base.ClearItems(); Notify(); }
    }

    public interface IMapDataAdapter
    {
        MapItemCollection Items { get; }
    }

    public abstract class MapDataAdapterBase : IMapDataAdapter
    {
        public MapItemCollection Items { get; protected set; } = new MapItemCollection();

        /// <summary>Builds the items; called by the layer once it is in a map.</summary>
        internal virtual void Load() { }
    }

    public class MapItemStorage : MapDataAdapterBase
    {
    }

    public delegate void ItemsLoadedEventHandler(object sender, ItemsLoadedEventArgs e);

    public class ItemsLoadedEventArgs : EventArgs
    {
        public IEnumerable<MapItem> Items { get; }
        public ItemsLoadedEventArgs(IEnumerable<MapItem> items) { Items = items; }
    }

    public partial class ShapefileDataAdapter : MapDataAdapterBase
    {
        public Uri FileUri { get; set; }
        public Encoding DefaultEncoding { get; set; }
        public SourceCoordinateSystem SourceCoordinateSystem { get; set; } = new GeoSourceCoordinateSystem();
        public event ItemsLoadedEventHandler ItemsLoaded;

        internal override void Load()
        {
            var items = new MapItemCollection();
            var options = new ShapefileReaderOptions { Encoding = DefaultEncoding };
            foreach (var feature in Shapefile.ReadAllFeatures(FileUri.LocalPath, options))
            {
                var attributes = feature.Attributes.GetNames().Select(n => new MapItemAttribute { Name = n, Value = feature.Attributes[n] }).ToList();
                foreach (MapItem item in ToItems(feature.Geometry))
                {
                    foreach (var attribute in attributes)
                        item.Attributes.Add(attribute);
                    items.Add(item);
                }
            }
            Items = items;
            ItemsLoaded?.Invoke(this, new ItemsLoadedEventArgs(items));
        }

        private IEnumerable<MapItem> ToItems(Geometry geometry)
        {
            if (geometry == null || geometry.IsEmpty)
                yield break;
            if (geometry is Point || geometry is MultiPoint)
            {
                foreach (Coordinate c in geometry.Coordinates)
                    yield return new MapDot { Location = SourceCoordinateSystem.ToGeo(c.X, c.Y) };
                yield break;
            }
            var path = new MapPath { IsClosed = geometry is Polygon || geometry is MultiPolygon };
            for (int i = 0; i < geometry.NumGeometries; i++)
            {
                Geometry part = geometry.GetGeometryN(i);
                var rings = part is Polygon polygon
                    ? new[] { polygon.ExteriorRing }.Concat(polygon.InteriorRings)
                    : new[] { (LineString)part };
                foreach (LineString ring in rings)
                {
                    var segment = new MapPathSegment();
                    segment.Points.AddRange(ring.Coordinates.Select(c => (CoordPoint)SourceCoordinateSystem.ToGeo(c.X, c.Y)));
                    path.Segments.Add(segment);
                }
            }
            yield return path;
        }
    }

    public class BubbleChartMappingInfo
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Value { get; set; }
    }

    public class MapItemAttributeMapping
    {
        public string Name { get; set; }
        public string Member { get; set; }
        public MapItemAttributeMapping(string name, string member) { Name = name; Member = member; }
    }

    /// <summary>One bubble per row of DataSource, read through the mappings by member name.</summary>
    public class BubbleChartDataAdapter : MapDataAdapterBase
    {
        public object DataSource { get; set; }
        public int ItemMinSize { get; set; }
        public int ItemMaxSize { get; set; }
        public BubbleChartMappingInfo Mappings { get; } = new BubbleChartMappingInfo();
        public List<MapItemAttributeMapping> AttributeMappings { get; } = new List<MapItemAttributeMapping>();

        internal override void Load()
        {
            var bubbles = new List<MapBubble>();
            // Rows are taken only from a DataSource that implements IEnumerable. A DataTable is an
            // IListSource and not IEnumerable, so it gives no bubbles here, while DevExpress also
            // binds list sources such as a DataTable.
            foreach (object row in (DataSource as IEnumerable) ?? new object[0])
            {
                var bubble = new MapBubble
                {
                    Location = new GeoPoint(Convert.ToDouble(Member(row, Mappings.Latitude)), Convert.ToDouble(Member(row, Mappings.Longitude))),
                    Value = Convert.ToDouble(Member(row, Mappings.Value))
                };
                foreach (var mapping in AttributeMappings)
                    bubble.Attributes.Add(new MapItemAttribute { Name = mapping.Name, Value = Member(row, mapping.Member) });
                bubbles.Add(bubble);
            }
            if (bubbles.Count > 0)
            {
                double min = bubbles.Min(b => b.Value), max = bubbles.Max(b => b.Value);
                foreach (var bubble in bubbles)
                    bubble.Size = max > min ? ItemMinSize + (bubble.Value - min) / (max - min) * (ItemMaxSize - ItemMinSize) : ItemMaxSize;
            }
            var items = new MapItemCollection();
            bubbles.ForEach(items.Add);
            Items = items;
        }

        private static object Member(object row, string name) => row.GetType().GetProperty(name)?.GetValue(row);
    }
}
