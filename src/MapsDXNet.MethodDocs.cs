/*
 * Supplies the help text for members of the map control, one method per member, with each method's
 * name being the member's name followed by Doc. Each method returns a fixed, multi-line verbatim
 * string that gives the member's APL syntax through ⎕wi, its arguments, notes, a sample session
 * and, for most entries, related members. Every method is an expression body that passes its
 * literal to ConvertAPLChars and returns what that call yields. The conversion therefore runs
 * again on every call, and nothing is cached. The methods take no arguments, share no state and
 * need no order of calls.
 */
namespace WELROFEN.MapsDXNet;

public partial class MapsDXNet : EmbeddableUserControl, IMapsDXNet, IProvideClassInfo
{
	/// <summary>
	/// The literal is verbatim, so the text keeps its line breaks, the blanks that line up its
	/// columns and its APL glyphs exactly as typed. Re-indenting these source lines therefore
	/// changes the returned help. Property entries like this one use a lowercase x before the name,
	/// as in xZoomToFit, while method entries use a capital X. Note 1 uses the smaller change: a
	/// form that becomes twice as wide but only one and a half times as tall shows a zoomed map 1.5
	/// times as large, so nothing visible is pushed out.
	/// </summary>
	public string ZoomToFitDoc() => @"The ZoomToFit property lets you get or set whether the map should be zoomed to fit
the map control again each time the control is resized

Syntax:    zoomToFit←'maps'⎕wi'xZoomToFit'
           'maps'⎕wi'xZoomToFit'zoomToFit
or:        zoomToFit←'ff.maps'⎕wi'*xZoomToFit'
           'ff.maps'⎕wi'*xZoomToFit'zoomToFit
Type:      bool

zoomToFit: a boolean scalar (1=always zoom the map to fit the control, 0=make the
           map grow or shrink with the control)

Notes:
1.         the default value is 0: when the form is resized, the map grows or shrinks
           with it: as long as it was not zoomed nor moved, it is fitted again into
           the free space of the new size (beside the legend); once it was zoomed or
           moved, it is zoomed in proportion (a form twice as large shows the same
           map twice as large; when the width and the height change differently,
           the smaller change is used, so that what was visible stays visible);
           going back to the former size gives back the former map
2.         whatever the value, a shape file is fitted to the control once, when it is
           loaded and the control is on screen: the map fills the free space of the
           control, beside the legend and above the navigation panel
3.         with 1, each time the control is resized (the form resized, XMove) the
           map is zoomed again to fit the shapes of the loaded shape file: a zoom
           or move made before is then lost; nothing happens with 1 when no shape
           file is loaded (OpenStreetMap only)

Example:
      'maps'⎕wi'xZoomToFit'
0
      'maps'⎕wi'xZoomToFit'1

See Also:
    ZoomLevel
    Move
".ConvertAPLChars();

	/// <summary>
	/// The text lists what the About box shows and how each licence case reads there. With no end
	/// date the remaining days read unlimited, and Licensed to shows the customer's name, a trial
	/// notice, or (no licence key). It also says the method needs no licence key and that APL waits
	/// until the box is closed. The literal includes the © sign, which the verbatim string carries
	/// unchanged.
	/// </summary>
	public string AboutDoc() => @"The About method displays an About... MessageBox showing the WELROFEN.MapsDXNet.dll
product name, its version number, the copyright (© Galnobex Consulting), who it is licensed
to (Licensed to:), the status of its licence, the remaining days of the licence and the full
path of the registered DLL

Syntax:    'maps'⎕wi'XAbout'
or:        'ff.maps'⎕wi'*XAbout'

Notes:
1.         APL continues when the user has closed the MessageBox
2.         this method needs no licence key
3.         the remaining days show as: unlimited, when the licence key has no end date
4.         Licensed to: shows the customer's name held in the licence key, or: 30-day trial
           during the free trial, or: (no licence key)

Example:
      'maps'⎕wi'XAbout'

See Also:
    DaysRemaining
    RegisteredDll
    Status
    Version
".ConvertAPLChars();

	/// <summary>
	/// This entry has one plain Note rather than numbered notes. Its example loads a shape file
	/// with the arguments 'Europe'1 0 before adding the mini map. It refers only to
	/// ConnectToOpenStreetMap, since the mini map also relies on the OpenStreetMap tiles and so on
	/// Internet access.
	/// </summary>
	public string AddMiniMapDoc() => @"The AddMiniMap method displays a mini map in the top left corner of the map, making it
much easier to scroll to the part of the map you want to inspect

Syntax:    'maps'⎕wi'XAddMiniMap'
or:        'ff.maps'⎕wi'*XAddMiniMap'

Note:      the mini map shows the OpenStreetMap map tiles (Internet access needed)

Example:
      'maps'⎕wi'XLoadShapeFile' 'Europe'1 0
      'maps'⎕wi'XAddMiniMap'

See Also:
    ConnectToOpenStreetMap
".ConvertAPLChars();

	/// <summary>
	/// The C# Syntax line gives the .NET signature next to the two APL call forms, with arguments
	/// in the order latitude, longitude, tooltip. In the example, 48.85 is the latitude and 2.35
	/// the longitude. Three pieces joined by ⎕tclf give a three-line tooltip, and an empty string
	/// gives none.
	/// </summary>
	public string AddPushPinDoc() => @"The AddPushPin method adds a new push pin to the map at the specified latitude and
longitude

Syntax:    'maps'⎕wi'XAddPushPin'latitude longitude tooltipText
or:        'ff.maps'⎕wi'*XAddPushPin'latitude longitude tooltipText
C# Syntax: void AddPushPin(double latitude, double longitude, string tooltipText)

latitude:    the latitude of the point where to add the push pin
longitude:   the longitude of the point where to add the push pin
tooltipText: the tooltip text displayed when the mouse hovers over the push pin
             Use:  ''  for no tooltip
             Use:  ⎕tclf  to create multi-line tooltips

Note:        load a shape file first (LoadShapeFile): the push pins go into the layer
             it creates

Example:
      'maps'⎕wi'XLoadShapeFile' 'Europe'1 0
      'maps'⎕wi'XAddPushPin'48.85 2.35('Galnobex Consulting',⎕tclf,'12 rue des Tilleuls',⎕tclf,'75000 Ville')

See Also:
    AddPushPins
    AddPushPinXY
    RemoveAllPushPins
".ConvertAPLChars();

	/// <summary>
	/// coords is an object[,] on the .NET side, so each row mixes two numbers with a string. The
	/// example starts from an empty 0 by 3 matrix and appends four rows with ⍪←, so the call
	/// receives a 4 by 3 matrix and adds four pins; the fourth pin has a two-line tooltip. The ¯
	/// sign is APL's negative sign, so ¯122.6033478 is a longitude west of Greenwich.
	/// </summary>
	public string AddPushPinsDoc() => @"The AddPushPins method adds several push pins at once to the map at the specified
latitudes and longitudes

Syntax:    'maps'⎕wi'XAddPushPins'coords
or:        'ff.maps'⎕wi'*XAddPushPins'coords
C# Syntax: void AddPushPins(object[,] coords)

coords:      a 3-column nested matrix with one row per push pin:
             [;1]= latitudes
             [;2]= longitudes
             [;3]= tooltip texts
                   Use:  ''  for no tooltip
                   Use:  ⎕tclf  to create multi-line tooltips

Note:        load a shape file first (LoadShapeFile): the push pins go into the layer
             it creates

Example:
      'maps'⎕wi'XLoadShapeFile' 'USA'1 0
      a←0 3⍴0
      a⍪←38.18581289 ¯122.6033478'PushPin 1'
      a⍪←38.14638086 ¯122.546457'PushPin 2'
      a⍪←38.01616286 ¯122.5210058'PushPin 3'
      a⍪←38.17227893 ¯122.124267('PushPin 4',⎕tclf,'multi-line!')
      'maps'⎕wi'XAddPushPins'a

See Also:
    AddPushPin
    AddPushPinXY
    RemoveAllPushPins
".ConvertAPLChars();

	/// <summary>
	/// Inside a verbatim literal each doubled quote becomes one double-quote character. The example
	/// line therefore reads with ordinary quotes around maps, XAddPushPinXY and the empty tooltip,
	/// and an undoubled quote there would end the C# literal early. X and Y are pixels within the
	/// control, not degrees. That is why the note ties this method to the mouse position that a
	/// click or mouse-up handler finds in ⎕warg.
	/// </summary>
	public string AddPushPinXYDoc() => @"The AddPushPinXY method adds a new push pin to the map at the specified X and Y
position of the mouse

Syntax:    'maps'⎕wi'XAddPushPinXY'X Y tooltipText
or:        'ff.maps'⎕wi'*XAddPushPinXY'X Y tooltipText
C# Syntax: void AddPushPinXY(double X, double Y, string tooltipText)

X:           the horizontal position in pixels, inside the map control
Y:           the vertical position in pixels, inside the map control
tooltipText: the tooltip text displayed when the mouse hovers over the push pin
             Use:  ''  for no tooltip
             Use:  ⎕tclf  to create multi-line tooltips

Note:        the AddPushPinXY method is intended to be used in an onXClick or onXMouseUp
             event handler where ⎕warg[1] is the horizontal position of the mouse
             and ⎕warg[2] is its vertical position

Example:
      'maps'⎕wi'XLoadShapeFile' 'Europe'1 0
      'maps'⎕wi'onXClick' '""maps""⎕wi""XAddPushPinXY""(⎕warg[1])(⎕warg[2])""""'
      ⍝ now click on the map: a push pin appears at each click

See Also:
    AddPushPin
    AddPushPins
    Click
    MouseUp
".ConvertAPLChars();

	/// <summary>
	/// padding and margin are four-element vectors in the order left, top, right, bottom, and the
	/// C# signature receives them as int[]. Any alignment word outside the nine listed falls back
	/// to bottomright. The font size is fixed at 20, and each call adds one more overlay rather
	/// than replacing the last. Unlike most entries here, this text ends after its example with no
	/// See Also section.
	/// </summary>
	public string AddTextOverlayDoc() => @"The AddTextOverlay method adds some text over the map

Syntax:    'maps'⎕wi'XAddTextOverlay'text padding margin contentAlignment
or:        'ff.maps'⎕wi'*XAddTextOverlay'text padding margin contentAlignment
C# Syntax: void AddTextOverlay(string text, int[] padding, int[] margin, string contentAlignment)

text:        the text to add to the map (use ⎕tclf for a multi-line text)
padding:     a 4-element numeric vector: the padding around the text (left, top, right, bottom)
margin:      a 4-element numeric vector: the margin around the text overlay (left, top, right, bottom)
contentAlignment:  where to place the text overlay: one of
                   bottomleft, bottomcenter, bottomright,
                   middleleft, middlecenter, middleright,
                   topleft, topcenter, topright
                   (bottomright for any other value)

Note:        the text is written with a font of size 20; each call adds one more overlay

Example:
      'maps'⎕wi'XAddTextOverlay' '© 2026 Galnobex Consulting'(5 5 5 5)(10 10 10 10)'bottomright'
".ConvertAPLChars();

	/// <summary>
	/// The doubled quotes around attribute come out as ordinary double quotes in the returned text.
	/// In '0.0\%' the backslash stays a single character, because verbatim literals give it no
	/// special meaning. In a .NET custom numeric format that backslash makes % print as is instead
	/// of scaling the value by 100, so a limit of 7 would show as 7.0%. The six limits 0 5 7 9 11
	/// 13 split the rates into ranges. An empty legendHeader falls back to the attribute name.
	/// </summary>
	public string ColorizeDoc() => @"The Colorize method colors the shapes of the shape file loaded in the map control
according to the values of one of its fields (called ""attribute"")

Syntax:    'maps'⎕wi'XColorize'attribute legendAlignment legendRanges legendHeader legendDescription legendFormat
or:        'ff.maps'⎕wi'*XColorize'attribute legendAlignment legendRanges legendHeader legendDescription legendFormat

attribute:          the exact name of a field of the .dbf file of the loaded shape file
legendAlignment:    where to show the legend, one of: 'bottomcenter' 'bottomleft' 'bottomright'
                    'middleleft' 'middleright' 'topcenter' 'topleft' 'topright'
                    or '' for no legend
legendRanges:       a numeric vector of range limits for the attribute
                    Note:  use ⍬ if the attribute is a character field (each value then
                    gets its own color)
legendHeader:       the title of the legend
                    Note:  if you specify an empty string, the attribute name is used
legendDescription:  a description shown under the title of the legend ('' for none)
legendFormat:       a .NET numeric format string for the range limits shown in the legend
                    (examples: '0.0' 'N0' '0.0\%'), or ''

Example:
      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0
      'maps'⎕wi'XColorize' 'UnEmpRate2' 'bottomright'(0 5 7 9 11 13)'Unemployment Rates' '(2012 data)' '0.0\%'

See Also:
    LoadShapeFile
    DbFieldNames
    ShowAttribute
".ConvertAPLChars();

	/// <summary>
	/// The text describes a tile layer placed under the shapes. Its example follows the connection
	/// with GoToCity for FR, Paris and zoom 10, showing the order it expects: connect first, then
	/// move the map.
	/// </summary>
	public string ConnectToOpenStreetMapDoc() => @"The ConnectToOpenStreetMap method adds the OpenStreetMap map tiles to the map control,
as a layer under the shapes

Syntax:    'maps'⎕wi'XConnectToOpenStreetMap'
or:        'ff.maps'⎕wi'*XConnectToOpenStreetMap'

Note:      the map tiles are downloaded from the OpenStreetMap servers: Internet access
           is needed

Example:
      'maps'⎕wi'XConnectToOpenStreetMap'
      'maps'⎕wi'XGoToCity' 'FR' 'Paris'10

See Also:
    AddMiniMap
    GoToCity
".ConvertAPLChars();

	/// <summary>
	/// data needs exactly one row per record, in record order, and one column per row of fieldsMat.
	/// The example takes the record count from DbNbRecords, builds an nbrecs by 2 matrix, and the
	/// returned 177 is that count. A result of 0 means failure, explained in a message box rather
	/// than by an APL error. The backup note explains the (1) suffix and why the example ends with
	/// RestoreDataFile after reading back Region 1 to Region 3.
	/// </summary>
	public string DbAddFieldsDoc() => @"The DbAddFields method adds fields to the .dbf data file of the current shape file

Syntax:    nbrecs←'maps'⎕wi'XDbAddFields'fieldsMat data
or:        nbrecs←'ff.maps'⎕wi'*XDbAddFields'fieldsMat data
C# Syntax: int DbAddFields(object[,] fieldsMat, object[,] data)

fieldsMat:   a 4-column fields description matrix with one field per row
             [;1]= field name
             [;2]= field type: 'char' or 'numeric' (also: 'float' 'double' 'long'
                   'date' 'logical' 'binary' 'autoincrement' 'timestamp')
             [;3]= field length
             [;4]= nb. of decimals (use 0 for 'char' fields)
data:        an N-column nested matrix with one row per record of the .dbf file
             and N being the number of fields (=rows) in fieldsMat
nbrecs:      the number of records written to the file (0 when it failed: a message
             box then tells why)

Notes:
1.           the rows of data must be in the order of the records of the .dbf file:
             use the DbRead or DbReadField method to learn about them and their order
2.           even though the new fields are added to the existing file content, the
             .dbf file is entirely rewritten: for increased security, the .dbf file is
             first backed up with (1) appended to its name, in the same folder (the
             RestoreDataFile method puts it back)
3.           the map is loaded again with the new data

Example:
      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0
      nbrecs←'maps'⎕wi'XDbNbRecords'
      fieldsMat←0 4⍴''
      fieldsMat⍪←'Field1' 'char'10 0
      fieldsMat⍪←'Field2' 'numeric'14 2
      data←nbrecs 2⍴⊂''
      data[;1]←(⊂'Region '),¨⍕¨⍳nbrecs
      data[;2]←⍳nbrecs
      'maps'⎕wi'XDbAddFields'fieldsMat data
177
      'maps'⎕wi'XDbReadField' 'Field1'3
 Region 1  Region 2  Region 3
      'maps'⎕wi'XRestoreDataFile'

See Also:
    DbFieldNames
    DbFields
    DbNbFields
    DbNbRecords
    DbRead
    DbWrite
    RestoreDataFile
".ConvertAPLChars();

	/// <summary>
	/// The note gives two ways to load a shape file, LoadShapeFile or ShapeFileDef. The six names
	/// in the example match the count 6 shown in DbNbFieldsDoc for the same file, so a change to
	/// one sample should be checked against the other.
	/// </summary>
	public string DbFieldNamesDoc() => @"The DbFieldNames method returns the names of all the fields of the .dbf data file of
the current shape file

Syntax:    fieldNames←'maps'⎕wi'XDbFieldNames'
or:        fieldNames←'ff.maps'⎕wi'*XDbFieldNames'
C# Syntax: string[] DbFieldNames()

fieldNames:  a nested vector of all the field names of the .dbf file

Note:        load a shape file first (LoadShapeFile or ShapeFileDef)

Example:
      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0
      'maps'⎕wi'XDbFieldNames'
 Primary ZLEVEL DeptName Pop2012 Emp2012 UnEmpRate2

See Also:
    DbAddFields
    DbField
    DbFields
    DbNbFields
    DbNbRecords
    DbRead
    DbWrite
".ConvertAPLChars();

	/// <summary>
	/// The second column reports .NET type names such as String or Decimal. DbAddFields and DbWrite
	/// instead take type words such as char or numeric, so this matrix cannot be passed back to
	/// them without mapping that column. The sample rows rely on blanks kept by the verbatim
	/// literal to stay aligned.
	/// </summary>
	public string DbFieldsDoc() => @"The DbFields method returns the description of all the fields of the .dbf data file of
the current shape file

Syntax:    fields←'maps'⎕wi'XDbFields'
or:        fields←'ff.maps'⎕wi'*XDbFields'
C# Syntax: object[,] DbFields()

fields:      a 4-column fields description matrix with one field per row
             [;1]= field name
             [;2]= the .NET type of the field (String, Decimal...)
             [;3]= field length
             [;4]= nb. of decimals

Note:        load a shape file first (LoadShapeFile or ShapeFileDef)

Example:
      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0
      'maps'⎕wi'XDbFields'
 Primary    String  32 0
 ZLEVEL     Decimal 32 1
 DeptName   String  24 0
 Pop2012    Decimal 10 1
 Emp2012    Decimal 10 1
 UnEmpRate2 Decimal  5 1

See Also:
    DbAddFields
    DbField
    DbFieldNames
    DbNbFields
    DbNbRecords
    DbRead
    DbWrite
".ConvertAPLChars();

	/// <summary>
	/// The sample value 6 matches the six names in DbFieldNamesDoc and the six rows in DbFieldsDoc
	/// for the same shape file, so the three examples agree with one another.
	/// </summary>
	public string DbNbFieldsDoc() => @"The DbNbFields method returns the number of fields of the .dbf data file of the current
shape file

Syntax:    nbfields←'maps'⎕wi'XDbNbFields'
or:        nbfields←'ff.maps'⎕wi'*XDbNbFields'
C# Syntax: int DbNbFields()

nbfields:    the total number of fields of the .dbf data file

Note:        load a shape file first (LoadShapeFile or ShapeFileDef)

Example:
      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0
      'maps'⎕wi'XDbNbFields'
6

See Also:
    DbAddFields
    DbFieldNames
    DbFields
    DbNbRecords
    DbRead
    DbWrite
".ConvertAPLChars();

	/// <summary>
	/// The sample 138 for the departments file matches the 138 records that DbWriteDoc reports
	/// written for that file. Editing one of these examples means checking the other.
	/// </summary>
	public string DbNbRecordsDoc() => @"The DbNbRecords method returns the number of records of the .dbf data file of the
current shape file

Syntax:    nbrecords←'maps'⎕wi'XDbNbRecords'
or:        nbrecords←'ff.maps'⎕wi'*XDbNbRecords'
C# Syntax: int DbNbRecords()

nbrecords:   the total number of records of the .dbf data file

Note:        load a shape file first (LoadShapeFile or ShapeFileDef)

Example:
      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0
      'maps'⎕wi'XDbNbRecords'
138

See Also:
    DbAddFields
    DbFieldNames
    DbFields
    DbNbFields
    DbRead
    DbWrite
".ConvertAPLChars();

	/// <summary>
	/// nbrecords 0 reads every record, and the Boolean adds a header row of field names. So DbRead
	/// 3 1 gives four rows, one header and three records, while DbRead 5 0 gives five records and
	/// no header. The C# signature names these arguments nbRecords and isColHeaders.
	/// </summary>
	public string DbReadDoc() => @"The DbRead method returns the first records of the .dbf data file of the current
shape file

Syntax:    records←'maps'⎕wi'XDbRead'nbrecords columnHeaders
or:        records←'ff.maps'⎕wi'*XDbRead'nbrecords columnHeaders
C# Syntax: object[,] DbRead(int nbRecords, bool isColHeaders)

nbrecords:     the number of records to read, from the first one (0 = all the records)
columnHeaders: a boolean scalar: 1 to get the field names in a first row, 0 not to
records:       a nested matrix with one row per record and one column per field

Note:          load a shape file first (LoadShapeFile or ShapeFileDef)

Example:
      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0
      'maps'⎕wi'XDbRead'5 0
 01 0 AIN                     608044 212086  7.2
 02 0 AISNE                   543264 177001 14.5
 02 0 AISNE                   543264 177001 14.5
 03 0 ALLIER                  344240 125659 10.5
 04 0 ALPES-DE-HAUTE-PROVENCE 160976  57397 11.5

      'maps'⎕wi'XDbRead'3 1
 Primary ZLEVEL DeptName Pop2012 Emp2012 UnEmpRate2
 01           0 AIN       608044  212086        7.2
 02           0 AISNE     543264  177001       14.5
 02           0 AISNE     543264  177001       14.5

See Also:
    DbAddFields
    DbFieldNames
    DbFields
    DbNbFields
    DbNbRecords
    DbReadField
    DbWrite
".ConvertAPLChars();

	/// <summary>
	/// The starred box sets apart the warning that every existing field is replaced.
	/// identifierField must exist both in the current file and in fieldsMat, so each data row can
	/// be matched to its record and put back in record order. In the example, DbReadField with 0
	/// reads all Primary values, and ,[1.5] pairs them with ⍳⍴ids into a 138 by 2 matrix. The write
	/// returns 138, after which only Primary and Field2 remain.
	/// </summary>
	public string DbWriteDoc() => @"The DbWrite method replaces the whole content of the .dbf data file of the current
shape file with the specified fields and data (the DbAddFields method adds fields
to the existing ones instead)

Syntax:    nbrecs←'maps'⎕wi'XDbWrite'identifierField fieldsMat data
or:        nbrecs←'ff.maps'⎕wi'*XDbWrite'identifierField fieldsMat data
C# Syntax: int DbWrite(string identifierField, object[,] fieldsMat, object[,] data)

identifierField: the name of a field which exists in the current .dbf file AND in
             fieldsMat: its values tell which row of data goes with which shape (the rows
             of data are put back in the order of the records of the .dbf file)
fieldsMat:   a 4-column fields description matrix with one field per row
             [;1]= field name
             [;2]= field type: 'char' or 'numeric' (also: 'float' 'double' 'long'
                   'date' 'logical' 'binary' 'autoincrement' 'timestamp')
             [;3]= field length
             [;4]= nb. of decimals (use 0 for 'char' fields)
data:        an N-column nested matrix with one row per record and N being the
             number of fields (=rows) in fieldsMat
nbrecs:      the number of records written to the file (0 when it failed: a message
             box then tells why)

******************************************************************************
WARNING:
All the existing fields of the .dbf file are lost (the file is first backed up with
(1) appended to its name: the RestoreDataFile method puts it back)
******************************************************************************

Example:
      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0
      ids←'maps'⎕wi'XDbReadField' 'Primary'0
      fieldsMat←0 4⍴''
      fieldsMat⍪←'Primary' 'char'3 0
      fieldsMat⍪←'Field2' 'numeric'14 2
      data←ids,[1.5]⍳⍴ids
      'maps'⎕wi'XDbWrite' 'Primary'fieldsMat data
138
      'maps'⎕wi'XDbFieldNames'
 Primary Field2
      'maps'⎕wi'XRestoreDataFile'

See Also:
    DbAddFields
    DbFieldNames
    DbFields
    DbNbFields
    DbNbRecords
    DbRead
    RestoreDataFile
".ConvertAPLChars();

	/// <summary>
	/// Cities.csv must sit beside the DLL. It is loaded on the first call to GoToCity or
	/// GetCityLocation, so only that first call bears the short delay. Case does not matter for
	/// either argument, as the lowercase fr and paris call shows. The result 0 0 signals a city
	/// that was not found.
	/// </summary>
	public string GetCityLocationDoc() => @"The GetCityLocation method returns the latitude and longitude of the center of a
given city in a given country

Syntax:    (latitude longitude)←'maps'⎕wi'XGetCityLocation'country city
or:        (latitude longitude)←'ff.maps'⎕wi'*XGetCityLocation'country city
C# Syntax: double[] GetCityLocation(string country, string town)

country:   the 2-character ISO country code (upper or lower case)
city:      the full city name (upper or lower case)

Notes:
1.         the Cities.csv file must be in the same folder as WELROFEN.MapsDXNet.dll
2.         the Cities.csv file is read into memory the first time GoToCity
           or GetCityLocation is called, resulting in a little (less than one
           second) delay
3.         the result is 0 0 when the city is not found

Example:
      'maps'⎕wi'XGetCityLocation' 'US' 'San Francisco'
37.7312 ¯122.3826
      'maps'⎕wi'XGetCityLocation' 'fr' 'paris'
48.8667 2.3333

See Also:
    GoToCity
    GetCountryCodes
".ConvertAPLChars();

	/// <summary>
	/// The list starts with an empty string for cities that have no country code. The example takes
	/// the first eight with 8↑ and drops that empty one with 1↓, leaving seven codes from AD to AM.
	/// The length 242 counts the empty element too.
	/// </summary>
	public string GetCountryCodesDoc() => @"The GetCountryCodes method returns a sorted list of all the country codes contained
in the Cities.csv file

Syntax:    codes←'maps'⎕wi'XGetCountryCodes'
or:        codes←'ff.maps'⎕wi'*XGetCountryCodes'
C# Syntax: string[] GetCountryCodes()

codes:     a nested vector of all the 2-character ISO country codes

Note:      the first element is an empty string (cities of Cities.csv without
           a country code)

Example:
      ⍴'maps'⎕wi'XGetCountryCodes'
242
      1↓8↑'maps'⎕wi'XGetCountryCodes'
 AD AE AF AG AI AL AM

See Also:
    GetCodeForCountry
    GetCountryForCode
".ConvertAPLChars();

	/// <summary>
	/// The lookup ignores case, as the lowercase 'us' example shows. An unknown code yields an
	/// empty string rather than an error, so callers test for '' to detect a miss.
	/// </summary>
	public string GetCountryForCodeDoc() => @"The GetCountryForCode method returns the full name of the country of the specified
country code

Syntax:    countryName←'maps'⎕wi'XGetCountryForCode'countryCode
or:        countryName←'ff.maps'⎕wi'*XGetCountryForCode'countryCode
C# Syntax: string GetCountryForCode(string code)

countryCode: a 2-character ISO country code (upper or lower case)
countryName: the corresponding country name (or '' if the specified code
             does not correspond to any country)

Example:
      'maps'⎕wi'XGetCountryForCode' 'SD'
Sudan
      'maps'⎕wi'XGetCountryForCode' 'VC'
Saint Vincent and Grenadines
      'maps'⎕wi'XGetCountryForCode' 'us'
United States of America

See Also:
    GetCodeForCountry
    GetCountryCodes
".ConvertAPLChars();

	/// <summary>
	/// The search matches the string anywhere in a country name and ignores case. So 'fr' finds
	/// France, but also Central African Republic and South Africa through the fr inside Africa.
	/// Results are ordered by code, not by name, which is why CF comes before FR. The C# return
	/// type is object, while APL receives a two-column matrix.
	/// </summary>
	public string GetCodeForCountryDoc() => @"The GetCodeForCountry method returns a nested matrix of the country names and country
codes of the countries whose name contains a specified string

Syntax:    countries←'maps'⎕wi'XGetCodeForCountry'searchString
or:        countries←'ff.maps'⎕wi'*XGetCodeForCountry'searchString
C# Syntax: object GetCodeForCountry(string searchString)

searchString: part of a country name (upper or lower case)
countries:    a 2-column nested matrix, sorted by country code
              [;1]= country names
              [;2]= country 2-character ISO codes

Example:
      'maps'⎕wi'XGetCodeForCountry' 'FRAN'
 France FR

      'maps'⎕wi'XGetCodeForCountry' 'fr'
 Central African Republic    CF
 France                      FR
 French Guiana               GF
 Saint-Martin (French part)  MF
 French Polynesia            PF
 French Southern Territories TF
 South Africa                ZA

See Also:
    GetCountryForCode
    GetCountryCodes
".ConvertAPLChars();

	/// <summary>
	/// Moving east adds the degrees to the longitude. In the example the center starts at ¯74,
	/// GoEast 2 leaves it at ¯72, and the latitude 40.7 stays the same, as read back through the
	/// xCenterPoint property.
	/// </summary>
	public string GoEastDoc() => @"The GoEast method scrolls the map a number of degrees eastbound

Syntax:    'maps'⎕wi'XGoEast'degrees
or:        'ff.maps'⎕wi'*XGoEast'degrees
C# Syntax: void GoEast(double degrees)

degrees:   the number of longitude degrees to move eastbound

Example:
      'maps'⎕wi'XGoTo'40.7 ¯74 9
      'maps'⎕wi'XGoEast'2
      'maps'⎕wi'xCenterPoint'
40.7 ¯72

See Also:
    GoNorth
    GoSouth
    GoTo
    GoToCity
    GoWest
".ConvertAPLChars();

	/// <summary>
	/// Moving north adds the degrees to the latitude. In the example 40.7 plus 1 gives 41.7, and
	/// the longitude ¯73 stays the same.
	/// </summary>
	public string GoNorthDoc() => @"The GoNorth method scrolls the map a number of degrees northbound

Syntax:    'maps'⎕wi'XGoNorth'degrees
or:        'ff.maps'⎕wi'*XGoNorth'degrees
C# Syntax: void GoNorth(double degrees)

degrees:   the number of latitude degrees to move northbound

Example:
      'maps'⎕wi'XGoTo'40.7 ¯73 9
      'maps'⎕wi'XGoNorth'1
      'maps'⎕wi'xCenterPoint'
41.7 ¯73

See Also:
    GoEast
    GoSouth
    GoTo
    GoToCity
    GoWest
".ConvertAPLChars();

	/// <summary>
	/// Moving south subtracts the degrees from the latitude. In the example 41.7 minus 3 gives
	/// 38.7, and the longitude ¯73 stays the same.
	/// </summary>
	public string GoSouthDoc() => @"The GoSouth method scrolls the map a number of degrees southbound

Syntax:    'maps'⎕wi'XGoSouth'degrees
or:        'ff.maps'⎕wi'*XGoSouth'degrees
C# Syntax: void GoSouth(double degrees)

degrees:   the number of latitude degrees to move southbound

Example:
      'maps'⎕wi'XGoTo'41.7 ¯73 9
      'maps'⎕wi'XGoSouth'3
      'maps'⎕wi'xCenterPoint'
38.7 ¯73

See Also:
    GoEast
    GoNorth
    GoTo
    GoToCity
    GoWest
".ConvertAPLChars();

	/// <summary>
	/// One call sets both the center and the zoom. The example reads back through CenterPoint
	/// exactly the latitude and longitude passed, 37.7312 ¯122.3826, the same point
	/// GetCityLocationDoc returns for San Francisco.
	/// </summary>
	public string GoToDoc() => @"The GoTo method moves the map to a given location, given by its latitude and longitude,
and at the same time sets the zoom level

Syntax:    'maps'⎕wi'XGoTo'latitude longitude zoomLevel
or:        'ff.maps'⎕wi'*XGoTo'latitude longitude zoomLevel
C# Syntax: void GoTo(double latitude, double longitude, double zoomLevel)

latitude:  the latitude to go to
longitude: the longitude to go to
zoomLevel: the zoom level

Example:
      'maps'⎕wi'XGoTo'37.7312 ¯122.3826 12
      'maps'⎕wi'xCenterPoint'
37.7312 ¯122.3826

See Also:
    CenterPoint
    GoEast
    GoNorth
    GoSouth
    GoToCity
    GoWest
    ZoomLevel
".ConvertAPLChars();

	/// <summary>
	/// Moving west subtracts the degrees from the longitude. In the example ¯72 minus 1 gives ¯73,
	/// and the latitude 40.7 stays the same.
	/// </summary>
	public string GoWestDoc() => @"The GoWest method scrolls the map a number of degrees westbound

Syntax:    'maps'⎕wi'XGoWest'degrees
or:        'ff.maps'⎕wi'*XGoWest'degrees
C# Syntax: void GoWest(double degrees)

degrees:   the number of longitude degrees to move westbound

Example:
      'maps'⎕wi'XGoTo'40.7 ¯72 9
      'maps'⎕wi'XGoWest'1
      'maps'⎕wi'xCenterPoint'
40.7 ¯73

See Also:
    GoEast
    GoNorth
    GoSouth
    GoTo
    GoToCity
".ConvertAPLChars();
}
