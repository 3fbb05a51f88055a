/*
 * Fits a map view to the loaded shapes, moves and zooms the map, and passes map data out to
 * callers through public methods. Loading a shapefile marks its layer as the fit layer. When its
 * data arrives, a 100 ms timer fit is queued, which retries until the control is visible and the
 * layer has items. FitMap then sets zoom and centre over up to three passes and steers the extent
 * around any legends. Afterwards resizes either refit the map or scale its zoom with the free
 * area. The fit and scale fields are shared by all of these steps. Many public methods first call
 * LicenseGuard.Ensure and flush the pushpin buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Map;
using DevExpress.XtraMap;
using WELROFEN.Licensing;


namespace WELROFEN.MapsDXNet
{
	/// <summary>
	/// Represents the map control
	/// </summary>
	public partial class MapsDXNet : EmbeddableUserControl, IMapsDXNet, IProvideClassInfo
	{
		#region MapsDX extensions
		// restores the data file from its copy "<name> (1).dbf" in the same folder
		public void RestoreDataFile()
		{
			LicenseGuard.Ensure();

			// The backup name is built from the file name without extension, so "roads.dbf" pairs
			// with "roads (1).dbf" in the same folder; if either file is missing the method
			// returns without a message.
			var currentDataFile = DataFileName;

			if (System.IO.File.Exists(currentDataFile) == false)
				return;

			var backupFile = System.IO.Path.GetFileNameWithoutExtension(currentDataFile) + " (1).dbf";
			backupFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(currentDataFile), backupFile);
			if (System.IO.File.Exists(backupFile) == false)
				return;

			System.IO.File.Copy(backupFile, currentDataFile, true);
			MessageBox.Show("File:\n\n" + backupFile + "\n\nrestored to:\n\n" + currentDataFile, messageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowAttribute(string attribute, bool show)
		{
			LicenseGuard.Ensure();
			// Titles on the layer at index 0 use the pattern "{attribute}"; hiding keeps the
			// pattern but sets visibility to Hidden.
			MapLayer.ShapeTitlesVisibility = show ? VisibilityMode.Visible : VisibilityMode.Hidden;
			MapLayer.ShapeTitlesPattern = "{" + attribute + "}";
		}


		private void MapsDX_Click(int X, int Y, double latitude, double longitude)
		{
		}

		private void MapsDX_MouseUp(int X, int Y, double latitude, double longitude, object[,] attributes, double[,] points)
		{
		}

		#endregion // MapsDX extensions
		private void MapsDX_Resize(object sender, EventArgs e)
		{
			// Exceptions thrown during a resize are swallowed, so a failing fit or scale never
			// reaches the caller.
			try
			{
				// With ZoomToFit off, the zoom follows the control's size instead of being
				// refitted.
				if (ZoomToFit == false)
				{
					ScaleWithControl();
					return;
				}

				// early phase: nothing loaded yet
				if (ShapeFileName == null || ShapeFileName.Trim() == "")
					return;

				if (fitPending || fitItems == null)
					return;   // fit already pending or not yet done

				RequestFit();
			}
			catch { }
		}

		private void MapControl1_Click(object sender, EventArgs e)
		{
			// The event args are cast to MouseEventArgs for X and Y, while the geographic point
			// comes from the current cursor position.
			int X = ((MouseEventArgs)e).X;
			int Y = ((MouseEventArgs)e).Y;

			var p = (GeoPoint)mapControl1.ScreenPointToCoordPoint(mapControl1.PointToClient(Control.MousePosition));
			Click(X, Y, p.Latitude, p.Longitude);
		}

		private void MapControl1_MouseUp(object sender, MouseEventArgs e)
		{
			// The geographic point is taken from the cursor position at the time of the handler,
			// converted to client coordinates.
			var p = (GeoPoint)mapControl1.ScreenPointToCoordPoint(mapControl1.PointToClient(Control.MousePosition));
			// Only the shapes count: a push pin or any other item over them is passed by.
			var mapItems = mapControl1.CalcHitInfo(e.Location).HitObjects.OfType<MapItem>().Where(i => MapLayer.GetItemSourceObject(i) is MapPath);
			// With no shape hit, both arrays stay empty, at zero rows by two columns, so callers
			// always receive arrays.
			var geopoints = new double[0, 2];
			object[,] attributes = new object[0, 2];  // Name, Value
			if (mapItems.Any())
			{
				// Only the first hit shape is reported when several overlap.
				var mapItem = mapItems.First();
				// path
				var item = (MapPath)MapLayer.GetItemSourceObject(mapItem);
				// get all points of the item
				var points = ((ISupportCoordPoints)item).Points;
				var pointElements = new List<double[]>();
				foreach (var point in points)
				{
					pointElements.Add(new double[2] {
					point.GetX(), point.GetY()
				});
				}
				// store in two dim array
				geopoints = new double[pointElements.Count, 2];
				for (int i = 0; i < pointElements.Count; i++)
				{
					geopoints[i, 0] = pointElements[i][0];
					geopoints[i, 1] = pointElements[i][1];
				}

				// attributes of the mapitem
				var attrCol = item.Attributes;
				attributes = new object[attrCol.Count, 2];
				for (int i = 0; i < attrCol.Count; i++)
				{
					attributes[i, 0] = attrCol[i].Name;
					attributes[i, 1] = attrCol[i].Value;
				}
			}
			// Both arrays pass through Transpose with CalledFromAPL before they reach the MouseUp
			// call.
			MouseUp(e.X, e.Y, p.Latitude, p.Longitude, attributes.Transpose(CalledFromAPL), geopoints.Transpose(CalledFromAPL));
		}
		#region MapControl methods
		public void ExportToXLS()
		{
			LicenseGuard.Ensure();

			string filename = PromptForFileName("xls");
			pinLock.Flush();
			// An empty file name, as from a cancelled prompt, skips the export.
			if (mapControl1 != null && filename != "")
				mapControl1.ExportToXls(filename);
		}

		public void ExportToXLSX()
		{
			LicenseGuard.Ensure();

			string filename = PromptForFileName("xlsx");
			pinLock.Flush();
			if (mapControl1 != null && filename != "")
				mapControl1.ExportToXlsx(filename);
		}

		public void FitWindow()
		{
			// Fits all layers at once through the map control, without the legend and
			// navigation-panel handling in FitMap.
			mapControl1.ZoomToFitLayerItems(mapControl1.Layers);
		}

		public void GoEast(double degrees)
		{
			LicenseGuard.Ensure();
			// CenterPoint is read as latitude at index 0 and longitude at index 1, so east adds to
			// index 1; no wrapping at 180 degrees is done here.
			CenterPoint = new double[] {
			CenterPoint[0],
			CenterPoint[1] + degrees
		};
		}

		public void GoNorth(double degrees)
		{
			LicenseGuard.Ensure();
			CenterPoint = new double[] {
			CenterPoint[0] + degrees,
			CenterPoint[1]
		};
		}

		public void GoSouth(double degrees)
		{
			LicenseGuard.Ensure();
			CenterPoint = new double[] {
			CenterPoint[0] - degrees,
			CenterPoint[1]
		};
		}

		public void GoTo(double latitude, double longitude, double zoomLevel)
		{
			LicenseGuard.Ensure();
			CenterPoint = new double[] {
			latitude,
			longitude
		};
			// The centre is set before the zoom level.
			ZoomLevel = zoomLevel;
		}

		public void GoWest(double degrees)
		{
			LicenseGuard.Ensure();
			CenterPoint = new double[] {
			CenterPoint[0],
			CenterPoint[1] - degrees
		};
		}

		public void LoadShapeFile(string shapeFileName, bool clear, bool cartesian)
		{
			LicenseGuard.Ensure();
			// buffered pushpins/titles are written first
			pinLock.Flush();
			// The stored name is trimmed and lowercased; ShapeFileDef keeps that name with the two
			// flags.
			shpFileName = shapeFileName.Trim().ToLower();
			// shapefile definition
			ShapeFileDef = new object[] { shpFileName, clear, cartesian };
			// Without clear, the new layer is added over the existing ones.
			if (clear)
				mapControl1.Layers.Clear();

			var layer = new VectorItemsLayer()
			{
				Data = CreateData(shapeFileName + ".shp", cartesian),
			};
			// Only DataLoaded events from this layer trigger a fit, so a later load replaces the
			// fit target.
			fitLayer = layer;
			layer.DataLoaded += Layer_DataLoaded;
			mapControl1.Layers.Add(layer);
			layer.ShapeTitlesVisibility = DevExpress.XtraMap.VisibilityMode.Visible;
		}

		// data may arrive on a background thread; the pushpins layer is created on the UI thread
		private void Layer_DataLoaded(object sender, DataLoadedEventArgs e)
		{
			// When the handle is not created yet the handler runs inline on the calling thread;
			// otherwise it is re-posted to the UI thread and returns.
			if (InvokeRequired && IsHandleCreated)
			{
				BeginInvoke(new Action(() => Layer_DataLoaded(sender, e)));
				return;
			}

			try
			{
				// we'll add the push pin layer only to the main layer!!!
				var layer = sender as VectorItemsLayer;
				// Events from any layer other than the current fit layer are ignored.
				if (layer != null && layer != fitLayer)
				{
					return;
				}

				if (layer != null && layer.Data != null)
				{
					// fit the shape extent
					RequestFit();
				}

				// VectorItemsLayer
				mapStorage = new MapItemStorage();
				// Each accepted DataLoaded creates a fresh item storage and pushpin layer, added
				// after the shape layer so pins draw over it.
				pushPinsLayer = new VectorItemsLayer() { Data = mapStorage };
				mapControl1.Layers.Add(pushPinsLayer);
			}
			catch { }
		}



		public void Print()
		{
			LicenseGuard.Ensure();
			// buffered pushpins/titles drawn in the print
			pinLock.Flush();
			if (mapControl1 != null)
				mapControl1.Print();
		}

		public void PrintDialog()
		{
			LicenseGuard.Ensure();
			// buffered pushpins/titles drawn in the print
			pinLock.Flush();
			if (mapControl1 != null)
				mapControl1.ShowPrintDialog();
		}

		public void PrintPreview()
		{
			LicenseGuard.Ensure();
			// buffered pushpins/titles drawn in the print
			pinLock.Flush();
			if (mapControl1 != null)
				mapControl1.ShowPrintPreview();
		}

		// any explicit repaint call flushes the buffer
		public override void Refresh()
		{
			pinLock.Flush();
			base.Refresh();
		}

		public void RemoveAllPushPins()
		{
			LicenseGuard.Ensure();
			pinLock.Flush();
			// The storage is read back from the pushpin layer before clearing, so the current
			// layer's items are removed.
			mapStorage = pushPinsLayer.Data as MapItemStorage;
			if (mapStorage != null)
				mapStorage.Items.Clear();
			mapControl1.Refresh();
		}


		public double[] GetCityLocation(string country, string town)
		{
			LicenseGuard.Ensure();

			GetCities();
			GetCountries();
			// Country and town match exactly after trimming and lowercasing both sides; the first
			// match wins.
			var city = (from c in Cities where c.Country.ToLower().Trim() == country.ToLower().Trim() && c.Town.ToLower().Trim() == town.ToLower().Trim() select c).FirstOrDefault();
			// An unknown city yields {0, 0} rather than null.
			if (city != null)
				return new double[2] { city.Latitude, city.Longitude };
			else
				return new double[2];
		}

		public string[] GetCountryCodes()
		{
			LicenseGuard.Ensure();

			GetCities();
			GetCountries();
			// Returns the distinct country values of the city list, sorted ordinally by default
			// string order.
			return (from c in Cities select c.Country).Distinct().OrderBy(c => c).ToArray();
		}

		public object GetCodeForCountry(string country)
		{
			LicenseGuard.Ensure();

			GetCountries();
			// The name matches when it contains the given text, ignoring case, so "land" can
			// return several countries ordered by ISO2 code.
			var cList = (from c in Countries where c.Name.ToLower().Contains(country.ToLower()) orderby c.ISO2Code select c).ToList();
			// Result is n by 2 of name and code, passed through Transpose with CalledFromAPL.
			var arr = new object[cList.Count, 2];
			for (int i = 0; i < cList.Count; i++)
			{
				arr[i, 0] = cList[i].Name;     // cList[i] instead of c!! so we get the index right
				arr[i, 1] = cList[i].ISO2Code;
			}
			return arr.Transpose(CalledFromAPL);
		}

		public string GetCountryForCode(string code)
		{
			LicenseGuard.Ensure();

			GetCountries();
			// The code is trimmed and uppercased before an exact compare; no match returns an
			// empty string.
			var name = (from c in Countries where c.ISO2Code == code.Trim().ToUpper() select c.Name).FirstOrDefault();
			if (name == null)
				return "";
			else
				return name;
		}

		public double[,] GetShapeCoords(string attribute, string value)
		{
			LicenseGuard.Ensure();

			// A 2 by 0 array is returned when no shape matches.
			var result = new double[2, 0];
			foreach (var shape in ((VectorItemsLayer)mapControl1.Layers[0]).Data.Items)
			{
				if (shape is MapShape)
				{
					var mapShape = (MapShape)shape;
					// The attribute value and the search value are both trimmed and lowercased; a
					// missing attribute or null value never matches.
					if (mapShape.Attributes[attribute]?.Value?.ToString().Trim().ToLower()
						== value.Trim().ToLower() &&
						mapShape is ISupportCoordPoints)
					{
						var coordPoints = ((ISupportCoordPoints)mapShape).Points;
						// Row 0 holds X and row 1 holds Y for each point, for example four points
						// give a 2 by 4 array; only the first matching shape is returned.
						result = new double[2, coordPoints.Count];
						for (int i = 0; i < coordPoints.Count; i++)
						{
							result[0, i] = coordPoints[i].GetX();
							result[1, i] = coordPoints[i].GetY();
						}
						return result;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Moves to the specified city and zoomlevel
		/// </summary>
		/// <param name="town"></param>
		/// <param name="zoomLevel"></param>
		public void GoToCity(string country, string town, double zoomLevel)
		{
			LicenseGuard.Ensure();

			GetCities();
			GetCountries();
			// An unknown city leaves centre and zoom unchanged.
			var city = (from c in Cities where c.Country.ToLower().Trim() == country.ToLower().Trim() && c.Town.ToLower().Trim() == town.ToLower().Trim() select c).FirstOrDefault();
			if (city != null)
			{
				CenterPoint = new double[2] { city.Latitude, city.Longitude };
				ZoomLevel = zoomLevel;
			}
		}

		#endregion


		#region Events and helpers


		private VectorItemsLayer BubbleLayer
		{
			get { return ( VectorItemsLayer )mapControl1.Layers["BubbleLayer"]; }
		}

		private VectorItemsLayer MapLayer
		{
			get { return ( VectorItemsLayer )mapControl1.Layers[0]; }
		}

		// items of a layer; empty when the layer has no data
		private static List<MapItem> ShapeItems(VectorItemsLayer layer)
		{
			try
			{
				if (layer != null && layer.Data != null)
					return layer.Data.Items.Cast<MapItem>().ToList();
			}
			catch { }
			return new List<MapItem>();
		}


		private void RequestFit()
		{
			// Repeated requests only restart the single timer; the fit runs once on a later tick.
			fitPending = true;
			if (fitTimer == null)
			{
				// A WinForms timer ticks on the UI thread, so FitMap runs there.
				fitTimer = new Timer();
				fitTimer.Interval = 100;
				fitTimer.Tick += FitTimer_Tick;
			}
			fitTimer.Start();
		}

		private void FitTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				// The timer keeps ticking every 100 ms until the control can fit and the layer has
				// items.
				if (fitPending == false || IsDisposed)
				{
					fitTimer.Stop();
					return;
				}

				if (CanFitNow() == false)
					return;

				var items = ShapeItems(fitLayer);
				if (items.Count == 0)
					return;      // empty layer: wait until the first DataLoaded

				// The snapshot stored here is what FitMap measures and what resize logic checks to
				// know a fit has happened.
				fitItems = items;
				fitTimer.Stop();
				fitPending = false;

				FitMap();
			}
			catch { }
		}

		private bool CanFitNow()
		{
			// Fitting waits until the handle exists, the window is visible and the client area is
			// wider and taller than 20 pixels.
			if (fitLayer == null || mapControl1.IsHandleCreated == false
				|| IsWindowVisible(mapControl1.Handle) == false
				|| mapControl1.ClientSize.Width <= 20 || mapControl1.ClientSize.Height <= 20)
				return false;

			return true;
		}

		private bool IsAtLastFit()
		{
			// NaN zoom or no stored centre means no fit has been recorded yet.
			if (double.IsNaN(lastFitZoom) || lastFitCenter == null)
				return false;
			var c = mapControl1.CenterPoint;
			// The map counts as unchanged since the fit when zoom and both centre coordinates are
			// within 1e-6 of the recorded values.
			return Math.Abs(mapControl1.ZoomLevel - lastFitZoom) < 1e-6
				&& Math.Abs(c.GetX() - lastFitCenter.GetX()) < 1e-6
				&& Math.Abs(c.GetY() - lastFitCenter.GetY()) < 1e-6;
		}

		// fits centre and zoom to the extent of the fit items; repeated until
		// extent and centre settle
		private void FitMap()
		{
			// extents over the fit items (polygons and polylines, visible layers); labels etc. are ignored
			double south = double.MaxValue, north = double.MinValue, west = double.MaxValue, east = double.MinValue;
			foreach (var item in fitItems)
			{
				foreach (var point in ItemPoints(item))
				{
					double lon = point.GetX(), lat = point.GetY();
					if (double.IsNaN(lon) || double.IsNaN(lat) || double.IsInfinity(lon) || double.IsInfinity(lat))
						continue;
					if (lat < south) south = lat;
					if (lat > north) north = lat;
					if (lon < west) west = lon;
					if (lon > east) east = lon;
				}
			}
			// South stays at MaxValue when no finite point was seen, which makes south greater
			// than north.
			if (south > north)
				return;   // no extent points yet: wait for DataLoaded

			// clamp into the Mercator range
			west = Math.Max(west, -179.999);
			east = Math.Min(east, 179.999);
			south = Math.Max(south, -85.05);
			north = Math.Min(north, 85.05);
			if (west > east || south > north)
				return;

			bool animation = mapControl1.EnableAnimation;
			// Animation is off during the passes and restored in finally, even when a step throws.
			mapControl1.EnableAnimation = false;
			try
			{
				mapControl1.Refresh();
				var area = mapControl1.ClientRectangle;
				// The navigation panel's height is removed from the bottom of the area, leaving at
				// least 20 pixels.
				area.Height = Math.Max(20, area.Height - NavPanelHeight());

				var legends = FindLegends(area);
				double lastWidth = double.NaN;
				double lastCenterX = double.NaN;
				// Each pass re-measures the extent on screen after the last zoom and centre
				// change; the loop stops early once width and centre no longer move.
				for (int pass = 0; pass < 3; pass++)
				{
					var nw = mapControl1.CoordPointToScreenPoint(new GeoPoint(north, west));
					var se = mapControl1.CoordPointToScreenPoint(new GeoPoint(south, east));
					double w = Math.Max(Math.Abs(se.X - nw.X), 1e-6);
					double h = Math.Max(Math.Abs(se.Y - nw.Y), 1e-6);
					double cx = (nw.X + se.X) / 2, cy = (nw.Y + se.Y) / 2;
					if (pass > 0 && Math.Abs(w - lastWidth) < 1e-6 && Math.Abs(cx - lastCenterX) < 1e-6)
						break;
					lastWidth = w; lastCenterX = cx;

					var room = area;
					double scale = FitScale(area, w, h);

					// legends covering the fitted extent: use the largest free strip beside them
					if (!legends.IsEmpty)
					{
						// The target is the scaled extent centred in the area; only when it
						// overlaps the legends' bounding box are the free strips tried.
						var target = new RectangleF(
							(float)(area.X + area.Width / 2.0 - w * scale / 2),
							(float)(area.Y + area.Height / 2.0 - h * scale / 2),
							(float)(w * scale), (float)(h * scale));
						if (target.IntersectsWith(legends))
						{
							scale = 0;
							foreach (var free in new[] {
							Rectangle.FromLTRB(area.Left, area.Top, legends.Left, area.Bottom),
							Rectangle.FromLTRB(legends.Right, area.Top, area.Right, area.Bottom),
							Rectangle.FromLTRB(area.Left, area.Top, area.Right, legends.Top),
							Rectangle.FromLTRB(area.Left, legends.Bottom, area.Right, area.Bottom) })
							{
								// The strips are left of, right of, above and below the legends; a
								// strip under 40 pixels in either direction is skipped, and the
								// best scale picks the strip.
								if (free.Width < 40 || free.Height < 40)
									continue;
								double sf = FitScale(free, w, h);
								if (sf > scale) { scale = sf; room = free; }
							}

							if (scale <= 0) { room = area; scale = FitScale(area, w, h); }
						}
					}

					double roomCenterX = room.X + room.Width / 2.0, roomCenterY = room.Y + room.Height / 2.0;
					// Stops when no zoom change is needed and the extent centre is within 2 pixels
					// of the room centre.
					if (pass > 0 && Math.Abs(scale - 1) < 0.01
						&& Math.Abs(cx - roomCenterX) < 2 && Math.Abs(cy - roomCenterY) < 2)
						break;

					// A scale of 1.84 adds log2(1.84), about 0.88 zoom levels, for example 3
					// becomes 3.88 before clamping.
					double zoom = mapControl1.ZoomLevel + Math.Log(scale, 2);
					zoom = Math.Max(mapControl1.MinZoomLevel, Math.Min(mapControl1.MaxZoomLevel, zoom));

					var ratio = Math.Pow(2, zoom - mapControl1.ZoomLevel);
					double cw = mapControl1.ClientSize.Width / 2.0, ch = mapControl1.ClientSize.Height / 2.0;
					// The new centre is found in current screen pixels: with cw 400, room centre
					// 500, extent centre 300 and ratio 2, it lies at 300 - 100/2 = 250.
					var center = mapControl1.ScreenPointToCoordPoint(new MapPoint(
						cx - (roomCenterX - cw) / ratio, cy - (roomCenterY - ch) / ratio));

					mapControl1.ZoomLevel = zoom;
					mapControl1.CenterPoint = center;
				}

				lastFitZoom = mapControl1.ZoomLevel;
				lastFitCenter = mapControl1.CenterPoint;
				// The scale reference is reset so later resizes scale from the fitted view.
				SetScaleReference(FreeAreaSize());
			}
			finally
			{
				mapControl1.EnableAnimation = animation;
			}
		}

		// free state: scales the zoom by the same factor as the free area of
		// the control; the centre stays as is
		private void ScaleWithControl()
		{
			// While a fit is queued, resizes leave the zoom to that fit.
			if (fitPending)
				return;

			var now = FreeAreaSize();
			if (now.Width < 20 || now.Height < 20)
				return;

			// map still at the last fit: refit instead of scaling
			if (fitItems != null && IsAtLastFit())
			{
				scaleLastSize = now;
				RequestFit();
				return;
			}

			double zoom = mapControl1.ZoomLevel;
			if (scaleLastSize.IsEmpty || double.IsNaN(scaleZoom))
			{
				SetScaleReference(now);
				return;
			}

			// the user zoomed since the last scaling: new reference
			if (Math.Abs(zoom - scaleSetZoom) > 1e-6)
			{
				scaleSize = scaleLastSize;
				scaleZoom = zoom;
			}
			scaleLastSize = now;

			// The smaller ratio is used: reference 400 by 300 at zoom 4 and now 800 by 450 gives
			// min(2, 1.5) = 1.5 and a target of about 4.585.
			double ratio = Math.Min((double)now.Width / scaleSize.Width, (double)now.Height / scaleSize.Height);
			double target = Math.Max(mapControl1.MinZoomLevel,
				Math.Min(mapControl1.MaxZoomLevel, scaleZoom + Math.Log(ratio, 2)));

			if (Math.Abs(target - zoom) < 1e-9)
			{
				scaleSetZoom = zoom;
				return;
			}

			bool animation = mapControl1.EnableAnimation;
			mapControl1.EnableAnimation = false;
			try
			{
				CoordPoint anchor = null;
				try
				{
					double factor = Math.Pow(2, target - zoom);
					double cw = mapControl1.ClientSize.Width / 2.0,
						ch = mapControl1.ClientSize.Height / 2.0;
					// keep the centre of the area above the navigation panel
					double shift = -NavPanelHeight() / 2.0;
					if (shift != 0)
						anchor = mapControl1.ScreenPointToCoordPoint(new MapPoint(cw, ch + shift * (1 - 1 / factor)));
				}
				catch { anchor = null; }
				mapControl1.ZoomLevel = target;
				if (anchor != null)
					mapControl1.CenterPoint = anchor;
			}
			finally
			{
				mapControl1.EnableAnimation = animation;
			}
			scaleSetZoom = mapControl1.ZoomLevel;
		}
		private void SetScaleReference(Size now)
		{
			scaleSize = now;
			scaleLastSize = now;
			// scaleSetZoom starts equal to scaleZoom, so the next resize does not read this as a
			// user zoom.
			scaleZoom = mapControl1.ZoomLevel;
			scaleSetZoom = scaleZoom;
		}

		private Size FreeAreaSize()
		{
			var s = mapControl1.ClientSize;
			return new Size(s.Width, s.Height - NavPanelHeight());
		}

		private int NavPanelHeight()
		{
			if (mapControl1.NavigationPanelOptions.Visible == false)
				return 0;
			// the panel height is given in logical pixels
			return ( int )Math.Ceiling(mapControl1.NavigationPanelOptions.Height * DeviceDpi / 96.0);
		}

		/// <summary>
		/// FitMargin leaves 4% margin on each side. For example, a 400×200 extent in an
		/// 800×600 room gives min(1.84, 2.76) = 1.84.
		/// </summary>
		private static double FitScale(Rectangle room, double w0, double h0)
			=> Math.Min(room.Width * (1 - 2 * FitMargin) / w0, room.Height * (1 - 2 * FitMargin) / h0);

		private static IEnumerable<CoordPoint> ItemPoints(MapItem item)
		{
			// Paths are checked first, so their points come from all segments; dots and pointers
			// yield at most their one location.
			if (item is MapPath path)
			{
				foreach (MapPathSegment segment in path.Segments)
					foreach (CoordPoint point in segment.Points)
						yield return point;
			}
			else if (item is ISupportCoordPoints support)
			{
				foreach (CoordPoint point in support.Points)
					yield return point;
			}
			else if (item is MapDot dot)
			{
				if (dot.Location != null) yield return dot.Location;
			}
			else if (item is MapPointer pointer)
			{
				if (pointer.Location != null) yield return pointer.Location;
			}
		}

		// bounding rectangle of all visible legends
		private Rectangle FindLegends(Rectangle area)
		{
			var unite = Rectangle.Empty;
			foreach (MapLegendBase legend in mapControl1.Legends)
			{
				// Only Hidden is skipped; the result is the union of every legend found, or
				// Rectangle.Empty when none is found.
				if (legend.Visibility == VisibilityMode.Hidden)
					continue;
				var part = FindLegend(area, legend.Alignment);
				if (!part.IsEmpty)
					unite = unite.IsEmpty ? part : Rectangle.Union(unite, part);
			}
			return unite;
		}

		// probes from the aligned corner towards the middle for the legend
		// and measures its extent
		private Rectangle FindLegend(Rectangle area, LegendAlignment alignment)
		{
			// Probing starts one pixel inside the area; right and bottom are two in, since Right
			// and Bottom lie outside the rectangle.
			int left = area.Left + 1, right = area.Right - 2, top = area.Top + 1, bottom = area.Bottom - 2;
			int middleX = (left + right) / 2, middleY = (top + bottom) / 2;
			Point corner;
			switch (alignment)
			{
				case LegendAlignment.TopLeft: corner = new Point(left, top); break;
				case LegendAlignment.TopCenter: corner = new Point(middleX, top); break;
				case LegendAlignment.TopRight: corner = new Point(right, top); break;
				case LegendAlignment.MiddleLeft: corner = new Point(left, middleY); break;
				case LegendAlignment.MiddleRight: corner = new Point(right, middleY); break;
				case LegendAlignment.BottomLeft: corner = new Point(left, bottom); break;
				case LegendAlignment.BottomCenter: corner = new Point(middleX, bottom); break;
				default: corner = new Point(right, bottom); break;
			}
			// For an 800 by 600 area from the top-left, step is 398 / 3 = 132, so 133 points are
			// probed along the line to the middle.
			int step = Math.Max(Math.Abs(middleX - corner.X), Math.Abs(middleY - corner.Y)) / 3;
			Point inside = Point.Empty;
			bool found = false;
			for (int s = 0; s <= step && !found; s++)
			{
				double f = step == 0 ? 0 : (double)s / step;
				var candidate = new Point((int)(corner.X + (middleX - corner.X) * f),
					(int)(corner.Y + (middleY - corner.Y) * f));
				if (IsLegendAt(candidate)) { inside = candidate; found = true; }
			}
			if (!found)
				return Rectangle.Empty;

			// The legend's size is taken by walking outward along the row and column through the
			// first hit, within the area.
			int x1 = inside.X, x2 = inside.X, y1 = inside.Y, y2 = inside.Y;
			while (x1 - 1 >= area.Left && IsLegendAt(new Point(x1 - 1, inside.Y))) x1--;
			while (x2 + 1 < area.Right && IsLegendAt(new Point(x2 + 1, inside.Y))) x2++;
			while (y1 - 1 >= area.Top && IsLegendAt(new Point(inside.X, y1 - 1))) y1--;
			while (y2 + 1 < area.Bottom && IsLegendAt(new Point(inside.X, y2 + 1))) y2++;
			// FromLTRB with +1 makes the right and bottom edges exclusive, so a single hit pixel
			// gives a 1 by 1 rectangle.
			return Rectangle.FromLTRB(x1, y1, x2 + 1, y2 + 1);
		}
		#endregion Events and helpers
	}
}
