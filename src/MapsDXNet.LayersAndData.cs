/*
 * Adds content to the map control and works with the attribute table of the .dbf file named by
 * DataFileName. The map side covers a mini map, an OpenStreetMap tile layer, pushpins, text
 * overlays and colorizers with a legend. The data side reads field info and records, appends
 * columns and rewrites records. Every public method calls LicenseGuard.Ensure first, and every
 * object[,] argument passes through Transpose with CalledFromAPL before it is indexed as rows by
 * columns. Pushpin methods share one MapItemStorage on pushPinsLayer and bracket additions with
 * pinLock.Begin and End, and the exports call pinLock.Flush first. Both .dbf writers copy the file
 * aside, recreate it, then reload shapeFile.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Map;
using DevExpress.Utils;
using DevExpress.XtraMap;
using System.Linq;
using System.IO;
using System.Text;
using System.Drawing;
using DotNetDBF;
using System.Reflection;
using WELROFEN.Licensing;

namespace WELROFEN.MapsDXNet;

public partial class MapsDXNet : EmbeddableUserControl, IMapsDXNet, IProvideClassInfo
{
    /// <summary>
    /// Builds a mini map pinned to the top right, with the single layer from CreateMiniMapLayer,
    /// and assigns it to mapControl1, replacing any mini map set before. The dynamic behavior's
    /// ZoomOffset of -5 shows the mini map five zoom levels out from the main map.
    /// </summary>
    public void AddMiniMap()
    {
        LicenseGuard.Ensure();

        MiniMap minimap = new MiniMap();
        minimap.Behavior = new DynamicMiniMapBehavior()
        {
            ZoomOffset = -5.0
        };

        minimap.Layers.Add(CreateMiniMapLayer());

        minimap.Alignment = MiniMapAlignment.TopRight;

        mapControl1.MiniMap = minimap;
    }

    /// <summary>
    /// Virtual, so a derived control can return another layer. The default draws basic
    /// OpenStreetMap tiles and hooks the same WebRequest handler as ConnectToOpenStreetMap, so mini
    /// map tile requests carry the same User-Agent as the main layer's.
    /// </summary>
    protected virtual MiniMapLayerBase CreateMiniMapLayer()
    {
        MiniMapImageTilesLayer minimapLayer = new MiniMapImageTilesLayer();

        OpenStreetMapDataProvider dataProvider = new OpenStreetMapDataProvider();
        dataProvider.Kind = OpenStreetMapKind.Basic;
        dataProvider.TileUriTemplate = "https://tile.openstreetmap.org/{1}/{2}/{3}.png";
        dataProvider.WebRequest += OpenStreetMapDataProvider_WebRequest;

        minimapLayer.DataProvider = dataProvider;

        return minimapLayer;
    }
    public void AddPushPin(double latitude, double longitude, string tooltipText)
    {
        LicenseGuard.Ensure();

        // A new storage is made on each call but kept only when the layer has no data yet;
        // otherwise the layer's existing storage is used, so all pins from all three pushpin
        // methods land in one collection.
        MapItemStorage mapStorage = new MapItemStorage();
        GeoPoint geoPoint = new GeoPoint(latitude, longitude);
        if (pushPinsLayer.Data == null)
        {
            pushPinsLayer.Data = mapStorage;
        }
        else
        {
            mapStorage = pushPinsLayer.Data as MapItemStorage;
        }
        // Begin and End wrap the addition in try/finally, so End runs even if adding the pin
        // throws.
        pinLock.Begin(mapStorage);
        try
        {
            // A blank or all-whitespace tooltip adds a pin with no ToolTipPattern. Otherwise the
            // untrimmed text becomes the pattern, unlike AddPushPins, which trims it.
            if (tooltipText.Trim() == "")
            {
                mapStorage.Items.Add(new MapPushpin { Location = geoPoint });
            }
            else
            {
                mapStorage.Items.Add(new MapPushpin { Location = geoPoint, ToolTipPattern = tooltipText });
            }
        }
        finally { pinLock.End(); }
    }

    /// <summary>
    /// Each row of coords becomes one pin: column 0 is latitude, column 1 longitude and column 2
    /// the tooltip. For example, a row of 10.5, -3.25 and " Site A " adds a pin at latitude 10.5,
    /// longitude -3.25 with tooltip "Site A".
    /// </summary>
    public void AddPushPins(object[,] coords)
    {
        LicenseGuard.Ensure();

        coords = coords.Transpose(CalledFromAPL);

        MapItemStorage mapStorage = new MapItemStorage();
        if (pushPinsLayer.Data == null)
        {
            pushPinsLayer.Data = mapStorage;
        }
        else
        {
            mapStorage = pushPinsLayer.Data as MapItemStorage;
        }

        // All rows are added inside one Begin/End pair rather than one pair per pin.
        pinLock.Begin(mapStorage);
        try
        {
            for (int i = 0; i < coords.GetLength(0); i++)
            {
                GeoPoint geoPoint = new GeoPoint(Convert.ToDouble(coords[i, 0]), Convert.ToDouble(coords[i, 1]));
                string str = Convert.ToString(coords[i, 2]).Trim();
                if (str == "")
                {
                    mapStorage.Items.Add(new MapPushpin { Location = geoPoint });
                }
                else
                {
                    mapStorage.Items.Add(new MapPushpin { Location = geoPoint, ToolTipPattern = str });
                }
            }
        }
        finally { pinLock.End(); }
    }

    /// <summary>
    /// X and Y are screen coordinates on the control, converted through the current view by
    /// ScreenPointToCoordPoint, so the same X and Y give a different map location after panning or
    /// zooming.
    /// </summary>
    public void AddPushPinXY(double X, double Y, string tooltipText)
    {
        LicenseGuard.Ensure();

        CoordPoint geoLocation = mapControl1.ScreenPointToCoordPoint(new MapPoint(X, Y));

        MapItemStorage mapStorage = new MapItemStorage();
        if (pushPinsLayer.Data == null)
        {
            pushPinsLayer.Data = mapStorage;
        }
        else
        {
            mapStorage = pushPinsLayer.Data as MapItemStorage;
        }
        pinLock.Begin(mapStorage);
        try
        {
            if (tooltipText.Trim() == "")
            {
                mapStorage.Items.Add(new MapPushpin { Location = geoLocation });
            }
            else
            {
                mapStorage.Items.Add(new MapPushpin { Location = geoLocation, ToolTipPattern = tooltipText });
            }
        }
        finally { pinLock.End(); }
    }

    /// <summary>
    /// padding and margin each need four entries, taken in left, top, right, bottom order; a
    /// shorter array throws IndexOutOfRangeException. Each call adds a new overlay, so repeated
    /// calls stack overlays instead of replacing one.
    /// </summary>
    public void AddTextOverlay(string text, int[] padding, int[] margin, string contentAlignment)
    {
        LicenseGuard.Ensure();

        MapOverlayTextItem overlayTextItem = new MapOverlayTextItem();
        overlayTextItem.Padding = new Padding(padding[0], padding[1], padding[2], padding[3]);
        overlayTextItem.Text = text;
        // The font is the default appearance font family at a fixed size of 20.
        overlayTextItem.TextStyle.Font = new Font(AppearanceObject.DefaultFont.FontFamily, 20, FontStyle.Regular);

        MapOverlay mapOverlay = new MapOverlay()
        {
            Alignment = GetContentAlignment(contentAlignment),
            Margin = new Padding(margin[0], margin[1], margin[2], margin[3]),
        };
        mapOverlay.Items.Add(overlayTextItem);
        mapControl1.Overlays.Add(mapOverlay);
    }

    /// <summary>
    /// Matches after trimming and lowercasing, so " TopLeft " gives TopLeft. Any name not listed
    /// falls back to BottomRight.
    /// </summary>
    private ContentAlignment GetContentAlignment(string contentAlignment)
    {
        switch (contentAlignment.Trim().ToLower())
        {
            case "bottomcenter":
                return ContentAlignment.BottomCenter;
            case "bottomleft":
                return ContentAlignment.BottomLeft;
            case "bottomright":
                return ContentAlignment.BottomRight;
            case "middleleft":
                return ContentAlignment.MiddleLeft;
            case "middlecenter":
                return ContentAlignment.MiddleCenter;
            case "middleright":
                return ContentAlignment.MiddleRight;
            case "topcenter":
                return ContentAlignment.TopCenter;
            case "topleft":
                return ContentAlignment.TopLeft;
            case "topright":
                return ContentAlignment.TopRight;
            default:
                return ContentAlignment.BottomRight;
        }
    }

    /// <summary>
    /// Each call creates a new ImageLayer, adds it to the map and overwrites the imageLayer1 field,
    /// so a second call leaves two tile layers with only the newer one referenced.
    /// </summary>
    public void ConnectToOpenStreetMap()
    {
        LicenseGuard.Ensure();

        imageLayer1 = new ImageLayer();
        mapControl1.Layers.Add(imageLayer1);

        OpenStreetMapDataProvider openStreetMapDataProvider = new OpenStreetMapDataProvider();
        openStreetMapDataProvider.WebRequest += OpenStreetMapDataProvider_WebRequest;
        openStreetMapDataProvider.TileUriTemplate = @"https://tile.openstreetmap.org/{1}/{2}/{3}.png";

        imageLayer1.DataProvider = openStreetMapDataProvider;
    }

    /// <summary>
    /// Tags the image-tile HTTP request with an identifying User-Agent and clears the Referer.
    /// </summary>
    /// <remarks>
    /// The version number is read from the current assembly, so the string stays in sync with
    /// the deployed DLL without manual edits.
    /// </remarks>
    private void OpenStreetMapDataProvider_WebRequest(object sender, MapWebRequestEventArgs e)
    {
        Version version = Assembly.GetExecutingAssembly().GetName().Version;
        // Minor is padded to two digits, so assembly version 3.7 is sent as
        // "WELROFEN.MapsDXNet/3.07" plus the project link. Only Major and Minor are used.
        e.UserAgent = "WELROFEN.MapsDXNet/" + version.Major.ToString() + "." + version.Minor.ToString("00") + " (+https://www.mapsdxnet.example/tools/mapsdxnet/)";
        // Clearing Referer means tile requests send no referring page.
        e.Referer = null;
    }

    /// <summary>
    /// The colorizer is chosen by the attribute's type in the .dbf. Char or Memo fields get a key
    /// colorizer that gives each distinct value a palette color. Any other type, or a name matching
    /// no field, gets a gradient choropleth colorizer. The name comparison is exact and
    /// case-sensitive.
    /// </summary>
    public void Colorize(string attribute, string legendAlignment, double[] legendRanges, string legendHeader, string legendDescription, string legendFormat)
    {
        LicenseGuard.Ensure();

        string filePath = this.DataFileName;
        bool isString = false;
        
        using (DBFReader dbfReader = new DBFReader(filePath))
        {
            DBFField[] fields = dbfReader.Fields;

            foreach (var field in fields)
            {
                // .dbf field names are fixed-length byte arrays padded with NULs, so each name is
                // decoded as code page 1252 and trimmed of '\0'; every Db method below decodes
                // names the same way.
                string fieldName = System.Text.Encoding.GetEncoding(1252).GetString(field.fieldName).TrimEnd('\0');
                if (fieldName == attribute)
                {
                    if (field.DataType == NativeDbType.Char || field.DataType == NativeDbType.Memo)
                    {
                        isString = true;
                        break;
                    }
                }
            }
        }

        if (isString)
        {
            KeyColorColorizer colorizer = new KeyColorColorizer();
            colorizer.ItemKeyProvider = new AttributeItemKeyProvider { AttributeName = attribute };
            colorizer.PredefinedColorSchema = PredefinedColorSchema.Palette;
            MapLayer.Colorizer = colorizer;
        }
        else
        {
            ChoroplethColorizer colorizer = new ChoroplethColorizer();
            colorizer.ValueProvider = new ShapeAttributeValueProvider { AttributeName = attribute };
            colorizer.PredefinedColorSchema = PredefinedColorSchema.Gradient;
            // Stops are applied only when at least two values are given, since a single value
            // bounds no range.
            if (legendRanges.Length > 1)
            {
                colorizer.RangeStops.AddRange(legendRanges);
            }
            MapLayer.Colorizer = colorizer;
        }

        // An empty legendAlignment leaves the legends untouched. Otherwise all existing legends
        // are cleared, so only this one is shown.
        if (legendAlignment != "")
        {
            // Create a new legend
            ColorListLegend legend = new ColorListLegend();
            // A blank header falls back to the attribute name.
            if (legendHeader.Trim() == "")
            {
                legend.Header = attribute;
            }
            else
            {
                legend.Header = legendHeader.Trim();
            }
            legend.Layer = MapLayer;
            if (legendDescription.Trim() != "")
                legend.Description = legendDescription.Trim();
            // A custom stop format is applied only together with explicit range stops.
            if (legendRanges.Length > 1 && legendFormat.Trim() != "")
            {
                legend.RangeStopsFormat = legendFormat;
            }
            legend.Alignment = GetLegendAlignment(legendAlignment);
            mapControl1.Legends.Clear();
            mapControl1.Legends.Add(legend);
            // A fit is requested again only when fitPending is set or IsAtLastFit returns true.
            if (fitPending || IsAtLastFit())
                RequestFit();
        }
    }

    /// <summary>
    /// The adapter reads each bubble's position and value from the Lat, Lon and Val members of
    /// bubbleDs and sizes bubbles between MinBubbleSize and MaxBubbleSize.
    /// </summary>
    private IMapDataAdapter CreateBubbleData()
    {
        BubbleChartDataAdapter adapter = new BubbleChartDataAdapter
        {
            DataSource = bubbleDs,
            ItemMaxSize = MaxBubbleSize,
            ItemMinSize = MinBubbleSize
        };
        adapter.Mappings.Latitude = "Lat";
        adapter.Mappings.Longitude = "Lon";
        adapter.Mappings.Value = "Val";
        // Only the length of bubbleTooltipAttributes is used. The first mapping pairs NAME with
        // Field1 and later ones pair Column i with Field i+1, so three entries give NAME with
        // Field1, Column1 with Field2 and Column2 with Field3.
        for (int i = 0; i < bubbleTooltipAttributes.Length; i++)
        {
            if (i == 0)
                adapter.AttributeMappings.Add(new MapItemAttributeMapping("NAME", "Field" + (i + 1).ToString()));
            else
                adapter.AttributeMappings.Add(new MapItemAttributeMapping("Column" + i.ToString(), "Field" + (i + 1).ToString()));
        }
        return adapter;
    }

    /// <summary>
    /// Produces six range stops spaced evenly from the rounded minimum magnitude.
    /// </summary>
    private MeasureRules CreateMeasureRules()
    {
        MeasureRules meas = new MeasureRules
        {
            ApproximateValues = true
        };
        int minMagInt = Convert.ToInt32(minMagnitude);
        // Both bounds pass through Convert.ToInt32, which rounds, and the span is split in six. For
        // example, minMagnitude 2 and maxMagnitude 8 give div 1 and stops 2, 3, 4, 5, 6, 7.
        double div = (Convert.ToInt32(maxMagnitude) - minMagInt) / 6.0;
        // The last stop, minMagInt + 5 * div, sits one step below the rounded maximum. With
        // minMagnitude 0 and maxMagnitude 3, div is 0.5 and the stops are 0, 0.5, 1, 1.5, 2 and
        // 2.5.
        meas.RangeStops.Add(minMagInt + 0 * div);
        meas.RangeStops.Add(minMagInt + 1 * div);
        meas.RangeStops.Add(minMagInt + 2 * div);
        meas.RangeStops.Add(minMagInt + 3 * div);
        meas.RangeStops.Add(minMagInt + 4 * div);
        meas.RangeStops.Add(minMagInt + 5 * div);
        return meas;
    }

    /// <summary>
    /// Supplies an ordered list of six fixed colors for the bubble graph colorizer.
    /// </summary>
    private MapColorizer CreateBubbleColorizer()
    {
        GraphColorizer colorizer = new GraphColorizer();
            colorizer.ColorItems.AddRange(new List<ColorizerColorItem>
            {
                new ColorizerColorItem(Color.FromArgb(241, 193, 73)),
                new ColorizerColorItem(Color.FromArgb(229, 168, 77)),
                new ColorizerColorItem(Color.FromArgb(197, 100, 80)),
                new ColorizerColorItem(Color.FromArgb(214, 134, 78)),
                new ColorizerColorItem(Color.FromArgb(121, 150, 137)),
                new ColorizerColorItem(Color.FromArgb(162, 168, 117))
            });
        return colorizer;
    }

    /// <summary>
    /// Appends columns to the .dbf. Existing records are read, then each is widened with the
    /// same-numbered row of data, and the whole file is rewritten with the old fields followed by
    /// the new ones. data needs at least as many rows as the file has records and one column per
    /// new field; a smaller matrix throws and ends in the catch. Returns the number of records
    /// written, or 0 after showing the error.
    /// </summary>
    public int DbAddFields(object[,] fieldsMat, object[,] data)
    {
        LicenseGuard.Ensure();

        string backupPath = null;
        try
        {
            fieldsMat = fieldsMat.Transpose(CalledFromAPL);
            data = data.Transpose(CalledFromAPL);
            string filePath = this.DataFileName;

            var existingFields = DbExistingFields();
            var newFields = ToDBFFields(fieldsMat);
            // Existing fields come first, so old columns keep their positions and the new columns
            // start at index existingFields.Length.
            var resultFields = existingFields.Concat(newFields).ToArray();

            //rows, columns
            object[,] oldData = DbRead(0, false, false);
            int matrixLength = existingFields.Length + newFields.Length;
            // With 3 existing and 2 new fields, each record gets 5 values: 0 to 2 from the old
            // record, and 3 and 4 from columns 0 and 1 of data.
            object[,] data2parse = new object[oldData.GetLength(0), matrixLength];

            // rows
            for (int i = 0; i < oldData.GetLength(0); i++)
            {
                //columns
                for (int j = 0; j < existingFields.Length; j++)
                {
                    data2parse[i, j] = oldData[i, j];
                }
                for (int j = existingFields.Length; j < existingFields.Length + newFields.Length; j++)
                {
                    data2parse[i, j] = data[i, j - existingFields.Length];
                }
            }

            // The current file is copied in its own folder to its name plus " (1).dbf",
            // overwriting an earlier copy, then deleted so DBFWriter starts a new file. backupPath
            // is set only after the delete, so the catch restores only when the original is gone.
            if (File.Exists(filePath))
            {
                string copyPath = Path.GetFileNameWithoutExtension(filePath) + " (1).dbf";
                copyPath = Path.Combine(Path.GetDirectoryName(filePath), copyPath);
                File.Copy(filePath, copyPath, true);
                File.Delete(filePath);
                backupPath = copyPath;
            }

            int recordWritten = 0;
            using (DBFWriter writer = new DBFWriter(filePath))
            {
                writer.Fields = resultFields;
                // Written in code page 1252, the same encoding the read methods use.
                writer.CharEncoding = Encoding.GetEncoding(1252);

                for (int j = 0; j < data2parse.GetLength(0); j++)
                {
                    object[] recordValues = new object[resultFields.Length];
                    for (int i = 0; i < recordValues.Length; i++)
                    {
                        recordValues[i] = data2parse[j, i];
                    }
                    writer.WriteRecord(recordValues);
                    recordWritten++;
                }
            }
            // Reloaded, once the writer has closed the file, so the map layer picks up the new
            // attribute columns.
            LoadShapeFile(shapeFile);
            return recordWritten;
        }
        catch (Exception ex)
        {
            // Once the file was deleted, a failure puts the backup back, leaving it as it was.
            if (backupPath != null)
                File.Copy(backupPath, DataFileName, true);
            MessageBox.Show(ex.Message);
            return 0;
        }
    }

    /// <summary>
    /// Returns field names in file order, NUL padding stripped.
    /// </summary>
    public string[] DbFieldNames()
    {
        LicenseGuard.Ensure();

        string[] fieldNames;
        using (DBFReader dbfReader = new DBFReader(this.DataFileName))
        {
            DBFField[] fields = dbfReader.Fields;
            fieldNames = new string[fields.Length];
            for(int i = 0; i<fields.Length; i++)
            {
                fieldNames[i] = System.Text.Encoding.GetEncoding(1252).GetString(fields[i].fieldName).TrimEnd('\0');
            }
        }
        return fieldNames;
    }
    /// <summary>
    /// Looks up one field without regard to case or surrounding spaces. It returns the stored name,
    /// the type name, the length and the decimal count. If nothing matches, all four slots stay
    /// null. The loop does not stop at a match, so with duplicate names the last one wins.
    /// </summary>
    public object[] DbField(string fieldName)
    {
        LicenseGuard.Ensure();

        object[] fieldInfo;

        using (DBFReader dbfReader = new DBFReader(this.DataFileName))
        {
            DBFField[] fields = dbfReader.Fields;
            fieldInfo = new object[4];
            for (int i = 0; i < fields.Length; i++)
            {
                string name4comparison = System.Text.Encoding.GetEncoding(1252).GetString(fields[i].fieldName).TrimEnd('\0');
                if (name4comparison.Trim().ToLower() == fieldName.Trim().ToLower())
                { 
                    fieldInfo[0] = name4comparison;
                    fieldInfo[1] = fields[i].Type.Name;
                    fieldInfo[2] = fields[i].FieldLength;
                    fieldInfo[3] = fields[i].DecimalCount;
                }
            }
            return fieldInfo;
        }
    }
    /// <summary>
    /// Builds one row per field with the same four items DbField returns, then transposes the
    /// matrix before returning it.
    /// </summary>
    public object[,] DbFields()
    {
        LicenseGuard.Ensure();

        // columns, rows
        object[,] fieldInfo;

        using (DBFReader dbfReader = new DBFReader(this.DataFileName))
        {
            DBFField[] fields = dbfReader.Fields;
            fieldInfo = new object[fields.Length, 4];
            for (int i = 0; i < fields.Length; i++)
            {
                fieldInfo[i, 0] = System.Text.Encoding.GetEncoding(1252).GetString(fields[i].fieldName).TrimEnd('\0');
                fieldInfo[i, 1] = fields[i].Type.Name;
                fieldInfo[i, 2] = fields[i].FieldLength;
                fieldInfo[i, 3] = fields[i].DecimalCount;
            }
        }
        return fieldInfo.Transpose(CalledFromAPL);
    }

    /// <summary>
    /// Reads only the field list to count columns.
    /// </summary>
    public int DbNbFields()
    {
        LicenseGuard.Ensure();

        int nbFields;

        using (DBFReader dbfReader = new DBFReader(this.DataFileName))
        {
            nbFields = dbfReader.Fields.Length;
        }

        return nbFields;
    }

    /// <summary>
    /// Returns the record count the reader reports for the file.
    /// </summary>
    public int DbNbRecords()
    {
        LicenseGuard.Ensure();

        int nbRecords;

        using (DBFReader dbfReader = new DBFReader(this.DataFileName))
        {
            nbRecords = dbfReader.RecordCount;
        }

        return nbRecords;
    }

    /// <summary>
    /// nbRecords of 0 reads every record; otherwise it reads at most that many, capped by
    /// RecordCount. With isColHeaders, row 0 holds the field names and records start at row 1, so 5
    /// records with headers give a 6-row matrix.
    /// </summary>
    public object[,] DbRead(int nbRecords, bool isColHeaders)
    {
        LicenseGuard.Ensure();

        // rows, columns
        object[,] data;

        using (DBFReader dbfReader = new DBFReader(this.DataFileName))
        {
            dbfReader.CharEncoding = Encoding.GetEncoding(1252);

            DBFField[] fields = dbfReader.Fields;

            int nb2read = nbRecords == 0 ? dbfReader.RecordCount : Math.Min(nbRecords, dbfReader.RecordCount);
            int firstRecordRow = isColHeaders ? 1 : 0;
            nb2read += firstRecordRow;
            data = new object[nb2read, fields.Length];

            if (isColHeaders)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    data[0, i] = System.Text.Encoding.GetEncoding(1252).GetString(fields[i].fieldName).TrimEnd('\0');
                }
            }

            // NextRecord reads forward from the first record, so a limited read always returns the
            // leading records.
            for (int j = firstRecordRow; j < nb2read; j++)
            {
                var singlerecord = dbfReader.NextRecord();
                for (int i = 0; i < singlerecord.Length; i++)
                {
                    // Null values become empty strings and NUL-padded strings are trimmed, so
                    // callers never see null cells.
                    if (singlerecord[i] == null)
                    {
                        data[j, i] = "";
                    }
                    else
                        if (singlerecord[i] is string)
                    {
                        data[j, i] = ((string)singlerecord[i]).TrimEnd('\0');
                    }
                    else
                    {
                        data[j, i] = singlerecord[i];
                    }
                }
            }
        }
        return data.Transpose(CalledFromAPL);
    }
    /// <summary>
    /// Returns one field's values for the first nbRecords records, or all when it is 0, as
    /// object[]. A field name that matches nothing, compared without regard to case, gives an empty
    /// string[]. Any exception also gives an empty string[], after a message box.
    /// </summary>
    public object DbReadField(string fieldName, int nbRecords)
    {
        LicenseGuard.Ensure();

        try
        {
            object[] data;

            using (DBFReader dbfReader = new DBFReader(this.DataFileName))
            {
                dbfReader.CharEncoding = Encoding.GetEncoding(1252);
                DBFField[] fields = dbfReader.Fields;

                int nb2read = nbRecords == 0 ? dbfReader.RecordCount : Math.Min(nbRecords, dbfReader.RecordCount);
                data = new object[nb2read];

                int fieldIndex = -1;

                for (int i = 0; i < fields.Length; i++)
                {
                    if (System.Text.Encoding.GetEncoding(1252).GetString(fields[i].fieldName).TrimEnd('\0').Trim().ToLower() == fieldName.Trim().ToLower())
                    {
                        fieldIndex = i;
                        break;
                    }
                }
                // The result array is already sized, but the empty result is returned before any
                // record is read.
                if (fieldIndex == -1)
                {
                    return new string[0];
                }
                // Each NextRecord call decodes a whole record; only the matched column is kept.
                for (int i = 0; i < nb2read; i++)
                {
                    var singlerecord = dbfReader.NextRecord();
                if (singlerecord[fieldIndex] == null)
                {
                    data[i] = "";
                }
                else
                    if (singlerecord[fieldIndex] is string)
                {
                    data[i] = ((string)singlerecord[fieldIndex]).TrimEnd('\0');
                }
                else
                {
                    data[i] = singlerecord[fieldIndex];
                }
            }
        }
        return data;
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.MessageEx());
            return new string[0];
        }
    }

    /// <summary>
    /// Rewrites the .dbf with the fields in fieldsMat and the rows of data, putting rows in the
    /// order of the identifier values already in the file. Returns the number of records written,
    /// or 0 after a message.
    /// </summary>
    public int DbWrite(string identifierField, object[,] fieldsMat, object[,] data)
    {
        LicenseGuard.Ensure();

        data = data.Transpose(CalledFromAPL);
        fieldsMat = fieldsMat.Transpose(CalledFromAPL);

        // Contains on the name array compares exactly, so here identifierField must match the
        // stored name's case, while the search in fieldsMat below ignores case and spaces.
        if (!this.DbFieldNames().Contains(identifierField))
        {
            MessageBox.Show("The field <" + identifierField + "> does not belong to the database!");
            return 0;
        }
        int identifierPos = -1;
        for (int i = 0; i < fieldsMat.GetLength(0); i++)
        {
            if (((string)fieldsMat[i, 0]).Trim().ToLower() == identifierField.Trim().ToLower())
            {
                identifierPos = i;
                break;
            }
        }
        if (identifierPos == -1)
        {
            MessageBox.Show("The new database does not contain a field named <" + identifierField + ">");
            return 0;
        }

        // must re-order lines of data based on the list of identifier values of all records

        // preallocate all matching records
        object[,] data2write = new object[DbNbRecords(), data.GetLength(1)];

        // get the list of identifier values of all records from the actual database
        object identifierValues = DbReadField(identifierField, 0);
        // Identifiers come from the current file, so record order and count follow the existing
        // records, not the input.
        if (identifierValues is object[])
        {
            object[] identifierList = (object[])identifierValues;
            // Input rows are matched to the file's records by identifier value. Row i of
            // data2write takes the input row whose identifier equals record i's, so the input
            // order does not matter. A record with no such row is written empty.
            for (int i = 0; i < identifierList.Length; i++)
            {
                int correspondingRecordLine = -1;
                // String identifiers match only when the input cell holds an equal string.
                if (identifierList[i] is string)
                {
                    string val = (string)identifierList[i];
                    for (int j = 0; j < data.GetLength(0); j++)
                    {
                        if ((string)data[j, identifierPos] == val)
                        {
                            correspondingRecordLine = j; break;
                        }
                    }
                }
                else if (identifierList[i] is int)
                {
                    // Int identifiers are compared after casting the input cell to int, so the
                    // cell must hold a boxed int.
                    int val = (int)identifierList[i];
                    for (int j = 0; j < data.GetLength(0); j++)
                    {
                        if ((int)data[j, identifierPos] == val)
                        {
                            correspondingRecordLine = j; break;
                        }
                    }
                }
                else if (identifierList[i] is double)
                {
                    double val = (double)identifierList[i];
                    for (int j = 0; j < data.GetLength(0); j++)
                    {
                        if (Convert.ToDouble(data[j, identifierPos]) == val)
                        {
                            correspondingRecordLine = j; break;
                        }
                    }
                }
                else
                {
                    // Any other identifier type stops the write before the file is touched.
                    MessageBox.Show("Cannot copy data: the identifier field is not String, Int or Double!");
                    return 0;
                }
                // A record with no matching input row is left as all nulls.
                if (correspondingRecordLine >= 0)
                for (int j = 0; j < data.GetLength(1); j++)
                {
                    data2write[i, j] = data[correspondingRecordLine, j];
                }
            }
        }
        string backupPath = null;
        try
        {
                // Checked after matching but before the file is copied or deleted.
                if (shapeFile == null && shapeFileDef == null)
                {
                    MessageBox.Show("Please first set the <ShapeFileDef> property or use the <LoadShapeFile> method!");
                    return 0;
                }
                string filePath = this.DataFileName;
                var resultFields = ToDBFFields(fieldsMat);
                if (File.Exists(filePath))
                {
                    string copyPath = Path.GetFileNameWithoutExtension(filePath) + " (1).dbf";
                    copyPath = Path.Combine(Path.GetDirectoryName(filePath), copyPath);
                    File.Copy(filePath, copyPath, true);
                    File.Delete(filePath);
                    backupPath = copyPath;
                }

                int recordWritten = 0;
                using (DBFWriter writer = new DBFWriter(filePath))
                {
                    writer.Fields = resultFields;
                    writer.CharEncoding = Encoding.GetEncoding(1252);

                    for (int j = 0; j < data2write.GetLength(0); j++)
                    {
                        object[] recordValues = new object[resultFields.Length];
                        for (int i = 0; i < recordValues.Length; i++)
                        {
                            recordValues[i] = data2write[j, i];
                        }
                        writer.WriteRecord(recordValues);
                        recordWritten++;
                    }
                }
                // Reloads after the writer has closed the file, so the layer sees the rewritten
                // attributes.
                LoadShapeFile(shapeFile);
                return recordWritten;
            }
        catch(Exception ex)
        {
                // Once the file was deleted, a failure puts the backup back, leaving it as it was.
                string filePath = this.DataFileName;
                // Restores only when a backup exists, since a failure before the delete leaves the
                // original in place.
                if (backupPath != null && File.Exists(backupPath))
                {
                    File.Copy(backupPath, filePath, true);
                }
                MessageBox.Show(ex.MessageEx());
            }
        return 0;
    }

    /// <summary>
    /// Asks for a path, flushes pinLock, then exports. A cancelled dialog gives an empty name, and
    /// nothing is written.
    /// </summary>
    public void ExportToPDF()
    {
        LicenseGuard.Ensure();

        String fileName = PromptForFileName("pdf");
        pinLock.Flush();
        if (mapControl1 != null && fileName != "")
            mapControl1.ExportToPdf(fileName);
    }

    /// <summary>
    /// Reconfigures the shared saveFileDialog1 on each call. The filter shows only ext, for example
    /// "pdf Files (*.pdf)|*.pdf", and overwriting asks for confirmation. Returns the chosen path,
    /// or an empty string on Cancel.
    /// </summary>
    private string PromptForFileName(string ext)
    {
        saveFileDialog1.AddExtension = true;
        saveFileDialog1.CheckPathExists = true;
        saveFileDialog1.DefaultExt = ext;
        saveFileDialog1.Filter = ext + " Files (*." + ext + ")|*." + ext;
        saveFileDialog1.OverwritePrompt = true;
        saveFileDialog1.RestoreDirectory = false;
        saveFileDialog1.SupportMultiDottedExtensions = false;
        if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
            return "";
        else
            return saveFileDialog1.FileName;
    }

    /// <summary>
    /// Same flow as ExportToPDF, writing a PNG image of the map.
    /// </summary>
    public void ExportToPNG()
    {
        LicenseGuard.Ensure();

        String fileName = PromptForFileName("png");
        pinLock.Flush();
        if (mapControl1 != null && fileName != "")
            mapControl1.ExportToImage(fileName, DevExpress.Drawing.DXImageFormat.Png);
    }

    /// <summary>
    /// Same flow as ExportToPDF, writing an RTF document.
    /// </summary>
    public void ExportToRTF()
    {
        LicenseGuard.Ensure();

        String fileName = PromptForFileName("rtf");
        pinLock.Flush();
        if (mapControl1 != null && fileName != "")
            mapControl1.ExportToRtf(fileName);
    }
}
