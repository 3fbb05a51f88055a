/*
 * Provides the map control's helper routines and the help texts it hands to APL callers.
 * LoadShapeFile resolves a shapefile name, builds a Windows-1252 ShapefileDataAdapter through
 * CreateData (adding a .prj-based or UTM-based coordinate system when asked), then attaches it to
 * the map layer. DbRead and DbExistingFields open the current .dbf file through DataFileName, and
 * ToDBFFields turns a name/type/length/decimals matrix into DBF field definitions. GetAllCities
 * relies on GetCities and GetCountries having filled the shared Cities and Countries lists, which
 * are loaded lazily from CSV files in FilesFolder. The Doc methods return fixed help strings
 * passed through ConvertAPLChars.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraMap;

namespace WELROFEN.MapsDXNet;

public partial class MapsDXNet : EmbeddableUserControl, IMapsDXNet, IProvideClassInfo
{
	/// <summary>
	/// Tests whether a client-area point lies on the map legend by asking the control for hit
	/// information at that point.
	/// </summary>
	private bool IsLegendAt(Point p)
	{
		MapHitInfo hit = mapControl1.CalcHitInfo(p);
		// The null checks short-circuit, so a point with no hit information, or no UI element
		// under it, yields false rather than throwing.
		return hit != null && hit.UiHitInfo != null && hit.UiHitInfo.HitElement == MapHitUiElementType.Legend;
	}

	// Returns the coordinate system read from the .prj file of the shapefile,
	// otherwise UTM zone 31 (northern hemisphere)
	private static SourceCoordinateSystem CartesianSystemFor(ShapefileDataAdapter shapeAdapter)
	{
		// Any exception here, such as a missing FileUri or an unreadable .prj file, is swallowed,
		// and the UTM fallback below is used instead.
		try
		{
			// The .prj path is the shapefile path with its extension replaced, e.g.
			// C:\maps\Countries.shp gives C:\maps\Countries.prj.
			string prjFile = Path.ChangeExtension(shapeAdapter.FileUri.LocalPath, ".prj");
			if (File.Exists(prjFile))
			{
				SourceCoordinateSystem system = ShapefileDataAdapter.LoadPrjFile(new Uri(prjFile));
				// A .prj that loads but yields no coordinate system also falls through to the UTM
				// default.
				if (system != null)
					return system;
			}
		}
		catch
		{
		}
		// A fresh fallback system and converter are built on each call, so adapters never share
		// one converter instance.
		return new CartesianSourceCoordinateSystem
		{
			CoordinateConverter = new UTMCartesianToGeoConverter(31, Hemisphere.North)
		};
	}

	/// <summary>
	/// Builds the data adapter for a shapefile, stores it in the shared adapter field and returns
	/// that same instance; attribute text is decoded with code page 1252, and only the cartesian
	/// case gets an explicit source coordinate system.
	/// </summary>
	private MapDataAdapterBase CreateData(string fileName, bool cartesian)
	{
		// fileName is resolved against the DLL's full file name, so the DLL name is replaced and
		// the shapefile is looked up in the DLL's folder. For example,
		// ...\lc.mapsdxnet\WELROFEN.MapsDXNet.dll and "Countries.shp" give
		// ...\lc.mapsdxnet\Countries.shp.
		Uri uri = new Uri(Path.Combine(FilesFolder, Path.GetFileName(AssemblyName)));
		// When cartesian is false, SourceCoordinateSystem is left at the adapter's default.
		if (cartesian)
		{
			adapter = new ShapefileDataAdapter { FileUri = new Uri(uri, fileName), DefaultEncoding = Encoding.GetEncoding(1252) };
			// FileUri must already be set at this point, because CartesianSystemFor derives the
			// .prj path from it.
			adapter.SourceCoordinateSystem = CartesianSystemFor(adapter);
		}
		else
		{
			adapter = new ShapefileDataAdapter { FileUri = new Uri(uri, fileName), DefaultEncoding = Encoding.GetEncoding(1252) };
		}
		return adapter;
	}

	/// <summary>
	/// Reads only the header field definitions of the current .dbf file; the reader is disposed
	/// before the array is returned.
	/// </summary>
	private DotNetDBF.DBFField[] DbExistingFields()
	{
		DotNetDBF.DBFField[] fields;
		// The using block closes the .dbf file even if reading the field list throws.
		using (DotNetDBF.DBFReader dbfReader = new DotNetDBF.DBFReader(DataFileName))
		{
			fields = dbfReader.Fields;
		}
		return fields;
	}

	// Returns the data of the .dbf data file of the current shape file as a matrix:
	// optionally a first row of field names, then one row per record (nbRecords records, all records if 0)
	public object[,] DbRead(int nbRecords, bool isColHeaders, bool calledFromAPL)
	{
		using (DotNetDBF.DBFReader dbfReader = new DotNetDBF.DBFReader(DataFileName))
		{
			// The encoding is set before any record is read, so string values are decoded as
			// Windows-1252, the same as the header names below.
			dbfReader.CharEncoding = Encoding.GetEncoding(1252);
			DotNetDBF.DBFField[] fields = dbfReader.Fields;
			// A count of 0 means all records, and a count larger than the file is clipped to it;
			// e.g. nbRecords 5 with 3 records reads 3, and nbRecords 0 with 10 records reads 10.
			int nbRowsToRead = nbRecords == 0 ? dbfReader.RecordCount : Math.Min(nbRecords, dbfReader.RecordCount);
			int firstRecordRow = isColHeaders ? 1 : 0;

			// Adds one row for the header line when requested, e.g. 10 records with headers give
			// an 11-row matrix whose record k lands in row k (1-based).
			nbRowsToRead += firstRecordRow;
			object[,] dbRead = new object[nbRowsToRead, fields.Length];

			// Put column headers in row 0
			if (isColHeaders)
			{
				for (int j = 0; j < fields.Length; j++)
				{
					// Field names are stored as fixed-size byte arrays padded with NUL bytes; they
					// are decoded with code page 1252 and the padding is trimmed.
					dbRead[0, j] = Encoding.GetEncoding(1252).GetString(fields[j].fieldName).TrimEnd('\0');
				}
			}

			// Put field values
			for (int i = firstRecordRow; i < nbRowsToRead; i++)
			{
				// NextRecord is called once per row in sequence, so the rows hold the first
				// records of the file in file order.
				object[] record = dbfReader.NextRecord();
				for (int j = 0; j < record.Length; j++)
				{
					// Null values become empty strings and NUL padding is stripped from strings,
					// so the returned matrix contains no null cells.
					if (record[j] == null)
						dbRead[i, j] = "";
					else if (record[j] is string)
						dbRead[i, j] = ((string)record[j]).TrimEnd('\0');
					else
						dbRead[i, j] = record[j];
				}
			}

			// The matrix goes through the Transpose extension with the calledFromAPL flag, so the
			// shape the caller receives depends on that flag.
			return dbRead.Transpose(calledFromAPL);
		}
	}

	/// <summary>
	/// Matching ignores case and surrounding blanks, e.g. " BottomLeft " gives BottomLeft;
	/// "topright" and any unrecognised text both give TopRight, and a null argument throws at Trim.
	/// </summary>
	public LegendAlignment GetLegendAlignment(string alignment)
	{
		return alignment.Trim().ToLower() switch
		{
			"bottomcenter" => LegendAlignment.BottomCenter,
			"bottomleft" => LegendAlignment.BottomLeft,
			"bottomright" => LegendAlignment.BottomRight,
			"middleleft" => LegendAlignment.MiddleLeft,
			"middleright" => LegendAlignment.MiddleRight,
			"topcenter" => LegendAlignment.TopCenter,
			"topleft" => LegendAlignment.TopLeft,
			"topright" => LegendAlignment.TopRight,
			_ => LegendAlignment.TopRight,
		};
	}

	/// <summary>
	/// Returns one row per matching city with the columns country, town, latitude and longitude;
	/// the CSV caches are filled first.
	/// </summary>
	public object[,] GetAllCities(string partialName)
	{
		GetCities();
		GetCountries();
		// A blank or all-space partialName returns every cached city. Otherwise, Contains does a
		// case-sensitive match against the untrimmed text, e.g. "San" matches "San Francisco" but
		// "san" does not.
		var cities = partialName.Trim() == ""
			? Cities
			: Cities.Where(c => c.Town.Contains(partialName)).ToList();

		// When nothing matches, the result is a 0-by-4 matrix rather than null.
		var result = new object[cities.Count, 4];

		for (int i = 0; i < cities.Count; i++)
		{
			result[i, 0] = cities[i].Country;
			result[i, 1] = cities[i].Town;
			result[i, 2] = cities[i].Latitude;
			result[i, 3] = cities[i].Longitude;
		}

		return result;
	}

	/// <summary>
	/// Loads countries.csv only while the list is empty, so later calls reuse the cache, but an
	/// empty file is reread on every call; a missing file raises its exception to the caller.
	/// </summary>
	private void GetCountries()
	{
		if (Countries.Count == 0)
		{
			var path = Path.Combine(FilesFolder, "countries.csv");
			// Distinct drops lines that are exactly equal before parsing, so duplicates that
			// differ only in spacing or case are kept.
			Countries = File.ReadAllLines(path).Distinct().Select(v => Country.FromCsv(v)).ToList();
		}
	}

	/// <summary>
	/// Same lazy loading as GetCountries, applied to cities.csv and the shared Cities list.
	/// </summary>
	private void GetCities()
	{
		if (Cities.Count == 0)
		{
			var path = Path.Combine(FilesFolder, "cities.csv");
			Cities = File.ReadAllLines(path).Distinct().Select(v => City.FromCsv(v)).ToList();
		}
	}

	// Loads a shapefile into the map layer
	public void LoadShapeFile(ShapeFile shapeFile)
	{
		// A bare name is turned into a relative file name, which CreateData resolves against the
		// DLL folder, e.g. Countries becomes Countries.shp.
		string fileName = shapeFile.Name + ".shp";

		bool cartesian = shapeFile.Cartesian;

		// Fit all the shapes on the map as soon as the data is loaded
		VectorItemsLayer layer = fitLayer = MapLayer;
		// Removing the handler before adding it keeps repeated loads from attaching it more than
		// once; removing a handler that is not attached does nothing.
		layer.DataLoaded -= Layer_DataLoaded;
		layer.DataLoaded += Layer_DataLoaded;
		// Data is assigned only after the handler is attached, so the load-completed event for
		// this data reaches Layer_DataLoaded.
		layer.Data = CreateData(fileName, cartesian);

		// Shape titles are made visible on every load, whatever the previous setting was.
		layer.ShapeTitlesVisibility = VisibilityMode.Visible;
	}

	/// <summary>
	/// Each input row is name, type, length and decimal count. The type is matched
	/// case-insensitively after trimming, e.g. {"POP", "Numeric", 10, 0} gives a Numeric field of
	/// length 10 with 0 decimals.
	/// </summary>
	DotNetDBF.DBFField[] ToDBFFields(object[,] fields)
	{
		var dbfFields = new DotNetDBF.DBFField[fields.GetLength(0)];
		for (int i = 0; i < dbfFields.Length; i++)
		{
			// Column 1 must hold a string; any other value throws an InvalidCastException at this
			// cast.
			switch (((string)fields[i, 1]).Trim().ToLower())
			{
				case "autoincrement":
					// Autoincrement fields get a fixed decimal count of 0, and column 3 is
					// ignored.
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Autoincrement, (int)fields[i, 2], 0);
					break;
				case "binary":
					// Convert.ToInt32 accepts any numeric box here, such as a double coming from
					// APL, whereas the (int) casts used for other types need a boxed int.
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Binary, Convert.ToInt32(fields[i, 2]));
					break;
				case "char":
					// Char, Date and Timestamp use the length-only constructor, so column 3 is not
					// read for them.
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Char, (int)fields[i, 2]);
					break;
				case "date":
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Date, (int)fields[i, 2]);
					break;
				case "double":
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Double, (int)fields[i, 2], (int)fields[i, 3]);
					break;
				case "float":
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Float, (int)fields[i, 2], (int)fields[i, 3]);
					break;
				case "logical":
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Logical, Convert.ToInt32(fields[i, 2]));
					break;
				case "long":
					// For Long, the length must be a boxed int while the decimal count goes
					// through Convert.ToInt32.
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Long, (int)fields[i, 2], Convert.ToInt32(fields[i, 3]));
					break;
				case "numeric":
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Numeric, (int)fields[i, 2], (int)fields[i, 3]);
					break;
				case "timestamp":
					dbfFields[i] = new DotNetDBF.DBFField((string)fields[i, 0], DotNetDBF.NativeDbType.Timestamp, (int)fields[i, 2]);
					break;
				default:
					// After the message box, the entry for an unknown type stays null in the
					// returned array, and the loop goes on to the next row.
					MessageBox.Show("Field type: " + fields[i, 1] + " not found!\nChange the ToDBFields method!");
					break;
			}
		}
		return dbfFields;
	}

	#region Documentation

	/// <summary>
	/// Every Doc method in this region returns a fixed verbatim help text passed through the
	/// ConvertAPLChars extension before it is returned.
	/// </summary>
	public string AssemblyNameDoc()
	{
			return @"The readonly AssemblyName property returns the full file name of the WELROFEN.MapsDXNet.dll
currently in use

Syntax:    asmName←'maps'⎕wi'xAssemblyName'
or:        asmName←'ff.maps'⎕wi'*xAssemblyName'
Type:      string

asmName:   the full file name of the WELROFEN.MapsDXNet.dll in use (the folder is returned
           in lower case)

Note:      the map files (.shp, .dbf, .shx), Cities.csv and Countries.csv are read from
           the same folder

Example:
      'maps'⎕wi'xAssemblyName'
c:\users\jdoe\appdata\local\examplesoft\lc.mapsdxnet\WELROFEN.MapsDXNet.dll

See Also:
    AssemblyPath
    FilesFolder
    RegisteredDll
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for AssemblyPath, which is documented as being returned in lower case without a
	/// final backslash.
	/// </summary>
	public string AssemblyPathDoc()
	{
			return @"The readonly AssemblyPath property returns the folder of the WELROFEN.MapsDXNet.dll
currently in use

Syntax:    path←'maps'⎕wi'xAssemblyPath'
or:        path←'ff.maps'⎕wi'*xAssemblyPath'
Type:      string

path:      the folder of the WELROFEN.MapsDXNet.dll in use, in lower case, without
           a final \

Example:
      'maps'⎕wi'xAssemblyPath'
c:\users\jdoe\appdata\local\examplesoft\lc.mapsdxnet

See Also:
    AssemblyName
    FilesFolder
    RegisterFolder
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for AvailableMaps: the .shp names found in the DLL folder, given without their
	/// extension and usable with LoadShapeFile.
	/// </summary>
	public string AvailableMapsDoc()
	{
			return @"The readonly AvailableMaps property returns the list of the maps delivered with
WELROFEN.MapsDXNet: the names of the .shp files found in the folder of the DLL

Syntax:    maps←'maps'⎕wi'xAvailableMaps'
or:        maps←'ff.maps'⎕wi'*xAvailableMaps'
Type:      string[]

maps:      a nested vector of strings: the names of the available maps (without
           the .shp extension); use one of them with the LoadShapeFile method

Example:
      ⍴'maps'⎕wi'xAvailableMaps'
13
      ⊃'maps'⎕wi'xAvailableMaps'
Africa
Australia
Countries
Eurasia
Europe
FranceAnciennesRegions
FranceDepartements
FranceRegions
NorthAmerica
SouthAmerica
Top10LargestCountries
USA
USACounties

See Also:
    Maps
    LoadShapeFile
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for CalledFromAPL; it lists the matrix-exchanging members whose arguments and
	/// results depend on this flag, which DbRead passes on to Transpose.
	/// </summary>
	public string CalledFromAPLDoc()
	{
			return @"The CalledFromAPL property tells WELROFEN.MapsDXNet whether it is used from APL+Win or APL64.
It is 1 by default: if you use WELROFEN.MapsDXNet from APL, never change this property!

Syntax:    bool←'maps'⎕wi'xCalledFromAPL'
           'maps'⎕wi'xCalledFromAPL'bool
or:        bool←'ff.maps'⎕wi'*xCalledFromAPL'
           'ff.maps'⎕wi'*xCalledFromAPL'bool
Type:      bool

bool:      a boolean scalar (1=used from APL, 0=used from another language)

Note:      when this property is 1, the matrices exchanged with APL (arguments and results
           of DbRead, DbFields, DbAddFields, DbWrite, AddPushPins, GetCodeForCountry and of
           the MouseUp event) are transposed, so that APL sees them with one row per record

Example:
      'maps'⎕wi'xCalledFromAPL'
1
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for CenterPoint: a latitude-longitude pair that, being a double[], must be set as
	/// a single parenthesised vector.
	/// </summary>
	public string CenterPointDoc()
	{
			return @"The CenterPoint property lets you get or set the current map center point

Syntax:    point←'maps'⎕wi'xCenterPoint'
           'maps'⎕wi'xCenterPoint'point
or:        point←'ff.maps'⎕wi'*xCenterPoint'
           'ff.maps'⎕wi'*xCenterPoint'point
Type:      double[]

point:     a 2-element numeric vector: the latitude and the longitude of the map
           center point

Notes:
1.         the property type being double[], you must provide a single argument
           when you set this property.  Therefore you can't write:

           'maps'⎕wi'xCenterPoint'40 2

           You must write instead:

           'maps'⎕wi'xCenterPoint'(40 2)

2.         as a result of setting this property, the map moves so that its
           center point becomes the one you have specified
3.         the default value is 0 0

Example:
      'maps'⎕wi'xCenterPoint'
0 0
      'maps'⎕wi'XGoToCity' 'US' 'San Francisco'12
      'maps'⎕wi'xCenterPoint'
37.7312 ¯122.3826
      'maps'⎕wi'xCenterPoint'(48.85 2.35)

See Also:
    GoTo
    ZoomLevel
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for DataFileName, the .dbf file that DbRead and DbExistingFields open; the text
	/// states it is empty until a shape file is loaded.
	/// </summary>
	public string DataFileNameDoc()
	{
			return @"The DataFileName property returns the full path name of the .dbf data file associated
with the currently loaded shape file

Syntax:    dataFileName←'maps'⎕wi'xDataFileName'
or:        dataFileName←'ff.maps'⎕wi'*xDataFileName'
Type:      string

dataFileName:  the full path name of the current .dbf data file

Notes:
1.         this property returns an empty vector if no shape file has been loaded yet
           (LoadShapeFile method or ShapeFileDef property)
2.         the property can be set (kept for compatibility), but the value read is
           always the .dbf file which has the name of the current shape file

Example:
      ⍴'maps'⎕wi'xDataFileName'
0
      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0
      'maps'⎕wi'xDataFileName'
C:\Users\Jdoe\AppData\Local\ExampleSoft\WELROFEN.MapsDXNet\countries.dbf

See Also:
    LoadShapeFile
    ShapeFileName
    ShapeFileDef
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for the Events list, given with the APL event names.
	/// </summary>
	public string EventsDoc()
	{
			return @"The readonly Events property returns the list of the COM events of WELROFEN.MapsDXNet

Syntax:    events←'maps'⎕wi'xEvents'
or:        events←'ff.maps'⎕wi'*xEvents'
Type:      string[]

events:    a nested vector of strings: the event names, as used in APL

Example:
      'maps'⎕wi'xEvents'
 onXClick onXMouseUp

See Also:
    Methods
    Properties
    Click
    MouseUp
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for Maps, documented as the same list as AvailableMaps.
	/// </summary>
	public string MapsDoc()
	{
			return @"The readonly Maps property returns the list of the maps delivered with WELROFEN.MapsDXNet:
the names of the .shp files found in the folder of the DLL (same as AvailableMaps)

Syntax:    maps←'maps'⎕wi'xMaps'
or:        maps←'ff.maps'⎕wi'*xMaps'
Type:      string[]

maps:      a nested vector of strings: the names of the available maps (without
           the .shp extension)

Example:
      ⍴'maps'⎕wi'xMaps'
13
      4↑'maps'⎕wi'xMaps'
 Africa Australia Countries Eurasia

See Also:
    AvailableMaps
    LoadShapeFile
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for MessageBoxCaption, the title used by the control's message boxes.
	/// </summary>
	public string MessageBoxCaptionDoc()
	{
			return @"The MessageBoxCaption property lets you get or set the text displayed in the title bar
of the message boxes displayed by the map control

Syntax:    caption←'maps'⎕wi'xMessageBoxCaption'
           'maps'⎕wi'xMessageBoxCaption'caption
or:        caption←'ff.maps'⎕wi'*xMessageBoxCaption'
           'ff.maps'⎕wi'*xMessageBoxCaption'caption
Type:      string

caption:   the text to display in the title bar of the message boxes

Note:      the default value is WELROFEN.MapsDXNet v followed by the version number

Example:
      'maps'⎕wi'xMessageBoxCaption'
WELROFEN.MapsDXNet v2.02
      'maps'⎕wi'xMessageBoxCaption' 'MyApp vX.X Error'
      'maps'⎕wi'xMessageBoxCaption'
MyApp vX.X Error

See Also:
    RestoreDataFile
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for the Methods list, which is documented as including these Doc methods
	/// themselves.
	/// </summary>
	public string MethodsDoc()
	{
			return @"The readonly Methods property returns the list of the COM methods of WELROFEN.MapsDXNet

Syntax:    methods←'maps'⎕wi'xMethods'
or:        methods←'ff.maps'⎕wi'*xMethods'
Type:      string[]

methods:   a nested vector of strings: the method names, as used in APL (the Doc methods
           which return the help text of each property, method and event included)

Example:
      ⍴'maps'⎕wi'xMethods'
138
      5↑'maps'⎕wi'xMethods'
 XAbout XAboutDoc XActivate XActivateDoc XAddBubbleLayer

See Also:
    Events
    Properties
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ShapeFileName, the full path of the loaded .shp file.
	/// </summary>
	public string ShapeFileNameDoc()
	{
			return @"The readonly ShapeFileName property returns the full path name of the .shp shape file
currently loaded in the map control

Syntax:    shapeFileName←'maps'⎕wi'xShapeFileName'
or:        shapeFileName←'ff.maps'⎕wi'*xShapeFileName'
Type:      string

shapeFileName:  the full path name of the current .shp shape file

Note:      this property returns an empty vector if no shape file has been loaded yet
           (LoadShapeFile method or ShapeFileDef property)

Example:
      ⍴'maps'⎕wi'xShapeFileName'
0
      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0
      'maps'⎕wi'xShapeFileName'
C:\Users\Jdoe\AppData\Local\ExampleSoft\WELROFEN.MapsDXNet\countries.shp

See Also:
    DataFileName
    LoadShapeFile
    ShapeFileDef
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ShowCoordinates; this and the following Show... texts describe boolean
	/// visibility flags for parts of the navigation panel.
	/// </summary>
	public string ShowCoordinatesDoc()
	{
			return @"The ShowCoordinates property lets you get or set whether the coordinates are displayed
in the navigation panel

Syntax:    visible←'maps'⎕wi'xShowCoordinates'
           'maps'⎕wi'xShowCoordinates'visible
or:        visible←'ff.maps'⎕wi'*xShowCoordinates'
           'ff.maps'⎕wi'*xShowCoordinates'visible
Type:      bool

visible:   a boolean scalar (1=the coordinates are displayed, 0=they are hidden)

Note:      the default value is 1

Example:
      'maps'⎕wi'xShowCoordinates'
1
      'maps'⎕wi'xShowCoordinates'0

See Also:
    ShowKilometersScale
    ShowMilesScale
    ShowNavPanel
    ShowScrollButtons
    ShowZoomTrackbar
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ShowKilometersScale, a visibility flag documented with a default of 1.
	/// </summary>
	public string ShowKilometersScaleDoc()
	{
			return @"The ShowKilometersScale property lets you get or set whether the kilometers scale is
displayed in the navigation panel

Syntax:    visible←'maps'⎕wi'xShowKilometersScale'
           'maps'⎕wi'xShowKilometersScale'visible
or:        visible←'ff.maps'⎕wi'*xShowKilometersScale'
           'ff.maps'⎕wi'*xShowKilometersScale'visible
Type:      bool

visible:   a boolean scalar (1=the kilometers scale is displayed, 0=it is hidden)

Note:      the default value is 1

Example:
      'maps'⎕wi'xShowKilometersScale'
1
      'maps'⎕wi'xShowKilometersScale'0

See Also:
    ShowCoordinates
    ShowMilesScale
    ShowNavPanel
    ShowScrollButtons
    ShowZoomTrackbar
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ShowMilesScale, a visibility flag documented with a default of 1.
	/// </summary>
	public string ShowMilesScaleDoc()
	{
			return @"The ShowMilesScale property lets you get or set whether the miles scale is displayed
in the navigation panel

Syntax:    visible←'maps'⎕wi'xShowMilesScale'
           'maps'⎕wi'xShowMilesScale'visible
or:        visible←'ff.maps'⎕wi'*xShowMilesScale'
           'ff.maps'⎕wi'*xShowMilesScale'visible
Type:      bool

visible:   a boolean scalar (1=the miles scale is displayed, 0=it is hidden)

Note:      the default value is 1

Example:
      'maps'⎕wi'xShowMilesScale'
1
      'maps'⎕wi'xShowMilesScale'0

See Also:
    ShowCoordinates
    ShowKilometersScale
    ShowNavPanel
    ShowScrollButtons
    ShowZoomTrackbar
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ShowNavPanel, which controls the panel that the other Show... flags act on.
	/// </summary>
	public string ShowNavPanelDoc()
	{
			return @"The ShowNavPanel property lets you get or set whether the navigation panel is displayed
at the bottom of the map

Syntax:    visible←'maps'⎕wi'xShowNavPanel'
           'maps'⎕wi'xShowNavPanel'visible
or:        visible←'ff.maps'⎕wi'*xShowNavPanel'
           'ff.maps'⎕wi'*xShowNavPanel'visible
Type:      bool

visible:   a boolean scalar (1=the navigation panel is displayed, 0=it is hidden)

Note:      the default value is 1

Example:
      'maps'⎕wi'xShowNavPanel'
1
      'maps'⎕wi'xShowNavPanel'0

See Also:
    ShowCoordinates
    ShowKilometersScale
    ShowMilesScale
    ShowScrollButtons
    ShowZoomTrackbar
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ShowScrollButtons, a visibility flag documented with a default of 1.
	/// </summary>
	public string ShowScrollButtonsDoc()
	{
			return @"The ShowScrollButtons property lets you get or set whether the scroll buttons are
displayed in the navigation panel

Syntax:    visible←'maps'⎕wi'xShowScrollButtons'
           'maps'⎕wi'xShowScrollButtons'visible
or:        visible←'ff.maps'⎕wi'*xShowScrollButtons'
           'ff.maps'⎕wi'*xShowScrollButtons'visible
Type:      bool

visible:   a boolean scalar (1=the scroll buttons are displayed, 0=they are hidden)

Note:      the default value is 1

Example:
      'maps'⎕wi'xShowScrollButtons'
1
      'maps'⎕wi'xShowScrollButtons'0

See Also:
    ShowCoordinates
    ShowKilometersScale
    ShowMilesScale
    ShowNavPanel
    ShowZoomTrackbar
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ShowZoomTrackbar, a visibility flag documented with a default of 1.
	/// </summary>
	public string ShowZoomTrackbarDoc()
	{
			return @"The ShowZoomTrackbar property lets you get or set whether the zoom trackbar is displayed
in the navigation panel

Syntax:    visible←'maps'⎕wi'xShowZoomTrackbar'
           'maps'⎕wi'xShowZoomTrackbar'visible
or:        visible←'ff.maps'⎕wi'*xShowZoomTrackbar'
           'ff.maps'⎕wi'*xShowZoomTrackbar'visible
Type:      bool

visible:   a boolean scalar (1=the zoom trackbar is displayed, 0=it is hidden)

Note:      the default value is 1

Example:
      'maps'⎕wi'xShowZoomTrackbar'
1
      'maps'⎕wi'xShowZoomTrackbar'0

See Also:
    ShowCoordinates
    ShowKilometersScale
    ShowMilesScale
    ShowNavPanel
    ShowScrollButtons
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for the Properties list, given with the APL property names and their x prefix.
	/// </summary>
	public string PropertiesDoc()
	{
			return @"The readonly Properties property returns the list of the COM properties of WELROFEN.MapsDXNet

Syntax:    properties←'maps'⎕wi'xProperties'
or:        properties←'ff.maps'⎕wi'*xProperties'
Type:      string[]

properties:  a nested vector of strings: the property names, as used in APL

Example:
      ⍴'maps'⎕wi'xProperties'
34
      5↑'maps'⎕wi'xProperties'
 xAssemblyName xAssemblyPath xAvailableMaps xBubbleChartLegendVisible xCalledFromAPL

See Also:
    Events
    Methods
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for Version; the doubled quotes in the verbatim string produce single quote
	/// characters in the returned text.
	/// </summary>
	public string VersionDoc()
	{
			return @"The readonly Version property returns the version number of the WELROFEN.MapsDXNet.dll in use

Syntax:    version←'maps'⎕wi'xVersion'
or:        version←'ff.maps'⎕wi'*xVersion'
Type:      string

version:   the version number of WELROFEN.MapsDXNet.dll

Notes:
1.         to avoid a conflict with the APL+Win standard ""version"" property
           be sure to use the x prefix
2.         the result is a string
3.         this property needs no licence key

Example:
      'maps'⎕wi'xVersion'
2.02
      ⍴'maps'⎕wi'xVersion'
4

See Also:
    About
    RegisteredDll
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for zHandle, documented as 0 until the control has been given a window, for
	/// example by EmbedIn.
	/// </summary>
	public string zHandleDoc()
	{
			return @"The readonly zHandle property returns the Windows handle of the map control

Syntax:    handle←'maps'⎕wi'xzHandle'
or:        handle←'ff.maps'⎕wi'*xzHandle'
Type:      int

handle:    the Windows handle of the map control, or 0 as long as the control has not
           been placed in a form

Note:      the control gets its window with the EmbedIn method (or at once when it is
           created the way of the former ActiveX control, as a child of an APL form)

Example:
      'maps'⎕wi'xzHandle'
0
      'maps'⎕wi'XEmbedIn'hwnd 0 0 560 880
      'maps'⎕wi'xzHandle'
984210

See Also:
    EmbedIn
".ConvertAPLChars();
	}

	/// <summary>
	/// Help text for ZoomLevel, a floating-point level where larger values zoom closer.
	/// </summary>
	public string ZoomLevelDoc()
	{
			return @"The ZoomLevel property lets you get or set the current map zoom level

Syntax:    zoomLevel←'maps'⎕wi'xZoomLevel'
           'maps'⎕wi'xZoomLevel'zoomLevel
or:        zoomLevel←'ff.maps'⎕wi'*xZoomLevel'
           'ff.maps'⎕wi'*xZoomLevel'zoomLevel
Type:      double

zoomLevel: a floating point number: the zoom level (the larger, the closer)

Note:      the default zoom level is 2.11

Example:
      'maps'⎕wi'xZoomLevel'
2.11
      'maps'⎕wi'xZoomLevel'5.5
      'maps'⎕wi'xZoomLevel'
5.5

See Also:
    CenterPoint
    GoTo
".ConvertAPLChars();
	}
	#endregion
}
