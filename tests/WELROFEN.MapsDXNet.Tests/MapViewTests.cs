/*
 * xUnit tests that drive a MapHost and check its map and the DevExpress map control behind it.
 * They cover fitting the loaded country shapes into the client area and placing UTM shapefiles,
 * written on the fly, at their geographic position. They also cover moving and clamping the view,
 * adding and removing push pins, reporting the shape under a click, and the zoom after a resize.
 * Shape coordinates come back with longitude in row 0 and latitude in row 1, so they are swapped
 * before passing to host.At(latitude, longitude) to get control pixels.
 */
using System;
using System.Drawing;
using Point = System.Drawing.Point;
using System.IO;
using System.Linq;
using DevExpress.XtraMap;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Xunit;

namespace WELROFEN.MapsDXNet.Tests
{
    public class MapViewTests
    {
        /// <summary>
        /// Countries the tests expect in the loaded countries shapefile; AllShapesInside checks
        /// each one.
        /// </summary>
        private static readonly string[] Countries = { "France", "Germany", "United Kingdom", "Italy", "Spain", "United States" };

        /// <summary>
        /// True only when every listed country returns at least one point and each point falls
        /// inside the control's client rectangle; a country with no points counts as not inside.
        /// </summary>
        private static bool AllShapesInside(MapHost host) => Countries.All(name =>
        {
            double[,] points = host.Map.GetShapeCoords("NAME", name);
            return points.GetLength(1) > 0 && Enumerable.Range(0, points.GetLength(1))
                .All(i => host.Control.MapsDXControl.ClientRectangle.Contains(host.At(points[1, i], points[0, i])));
        });

        [Fact]
        public void LoadedShapesAreFittedToTheControl()
        {
            using MapHost host = MapHost.Fitted();
            Assert.Equal(new[] { "countries" }, host.Map.AvailableMaps);
            Assert.Equal(new object[] { "countries", true, false }, (object[])host.Map.ShapeFileDef);
            Assert.True(host.Map.ZoomLevel > 2.11);
            Assert.True(AllShapesInside(host));
            // The attribute value is matched regardless of case: "spain" still finds Spain's 13
            // points.
            Assert.Equal(13, host.Map.GetShapeCoords("NAME", "spain").GetLength(1));
            // An unknown value or an unknown attribute name yields an array with no points rather
            // than an exception.
            Assert.Equal(0, host.Map.GetShapeCoords("NAME", "Atlantis").GetLength(1));
            Assert.Equal(0, host.Map.GetShapeCoords("NOSUCH", "Spain").GetLength(1));

            // Centring far away at zoom 6 pushes some countries off screen, so FitWindow has to
            // bring the whole set back.
            host.Map.GoTo(-30, 100, 6);
            Assert.False(AllShapesInside(host));
            host.Control.FitWindow();
            Assert.True(AllShapesInside(host));
        }

        /// <summary>
        /// Writes a polygon shapefile holding one square 10 km across, corners 5000 units either
        /// side of the given easting and northing, with the file name as its NAME attribute; a .prj
        /// naming the projection is written only when prj is not null.
        /// </summary>
        private static void WriteUtmSquare(string folder, string name, double easting, double northing, string prj)
        {
            var factory = new GeometryFactory();
            // The ring closes on its first corner, giving the five points the test later waits
            // for.
            var square = factory.CreatePolygon(new[] { (-5, -5), (-5, 5), (5, 5), (5, -5), (-5, -5) }
                .Select(c => new Coordinate(easting + c.Item1 * 1000, northing + c.Item2 * 1000)).ToArray());
            using (var writer = Shapefile.OpenWrite(Path.Combine(folder, name + ".shp"), new ShapefileWriterOptions(ShapeType.Polygon, new DbfCharacterField("NAME", 10))))
                writer.Write(new Feature(square, new AttributesTable { { "NAME", name } }));
            if (prj != null)
                File.WriteAllText(Path.Combine(folder, name + ".prj"), "PROJCS[\"" + prj + "\",GEOGCS[\"GCS_WGS_1984\"],PROJECTION[\"Transverse_Mercator\"]]");
        }

        [Fact]
        public void CartesianShapesLandAtTheirLatitudeAndLongitude()
        {
            using var host = new MapHost();
            // The files go into the map's own files folder so LoadShapeFile can find them by name;
            // the finally block deletes them again.
            string folder = host.Map.FilesFolder;
            // Paris in UTM zone 31N with no .prj (zone 31N is the default); Munich in zone 32N, named by its .prj.
            WriteUtmSquare(folder, "utmparis", 452380, 5411729, null);
            WriteUtmSquare(folder, "utmmunich", 692095, 5334541, "WGS_1984_UTM_Zone_32N");
            try
            {
                foreach (var (name, latitude, longitude) in new[] { ("utmparis", 48.8567, 2.3508), ("utmmunich", 48.1351, 11.582) })
                {
                    host.Map.LoadShapeFile(name, true, true);
                    Assert.True(host.Map.ShapeFileCartesian);
                    // Messages are pumped until all five ring points of the square are reported.
                    Assert.True(MapHost.PumpUntil(() => host.Map.GetShapeCoords("NAME", name).GetLength(1) == 5));
                    double[,] points = host.Map.GetShapeCoords("NAME", name);
                    // The first four corners average to the square's centre, since the fifth
                    // repeats the first; it must match the city within two decimal places.
                    Assert.Equal(longitude, Enumerable.Range(0, 4).Average(i => points[0, i]), 2);
                    Assert.Equal(latitude, Enumerable.Range(0, 4).Average(i => points[1, i]), 2);
                }
            }
            finally
            {
                // Deleting by the utm prefix removes the .shp, the .prj and every companion file
                // the writer produced.
                foreach (string file in Directory.GetFiles(folder, "utm*"))
                    File.Delete(file);
            }
        }

        [Fact]
        public void TheMapMovesByDegrees()
        {
            using var host = new MapHost();
            host.Map.GoTo(40, 10, 5);
            // Moves are in degrees: from 40,10 east 3 and north 2 gives 42,13; then west 1 and
            // south 4 gives 38,12, with CenterPoint read as latitude then longitude.
            host.Map.GoEast(3);
            host.Map.GoNorth(2);
            Assert.Equal(new[] { 42.0, 13.0 }, host.Map.CenterPoint);
            host.Map.GoWest(1);
            host.Map.GoSouth(4);
            Assert.Equal(new[] { 38.0, 12.0 }, host.Map.CenterPoint);
            Assert.Equal(5, host.Map.ZoomLevel);
            // An out-of-range zoom is clamped to 20 rather than rejected.
            host.Map.ZoomLevel = 99;
            Assert.Equal(20, host.Map.ZoomLevel);
        }

        [Fact]
        public void PushPinsAreAddedAndRemoved()
        {
            using MapHost host = MapHost.Fitted();
            // Gathers push pins from every vector layer, treating a layer without data as empty.
            Func<MapItem[]> pins = () => host.Control.MapsDXControl.Layers.OfType<VectorItemsLayer>()
                .SelectMany(l => l.Data?.Items ?? new MapItemCollection()).OfType<MapPushpin>().ToArray();
            // Column-wise array: row 0 latitudes, row 1 longitudes, row 2 tooltips; both the null
            // tooltip and the blank one given to AddPushPin leave ToolTipPattern null.
            host.Map.AddPushPins(new object[,] { { 48.85, 51.5 }, { 2.35, -0.12 }, { "Paris", null } });
            host.Map.AddPushPin(41.9, 12.5, " ");
            MapHost.Pump(100);
            Assert.Equal(new[] { "Paris", null, null }, pins().Select(p => p.ToolTipPattern));
            host.Map.RemoveAllPushPins();
            Assert.Empty(pins());

            // The pin placed by pixel is expected to land on CenterPoint to six decimal places.
            host.Map.AddPushPinXY(440, 280, "centre");
            MapHost.Pump(100);
            var location = (GeoPoint)((MapPushpin)pins().Single()).Location;
            Assert.Equal(host.Map.CenterPoint[0], location.Latitude, 6);
            Assert.Equal(host.Map.CenterPoint[1], location.Longitude, 6);
        }

        [Fact]
        public void MouseUpTellsTheShapeUnderTheMouse()
        {
            using MapHost host = MapHost.Fitted();
            object[,] attributes = null;
            double[,] points = null;
            // The handler also receives pixel and geographic position; the test keeps only the
            // attributes and points.
            host.Control.MouseUp += (x, y, latitude, longitude, a, p) => { attributes = a; points = p; };

            double[,] france = host.Map.GetShapeCoords("NAME", "France");
            // ClickAt works in screen coordinates, so the control point for 47.5 N 2.5 E, inside
            // France, is converted first.
            Point inside = host.Control.MapsDXControl.PointToScreen(host.At(47.5, 2.5));
            MapHost.ClickAt(inside);
            Assert.True(MapHost.PumpUntil(() => attributes != null));
            // [columns, rows] for APL: attribute name and value; longitude and latitude.
            Assert.Equal(new object[] { "NAME", "France" }, new[] { attributes[0, 0], attributes[1, 0] });
            Assert.Equal(france.GetLength(1), points.GetLength(1));
            Assert.Equal(france[0, 3], points[0, 3]);

            // Over a push pin: the shape under it.
            attributes = null;
            host.Map.AddPushPin(47.5, 2.5, "pin");
            MapHost.Pump(100);
            MapHost.ClickAt(inside);
            Assert.True(MapHost.PumpUntil(() => attributes != null));
            Assert.Equal("France", attributes[1, 0]);

            attributes = null;
            // A point in the Atlantic hits no shape; the event still fires, with empty attributes
            // and points.
            Point sea = host.Control.MapsDXControl.PointToScreen(host.At(35, -40));
            MapHost.ClickAt(sea);
            Assert.True(MapHost.PumpUntil(() => attributes != null));
            Assert.Equal(0, attributes.GetLength(1));
            Assert.Equal(0, points.GetLength(1));
        }

        [Fact]
        public void ZoomToFitRefitsAfterMoveAndOtherwiseTheZoomFollowsTheSize()
        {
            using (MapHost host = MapHost.Fitted())
            {
                // With ZoomToFit on, shrinking the control must lower the zoom by over half a
                // level and still show every country.
                host.Map.ZoomToFit = true;
                double zoom = host.Map.ZoomLevel;
                host.Map.Move(0, 0, 280, 440);
                Assert.True(MapHost.PumpUntil(() => host.Map.ZoomLevel < zoom - 0.5));
                MapHost.Pump(300);
                Assert.True(AllShapesInside(host));
            }
            using (MapHost host = MapHost.Fitted())
            {
                host.Map.GoEast(1);
                double zoom = host.Map.ZoomLevel;
                host.Map.Move(0, 0, 280, 440);
                MapHost.Pump(300);
                // The free area above the navigation panel goes from 880x490 to 440x210.
                Assert.Equal(zoom + Math.Log(Math.Min(440.0 / 880, 210.0 / 490), 2), host.Map.ZoomLevel, 3);
            }
        }
    }
}
