// Stand-in for DevExpress's map colorizers: graded colours per value range, one palette colour
// per distinct key, and a list of colours given in turn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace DevExpress.XtraMap
{
    public enum PredefinedColorSchema { None, Palette, Gradient }

    public abstract class MapColorizer
    {
        /// <summary>The fills of the items of a layer, worked out once for all of them; Color.Empty for none.</summary>
        internal abstract Func<MapItem, Color> Colors(IList<MapItem> items);
        internal virtual IEnumerable<(Color color, string text)> LegendRows(IList<MapItem> items, string format) => Enumerable.Empty<(Color, string)>();

        internal static readonly Color[] Palette =
        {
            Color.FromArgb(91, 155, 213), Color.FromArgb(237, 125, 49), Color.FromArgb(165, 165, 165), Color.FromArgb(255, 192, 0),
            Color.FromArgb(68, 114, 196), Color.FromArgb(112, 173, 71), Color.FromArgb(158, 72, 14), Color.FromArgb(99, 99, 99),
            Color.FromArgb(153, 115, 0), Color.FromArgb(38, 68, 120), Color.FromArgb(67, 104, 43), Color.FromArgb(204, 102, 153)
        };
    }

    public class ShapeAttributeValueProvider
    {
        public string AttributeName { get; set; }
    }

    public class AttributeItemKeyProvider
    {
        public string AttributeName { get; set; }
    }

    public class DoubleCollection : List<double>
    {
    }

    public class ChoroplethColorizer : MapColorizer
    {
        public ShapeAttributeValueProvider ValueProvider { get; set; }
        public PredefinedColorSchema PredefinedColorSchema { get; set; }
        public DoubleCollection RangeStops { get; } = new DoubleCollection();

        private double? Value(MapItem item)
        {
            object value = item.Attributes[ValueProvider?.AttributeName ?? ""]?.Value;
            try { return value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            catch (FormatException) { return null; }
        }

        /// <summary>The given stops, or five equal ranges over the values when fewer than two are given.</summary>
        private List<double> Stops(IList<MapItem> items)
        {
            if (RangeStops.Count > 1)
                return RangeStops.OrderBy(s => s).ToList();
            var values = items.Select(Value).Where(v => v.HasValue).Select(v => v.Value).ToList();
            if (values.Count == 0)
                return new List<double>();
            double min = values.Min(), max = values.Max();
            if (max <= min) max = min + 1;
            return Enumerable.Range(0, 6).Select(i => min + (max - min) * i / 5).ToList();
        }

        private static Color Grade(int index, int count)
        {
            double t = count <= 1 ? 0 : (double)index / (count - 1);
            Color from = Color.FromArgb(255, 237, 160), to = Color.FromArgb(189, 0, 38);
            return Color.FromArgb((int)(from.R + (to.R - from.R) * t), (int)(from.G + (to.G - from.G) * t), (int)(from.B + (to.B - from.B) * t));
        }

        internal override Func<MapItem, Color> Colors(IList<MapItem> items)
        {
            var stops = Stops(items);
            return item =>
            {
                double? value = Value(item);
                if (!value.HasValue || stops.Count < 2)
                    return Color.Empty;
                for (int i = 0; i < stops.Count - 1; i++)
                    if (value >= stops[i] && (value < stops[i + 1] || (i == stops.Count - 2 && value == stops[i + 1])))
                        return Grade(i, stops.Count - 1);
                return Color.Empty;
            };
        }

        internal override IEnumerable<(Color, string)> LegendRows(IList<MapItem> items, string format)
        {
            var stops = Stops(items);
            for (int i = 0; i < stops.Count - 1; i++)
                yield return (Grade(i, stops.Count - 1), stops[i].ToString(format, CultureInfo.CurrentCulture) + " - " + stops[i + 1].ToString(format, CultureInfo.CurrentCulture));
        }
    }

    public class KeyColorColorizer : MapColorizer
    {
        public AttributeItemKeyProvider ItemKeyProvider { get; set; }
        public PredefinedColorSchema PredefinedColorSchema { get; set; }

        private string Key(MapItem item) => Convert.ToString(item.Attributes[ItemKeyProvider?.AttributeName ?? ""]?.Value, CultureInfo.InvariantCulture);

        /// <summary>The distinct keys in the order they first appear.</summary>
        private List<string> Keys(IList<MapItem> items) => items.Select(Key).Where(k => !string.IsNullOrEmpty(k)).Distinct().ToList();

        internal override Func<MapItem, Color> Colors(IList<MapItem> items)
        {
            List<string> keys = Keys(items);
            return item =>
            {
                int index = keys.IndexOf(Key(item));
                return index < 0 ? Color.Empty : Palette[index % Palette.Length];
            };
        }

        internal override IEnumerable<(Color, string)> LegendRows(IList<MapItem> items, string format) =>
            Keys(items).Select((k, i) => (Palette[i % Palette.Length], k));
    }

    public class ColorizerColorItem
    {
        public Color Color { get; set; }
        public ColorizerColorItem(Color color) { Color = color; }
    }

    public class GraphColorizer : MapColorizer
    {
        public List<ColorizerColorItem> ColorItems { get; } = new List<ColorizerColorItem>();

        internal override Func<MapItem, Color> Colors(IList<MapItem> items)
        {
            var index = new Dictionary<MapItem, int>();
            for (int i = 0; i < items.Count; i++)
                index[items[i]] = i;
            // Colours cycle through ColorItems by each item's position in the list, regardless of
            // which shapes touch. DevExpress's GraphColorizer instead gives adjacent shapes
            // different colours.
            return item => ColorItems.Count == 0 ? Color.Empty : ColorItems[index.TryGetValue(item, out int i) ? i % ColorItems.Count : 0].Color;
        }
    }

    public class MeasureRules
    {
        public bool ApproximateValues { get; set; }
        public DoubleCollection RangeStops { get; } = new DoubleCollection();
    }
}
