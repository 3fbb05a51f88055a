// Stand-in for DevExpress's map coordinate types: geographic points, screen points and the
// source coordinate systems of shape files, with a real UTM-to-geographic conversion.
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace DevExpress.Map
{
    public abstract class CoordPoint
    {
        public abstract double GetX();
        public abstract double GetY();
    }
}

namespace DevExpress.XtraMap
{
    using DevExpress.Map;

    public class GeoPoint : CoordPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public GeoPoint(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public override double GetX() => Longitude;
        public override double GetY() => Latitude;
    }

    /// <summary>A point on the screen, in pixels of the map control's client area.</summary>
    public class MapPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public MapPoint(double x, double y) { X = x; Y = y; }
    }

    public enum Hemisphere { North, South }

    public abstract class SourceCoordinateSystem
    {
        internal abstract GeoPoint ToGeo(double x, double y);
    }

    public class GeoSourceCoordinateSystem : SourceCoordinateSystem
    {
        internal override GeoPoint ToGeo(double x, double y) => new GeoPoint(y, x);
    }

    public class CartesianSourceCoordinateSystem : SourceCoordinateSystem
    {
        public UTMCartesianToGeoConverter CoordinateConverter { get; set; }
        internal override GeoPoint ToGeo(double x, double y) => CoordinateConverter.Convert(x, y);
    }

    /// <summary>Converts UTM easting and northing (metres, WGS 84) of one zone to latitude and longitude.</summary>
    public class UTMCartesianToGeoConverter
    {
        public int UtmZone { get; }
        public Hemisphere Hemisphere { get; }

        public UTMCartesianToGeoConverter(int utmZone, Hemisphere hemisphere) { UtmZone = utmZone; Hemisphere = hemisphere; }

        internal GeoPoint Convert(double easting, double northing)
        {
            const double a = 6378137.0, f = 1 / 298.257223563, k0 = 0.9996;
            double e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double x = easting - 500000.0;
            double y = Hemisphere == Hemisphere.South ? northing - 10000000.0 : northing;
            double m = y / k0;
            double mu = m / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double phi1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu)
                + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);
            double sin = Math.Sin(phi1), cos = Math.Cos(phi1), tan = Math.Tan(phi1);
            double n1 = a / Math.Sqrt(1 - e2 * sin * sin);
            double t1 = tan * tan, c1 = ep2 * cos * cos;
            double r1 = a * (1 - e2) / Math.Pow(1 - e2 * sin * sin, 1.5);
            double d = x / (n1 * k0);
            double lat = phi1 - (n1 * tan / r1) * (d * d / 2
                - (5 + 3 * t1 + 10 * c1 - 4 * c1 * c1 - 9 * ep2) * Math.Pow(d, 4) / 24
                + (61 + 90 * t1 + 298 * c1 + 45 * t1 * t1 - 252 * ep2 - 3 * c1 * c1) * Math.Pow(d, 6) / 720);
            double lon = (d - (1 + 2 * t1 + c1) * Math.Pow(d, 3) / 6
                + (5 - 2 * c1 + 28 * t1 - 3 * c1 * c1 + 8 * ep2 + 24 * t1 * t1) * Math.Pow(d, 5) / 120) / cos;
            double centralMeridian = (UtmZone - 1) * 6 - 180 + 3;
            return new GeoPoint(lat * 180 / Math.PI, centralMeridian + lon * 180 / Math.PI);
        }
    }

    public partial class ShapefileDataAdapter
    {
        /// <summary>The UTM coordinate system that a .prj file names, or null when it names none.</summary>
        public static SourceCoordinateSystem LoadPrjFile(Uri prjUri)
        {
            string wkt = File.ReadAllText(prjUri.LocalPath);
            Match zone = Regex.Match(wkt, @"UTM[_ ]zone[_ ](\d{1,2})\s*([NS])?", RegexOptions.IgnoreCase);
            if (!zone.Success)
                return null;
            bool south = zone.Groups[2].Value.Equals("S", StringComparison.OrdinalIgnoreCase)
                || Regex.IsMatch(wkt, @"""false_northing""\s*,\s*10000000", RegexOptions.IgnoreCase);
            return new CartesianSourceCoordinateSystem
            {
                CoordinateConverter = new UTMCartesianToGeoConverter(int.Parse(zone.Groups[1].Value, CultureInfo.InvariantCulture),
                    south ? Hemisphere.South : Hemisphere.North)
            };
        }
    }
}
