/*
 * Supplies the map control's help pages, its registration lookup, its COM embedding entry points
 * and its licence wrappers. Each ...Doc method builds one help page from string literals and
 * passes the whole text through ConvertAPLChars before returning it. RegisteredDll reads the
 * 32-bit registry entry for this class's GUID, and RegisterFolder derives its folder from that
 * result, so both return an empty string when nothing is registered. The explicit IMapsDXNet
 * members run the licence and WinForms setup calls before the control is embedded. The licence
 * methods forward to LicenseGuard, and only Activate turns a result into text.
 */
using System;
using Microsoft.Win32;
namespace WELROFEN.MapsDXNet{
    public partial class MapsDXNet : WELROFEN.MapsDXNet.EmbeddableUserControl, IMapsDXNet, IProvideClassInfo
    {
        #region =========== MapsDXNet ===========
        /// <summary>
        /// Documentation for XGoToCity
        /// </summary>
        public string GoToCityDoc()
        {
            // The parentheses around the two concatenated literals make ConvertAPLChars apply to
            // the whole page; member access binds tighter than +, so without them only the second
            // literal would be converted and the first line would be returned as written. The page
            // is a plain string with \r\n line breaks, so it reads as separate lines in a Windows
            // host.
            return ("The GoToCity method moves the map to the specified city and sets the zoom level\r\n\r\n" + "Syntax:    'maps'⎕wi'XGoToCity'country city zoomLevel\r\nor:        'ff.maps'⎕wi'*XGoToCity'country city zoomLevel\r\nC# Syntax: void GoToCity(string country, string town, double zoomLevel)\r\n\r\ncountry:   the 2-character ISO country code (upper or lower case)\r\ncity:      the full city name (upper or lower case)\r\nzoomLevel: the desired zoom level\r\n\r\nNotes:\r\n1.         the Cities.csv file must be in the same folder as WELROFEN.MapsDXNet.dll\r\n2.         the Cities.csv file is read into memory the first time GoToCity\r\n           or GetCityLocation is called, resulting in a little (less than one\r\n           second) delay\r\n3.         the map does not move when the city is not found\r\n\r\nExample:\r\n      'maps'⎕wi'XGoToCity' 'US' 'San Francisco'10\r\n      'maps'⎕wi'XGoToCity' 'FR' 'Paris'8\r\n      'maps'⎕wi'xCenterPoint'\r\n48.8667 2.3333\r\n\r\nSee Also:\r\n    GetCityLocation\r\n    GoEast\r\n    GoNorth\r\n    GoSouth\r\n    GoTo\r\n    GoWest\r\n").ConvertAPLChars();
        }

        /// <summary>
        /// Documentation for XLoadShapeFile
        /// </summary>
        public string LoadShapeFileDoc()
        {
            // The page gives the argument order shapeFileName, clear, cartesian. ShapeFileClearDoc
            // and ShapeFileCartesianDoc describe clear and cartesian as the 2nd and 3rd elements
            // of ShapeFileDef, so a change to this order has to be made on all three pages.
            return ("The LoadShapeFile method loads a .shp shape file into the map control and displays it\r\n\r\n" + "Syntax:    'maps'⎕wi'XLoadShapeFile'shapeFileName clear cartesian\r\nor:        'ff.maps'⎕wi'*XLoadShapeFile'shapeFileName clear cartesian\r\n\r\nshapeFileName:  the name of a .shp file without its path and extension (i.e. 'Countries'):\r\n                one of the names returned by the AvailableMaps property\r\n                Note: the .shp file and its .dbf and .shx files must be in the same\r\n                folder as WELROFEN.MapsDXNet.dll\r\nclear:          a boolean scalar: 1 to remove all the existing layers first\r\ncartesian:      a boolean scalar: 1 if the shape file uses cartesian coordinates,\r\n                0 for latitudes and longitudes\r\n\r\nNote:           the map is zoomed to fit the shapes once they are loaded\r\n\r\nExample:\r\n      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0\r\n      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0\r\n\r\nSee Also:\r\n    AvailableMaps\r\n    ShapeFileName\r\n    DataFileName\r\n    ShapeFileDef\r\n").ConvertAPLChars();
        }

        /// <summary>
        /// Documentation for XRemoveAllPushPins
        /// </summary>
        public string RemoveAllPushPinsDoc()
        {
            // Short page whose See Also list points to the AddPushPin methods, the counterparts of
            // this removal method.
            return ("The RemoveAllPushPins method removes all the push pins from the current map\r\n\r\n" + "Syntax:    'maps'⎕wi'XRemoveAllPushPins'\r\nor:        'ff.maps'⎕wi'*XRemoveAllPushPins'\r\nC# Syntax: void RemoveAllPushPins()\r\n\r\nExample:\r\n      'maps'⎕wi'XRemoveAllPushPins'\r\n\r\nSee Also:\r\n    AddPushPin\r\n    AddPushPins\r\n    AddPushPinXY\r\n").ConvertAPLChars();
        }

        /// <summary>
        /// Documentation for XRestoreDataFile
        /// </summary>
        public string RestoreDataFileDoc()
        {
            // The page states that the backup is the .dbf name followed by (1) and that nothing
            // happens without a backup; DbWriteDoc and DbAddFieldsDoc are not in this file, so
            // this page alone carries that rule here.
            return ("The RestoreDataFile method restores the .dbf data file of the current shape file\r\n" + "after you have changed it with the DbWrite or DbAddFields method\r\n\r\nSyntax:    'maps'⎕wi'XRestoreDataFile'\r\nor:        'ff.maps'⎕wi'*XRestoreDataFile'\r\nC# Syntax: void RestoreDataFile()\r\n\r\nNotes:\r\n1.         the backup made by DbWrite or DbAddFields (the .dbf file name followed\r\n           by (1)) is copied back over the .dbf file; nothing is done when there is\r\n           no backup\r\n2.         if the operation is successful, an informative MessageBox is displayed\r\n3.         call LoadShapeFile again to show the restored data on the map\r\n\r\nExample:\r\n      'maps'⎕wi'XRestoreDataFile'\r\n      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0\r\n\r\nSee Also:\r\n    DbAddFields\r\n    DbWrite\r\n    MessageBoxCaption\r\n").ConvertAPLChars();
        }

        /// <summary>
        /// Documentation for XShowAttribute
        /// </summary>
        public string ShowAttributeDoc()
        {
            // The attribute name on this page is case sensitive, whereas DbFieldDoc and
            // DbReadFieldDoc below accept field names in any case; the help text keeps the two
            // rules apart.
            return ("The ShowAttribute method shows (or hides) the value of a field of the .dbf data file\r\n" + "as a title on each shape of the map\r\n\r\nSyntax:    'maps'⎕wi'XShowAttribute'attribute show\r\nor:        'ff.maps'⎕wi'*XShowAttribute'attribute show\r\nC# Syntax: void ShowAttribute(string attribute, bool show)\r\n\r\nattribute: the name of the attribute (=field) to display in each region:\r\n           one of the names (case sensitive) returned by the DbFieldNames method\r\nshow:      1 to show the attribute, 0 to hide it\r\n\r\nExample:\r\n      'maps'⎕wi'XLoadShapeFile' 'FranceDepartements'1 0\r\n      'maps'⎕wi'XShowAttribute' 'Pop2012'1\r\n      'maps'⎕wi'XShowAttribute' 'Pop2012'0\r\n      'maps'⎕wi'XShowAttribute' 'DeptName'1\r\n\r\nSee Also:\r\n    DbFieldNames\r\n    Colorize\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Documentation for Click
        /// </summary>
        public string ClickDoc()
        {
            // Lists four ⎕warg elements: pixel X, pixel Y, latitude, longitude. MouseUpDoc below
            // repeats these as its first four and adds two more, so the shared elements have to
            // stay in the same order on both pages.
            return ("The Click event (onXClick in APL) fires whenever you click on the map\r\n\r\n" + "Syntax:    'maps'⎕wi'onXClick'eventHandler\r\nor:        'ff.maps'⎕wi'*onXClick'eventHandler\r\n\r\neventHandler:  the APL code you want to run when the onXClick event fires\r\n               ⎕warg contains the following information:\r\n               ⎕warg[1]= X position of the clicked point, in pixels inside the map\r\n               ⎕warg[2]= Y position of the clicked point, in pixels inside the map\r\n               ⎕warg[3]= latitude of the clicked point\r\n               ⎕warg[4]= longitude of the clicked point\r\n\r\nExample:\r\n      'maps'⎕wi'onXClick' '⎕←⎕warg'\r\n      ⍝ now click on the map\r\n428 159 27.54570894 ¯1.211517796\r\n440 95 47.77165137 3.634553389\r\n428 82 51.18096425 ¯1.211517796\r\n\r\nSee Also:\r\n    MouseUp\r\n    AddPushPinXY\r\n    Events\r\n").ConvertAPLChars();
        }

        /// <summary>
        /// Documentation for MouseUp
        /// </summary>
        public string MouseUpDoc()
        {
            // ⎕warg[6] here is a 2-column matrix with longitude in column 1, while
            // GetShapeCoordsDoc returns the same kind of contour as a 2-row matrix with longitudes
            // in row 1. The two pages describe transposed layouts of one kind of data. In the
            // example, the sea gives empty 0 2 shapes and France gives 29 attributes and 74
            // points, which matches the 2 74 shown by GetShapeCoordsDoc.
            return ("The MouseUp event (onXMouseUp in APL) fires whenever you click on the map.\r\nIt is similar to the Click event but returns more information\r\n\r\n" + "Syntax:    'maps'⎕wi'onXMouseUp'eventHandler\r\nor:        'ff.maps'⎕wi'*onXMouseUp'eventHandler\r\n\r\neventHandler:  the APL code you want to run when the onXMouseUp event fires\r\n               ⎕warg contains the following information:\r\n               ⎕warg[1]= X position of the clicked point, in pixels inside the map\r\n               ⎕warg[2]= Y position of the clicked point, in pixels inside the map\r\n               ⎕warg[3]= latitude of the clicked point\r\n               ⎕warg[4]= longitude of the clicked point\r\n               ⎕warg[5]= attributes info for the clicked region\r\n                         2-column nested matrix:\r\n                         [;1]= attribute name\r\n                         [;2]= attribute value\r\n                         Note: an empty 0x2 matrix unless you have loaded a .shp\r\n                         file and clicked on one of its shapes\r\n               ⎕warg[6]= contour points info for the clicked region\r\n                         2-column floating point matrix:\r\n                         [;1]= contour point longitude\r\n                         [;2]= contour point latitude\r\n                         Note: an empty 0x2 matrix unless you have loaded a .shp\r\n                         file and clicked on one of its shapes\r\n\r\nExample:\r\n      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0\r\n      'maps'⎕wi'onXMouseUp' '⎕←⍴¨⎕warg[5 6]'\r\n      ⍝ now click on the sea, then on France\r\n 0 2  0 2\r\n 29 2  74 2\r\n      'maps'⎕wi'onXMouseUp' 'a←5⊃⎕warg ⋄ ⎕←a[a[;1]⍳⊂''NAME'';]'\r\n      ⍝ now click on France\r\n NAME  France\r\n\r\nSee Also:\r\n    Click\r\n    GetShapeCoords\r\n    Events\r\n").ConvertAPLChars();
        }

        #endregion

        #region =========== Registration ===========
        /// <summary>
        /// Read-only path of the registered in-process server for this class, or an empty string;
        /// it does not call LicenseGuard, which is why its help page says no licence key is needed.
        /// </summary>
        public string RegisteredDll
        {
            // The GUID comes from the MapsDXNet type itself, so the lookup follows whatever GUID
            // the class carries rather than a literal in this file.
            get
            {
                // full name of the WELROFEN.MapsDXNet DLL, seen as registered on this PC
                // no licence key needed
                string clsid = typeof(MapsDXNet).GUID.ToString("B").ToUpperInvariant();
                // The 32-bit view is read, the registration APL+Win and APL64 use, whether the host
                // process is 32-bit or 64-bit. The key name is the class GUID
                // in braces and upper case (the "B" format). OpenSubKey returns null when the
                // class is not registered, which is why the next line uses ?. instead of failing.
                // The using declaration releases the key at the end of the getter.
                using var k = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32).OpenSubKey(@"CLSID\" + clsid + @"\InprocServer32");
                // GetValue("") reads the key's default value. The cast with as gives null both
                // when the key is missing (k is null) and when the value is not a string, so both
                // cases reach the empty-string return below.
                string path = k?.GetValue("") as string;
                // Returning "" rather than null keeps RegisterFolder and any APL caller from
                // receiving a null. For a registered path such as
                // C:\Maps\WELROFEN.MapsDXNet.comhost.dll, the 12 characters of .comhost.dll are
                // cut off and .dll is appended, giving C:\Maps\WELROFEN.MapsDXNet.dll; the suffix
                // test ignores case, and a path without that suffix is returned unchanged.
                if (string.IsNullOrEmpty(path)) return "";
                // .NET registers the DLL under its .comhost.dll name:
                // return the real .dll name (same folder)
                return path.EndsWith(".comhost.dll", StringComparison.OrdinalIgnoreCase)
                    ? path.Substring(0, path.Length - ".comhost.dll".Length) + ".dll"
                    : path;
            }
        }

        /// <summary>
        /// Derived from RegisteredDll on every read, so it reflects the registry at the time of the
        /// call and holds no cached value.
        /// </summary>
        public string RegisterFolder
        {
            get
            {
                // the folder holding the registered WELROFEN.MapsDXNet DLL, ending with a backslash
                string dll = RegisteredDll;
                // The last backslash separates the folder from the file name; for an empty
                // RegisteredDll, or a name with no backslash, i is -1.
                int i = dll.LastIndexOf('\\');
                // Substring up to i + 1 keeps the trailing backslash: for
                // C:\Maps\WELROFEN.MapsDXNet.dll the last backslash is at index 7, so the result
                // is C:\Maps\ (8 characters). A result of i = -1 gives "". FilesFolderDoc
                // describes a folder without a trailing backslash, so the two folder properties
                // differ in that respect.
                return i >= 0 ? dll.Substring(0, i + 1) : "";
            }
        }

        // ---- IMapsDXNet ----
        void IMapsDXNet.EmbedIn(int parentHwnd, int top, int left, int height, int width)
        {
            // The order is licence refresh, licence check, WinForms setup, then embedding; the
            // control is placed in the host window only after the three static calls have
            // returned.
            WELROFEN.Licensing.LicenseGuard.Refresh();
            WELROFEN.Licensing.LicenseGuard.Ensure();
            // WinFormsSetup.Ensure runs on every EmbedIn call; it is placed after the licence
            // calls and before the control gets a parent window.
            WELROFEN.MapsDXNet.WinFormsSetup.Ensure();
            // The host passes its window handle as an int, and new IntPtr(int) widens it to the
            // platform pointer size before the class's own EmbedIn is called. The top, left,
            // height, width order is passed through unchanged.
            EmbedIn(new IntPtr(parentHwnd), top, left, height, width);
        }
        void IMapsDXNet.Move(int top, int left, int height, int width)
        {
            // Passes the same top, left, height, width order to MoveTo; unlike EmbedIn, moving
            // runs no licence or setup call.
            MoveTo(top, left, height, width);
        }
        void IMapsDXNet.Destroy()
        {
            // The IsDisposed check lets Destroy be called more than once: after the first call the
            // control is disposed and later calls do nothing.
            if (!this.IsDisposed) this.Dispose();
        }

        // ---- licence ----
        public string Activate(string key) { return WELROFEN.Licensing.LicenseGuard.Activate(key) ? "OK" : "INVALID KEY"; }
        /// <summary>
        /// These wrappers return LicenseGuard's results unchanged; only Activate, just above, turns
        /// LicenseGuard's bool into the text OK or INVALID KEY for the host.
        /// </summary>
        public string Status() { return WELROFEN.Licensing.LicenseGuard.Status(); }
        public int DaysRemaining() { return WELROFEN.Licensing.LicenseGuard.DaysRemaining(); }
        public string Licensee() { return WELROFEN.Licensing.LicenseGuard.Licensee(); }
        /// <summary>
        /// Returns LicenseGuard's bool as is; a host that needs the reason rather than a yes or no
        /// reads Status instead.
        /// </summary>
        public bool IsLicensed() { return WELROFEN.Licensing.LicenseGuard.IsLicensed(); }
        /// <summary>
        /// MachineCode is read as a property of LicenseGuard, not called as a method like the other
        /// licence members.
        /// </summary>
        public string MachineCode() { return WELROFEN.Licensing.LicenseGuard.MachineCode; }

        // ---- APL documentation ----
        public string RegisteredDllDoc()
        {
            // The page describes the value as the 32-bit registration and as empty when the DLL is
            // not registered, which matches the RegistryView.Registry32 lookup and the "" returns
            // of RegisteredDll above.
            return ("The readonly RegisteredDll property returns the full name of the WELROFEN.MapsDXNet DLL as it is\r\nregistered on this PC\r\n\r\n"
            + "Syntax:    dll←'maps'⎕wi'xRegisteredDll'\r\nor:        dll←'ff.maps'⎕wi'*xRegisteredDll'\r\n\r\ndll:       (string) the full path of WELROFEN.MapsDXNet.dll as registered for 32-bit programs\r\n           (APL+Win and APL64 both use the 32-bit registration)\r\n           or an empty string when the DLL is not registered\r\n\r\nNotes:\r\n1.         it tells which copy of the DLL APL is using, when several copies exist on the PC\r\n2.         the files delivered with the DLL (the .shp, .dbf and .shx maps, Cities.csv,\r\n           Countries.csv, MapsDXNet.w3...) are in the same folder\r\n3.         this property needs no licence key\r\n\r\nExample:\r\n      'maps'⎕wi'xRegisteredDll'\r\nC:\\Users\\Pat\\AppData\\Local\\TorlaZa\\WELROFEN.MapsDXNet\\WELROFEN.MapsDXNet.dll\r\n\r\nSee Also:\r\n    RegisterFolder\r\n    AssemblyName\r\n    Version\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Help page for RegisterFolder; its text states the folder ends with a backslash, which is
        /// what the i + 1 in the getter produces.
        /// </summary>
        public string RegisterFolderDoc()
        {
            return ("The readonly RegisterFolder property returns the folder which contains the registered\r\nLC.MapsDXNet DLL\r\n\r\n"
            + "Syntax:    folder←'maps'⎕wi'xRegisterFolder'\r\nor:        folder←'ff.maps'⎕wi'*xRegisterFolder'\r\n\r\nfolder:    (string) the full path of the folder of WELROFEN.MapsDXNet.dll as registered for 32-bit\r\n           programs (APL+Win and APL64 both use the 32-bit registration), ending with a \\\r\n           or an empty string when the DLL is not registered\r\n\r\nNotes:\r\n1.         the files delivered with the DLL (the .shp, .dbf and .shx maps, Cities.csv,\r\n           Countries.csv, MapsDXNet.w3...) are in this folder\r\n2.         this property needs no licence key\r\n\r\nExample:\r\n      'maps'⎕wi'xRegisterFolder'\r\nC:\\Users\\Pat\\AppData\\Local\\TorlaZa\\WELROFEN.MapsDXNet\\\r\n      ⎕xfiles('maps'⎕wi'xRegisterFolder'),'*.shp'\r\n\r\nSee Also:\r\n    RegisteredDll\r\n    FilesFolder\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// The page is split across several concatenated literals for readability; the parentheses
        /// still hold the whole sum, so ConvertAPLChars is applied once to the complete text.
        /// </summary>
        public string EnabledDoc()
        {
            return ("The Enabled property lets you get or set whether the map responds to the mouse and the keyboard\r\n\r\n"
            + "Syntax:    enabled←'maps'⎕wi'xEnabled'\r\n           'maps'⎕wi'xEnabled'enabled\r\n"
            + "or:        enabled←'ff.maps'⎕wi'*xEnabled'\r\n           'ff.maps'⎕wi'*xEnabled'enabled\r\n"
            + "Type:      bool\r\n\r\nenabled:   a boolean scalar (1=the map can be used, 0=the map is disabled)\r\n\r\nNote:      the default value is 1\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xEnabled'0\r\n      'maps'⎕wi'xEnabled'\r\n0\r\n      'maps'⎕wi'xEnabled'1\r\n\r\n"
            + "See Also:\r\n    Visible\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// The note ties visibility to XEmbedIn, the same entry point as IMapsDXNet.EmbedIn above,
        /// and the See Also list points to EmbedIn.
        /// </summary>
        public string VisibleDoc()
        {
            return ("The Visible property lets you get or set whether the map is shown\r\n\r\n"
            + "Syntax:    visible←'maps'⎕wi'xVisible'\r\n           'maps'⎕wi'xVisible'visible\r\n"
            + "or:        visible←'ff.maps'⎕wi'*xVisible'\r\n           'ff.maps'⎕wi'*xVisible'visible\r\n"
            + "Type:      bool\r\n\r\nvisible:   a boolean scalar (1=the map is shown, 0=the map is hidden)\r\n\r\nNote:      the map becomes visible when it is placed in a form with XEmbedIn\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xVisible'0\r\n      'maps'⎕wi'xVisible'\r\n0\r\n      'maps'⎕wi'xVisible'1\r\n\r\n"
            + "See Also:\r\n    Enabled\r\n    EmbedIn\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// States a default of 1 and says the property must be set before AddBubbleLayer;
        /// AddBubbleLayerDoc repeats that rule for all four bubble properties.
        /// </summary>
        public string BubbleChartLegendVisibleDoc()
        {
            return ("The BubbleChartLegendVisible property lets you get or set whether the AddBubbleLayer method\r\nadds a size legend (6 bubble sizes with their values) at the bottom right of the map\r\n\r\n"
            + "Syntax:    visible←'maps'⎕wi'xBubbleChartLegendVisible'\r\n           'maps'⎕wi'xBubbleChartLegendVisible'visible\r\n"
            + "or:        visible←'ff.maps'⎕wi'*xBubbleChartLegendVisible'\r\n           'ff.maps'⎕wi'*xBubbleChartLegendVisible'visible\r\n"
            + "Type:      bool\r\n\r\nvisible:   a boolean scalar (1=the legend is added, 0=no legend: the legends of the map are removed)\r\n\r\nNotes:\r\n1.         the default value is 1\r\n2.         set this property before calling the AddBubbleLayer method\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xBubbleChartLegendVisible'0\r\n      'maps'⎕wi'xBubbleChartLegendVisible'\r\n0\r\n\r\n"
            + "See Also:\r\n    AddBubbleLayer\r\n    MaxBubbleSize\r\n    MinBubbleSize\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Documents the default value 0, unlike the Enabled and legend properties, whose
        /// documented default is 1.
        /// </summary>
        public string DisplayMainBubbleAttributeDoc()
        {
            return ("The DisplayMainBubbleAttribute property lets you get or set whether the AddBubbleLayer method\r\nwrites the value of the bubble attribute on each bubble\r\n\r\n"
            + "Syntax:    display←'maps'⎕wi'xDisplayMainBubbleAttribute'\r\n           'maps'⎕wi'xDisplayMainBubbleAttribute'display\r\n"
            + "or:        display←'ff.maps'⎕wi'*xDisplayMainBubbleAttribute'\r\n           'ff.maps'⎕wi'*xDisplayMainBubbleAttribute'display\r\n"
            + "Type:      bool\r\n\r\ndisplay:   a boolean scalar (1=the value is written on each bubble, 0=it is not)\r\n\r\nNotes:\r\n1.         the default value is 0\r\n2.         set this property before calling the AddBubbleLayer method\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xDisplayMainBubbleAttribute'1\r\n      'maps'⎕wi'xDisplayMainBubbleAttribute'\r\n1\r\n\r\n"
            + "See Also:\r\n    AddBubbleLayer\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// The page describes a folder path without a trailing backslash that keeps its letter
        /// case. It contrasts with RegisterFolder, whose result ends with a backslash, and with
        /// AssemblyPath, as the note says.
        /// </summary>
        public string FilesFolderDoc()
        {
            return ("The FilesFolder read-only property returns the folder of the WELROFEN.MapsDXNet.dll in use:\r\nthe folder where the ShapeFileDef property and the LoadShapeFile method look for the\r\n.shp shape files and their .dbf data files\r\n\r\n"
            + "Syntax:    folder←'maps'⎕wi'xFilesFolder'\r\nor:        folder←'ff.maps'⎕wi'*xFilesFolder'\r\n"
            + "Type:      string\r\n\r\nfolder:    the full path of the folder, without a \\ at the end\r\n\r\nNote:      unlike AssemblyPath, the path keeps its upper and lower case letters\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xFilesFolder'\r\nC:\\Users\\Pat\\AppData\\Local\\TorlaZa\\WELROFEN.MapsDXNet\r\n\r\n"
            + "See Also:\r\n    AssemblyPath\r\n    RegisterFolder\r\n    ShapeFileDef\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Documented default 60 pixels for the largest bubble; MinBubbleSizeDoc gives 6 for the
        /// smallest, so the documented range of diameters runs from 6 to 60 pixels.
        /// </summary>
        public string MaxBubbleSizeDoc()
        {
            return ("The MaxBubbleSize property lets you get or set the size in pixels of the biggest bubble\r\ndrawn by the AddBubbleLayer method\r\n\r\n"
            + "Syntax:    size←'maps'⎕wi'xMaxBubbleSize'\r\n           'maps'⎕wi'xMaxBubbleSize'size\r\n"
            + "or:        size←'ff.maps'⎕wi'*xMaxBubbleSize'\r\n           'ff.maps'⎕wi'*xMaxBubbleSize'size\r\n"
            + "Type:      int\r\n\r\nsize:      an integer scalar: the diameter in pixels of the bubble of the largest value\r\n\r\nNotes:\r\n1.         the default value is 60\r\n2.         set this property before calling the AddBubbleLayer method\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xMaxBubbleSize'40\r\n      'maps'⎕wi'xMaxBubbleSize'\r\n40\r\n\r\n"
            + "See Also:\r\n    MinBubbleSize\r\n    AddBubbleLayer\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Mirrors MaxBubbleSizeDoc line for line, with smallest in place of largest and a default
        /// of 6.
        /// </summary>
        public string MinBubbleSizeDoc()
        {
            return ("The MinBubbleSize property lets you get or set the size in pixels of the smallest bubble\r\ndrawn by the AddBubbleLayer method\r\n\r\n"
            + "Syntax:    size←'maps'⎕wi'xMinBubbleSize'\r\n           'maps'⎕wi'xMinBubbleSize'size\r\n"
            + "or:        size←'ff.maps'⎕wi'*xMinBubbleSize'\r\n           'ff.maps'⎕wi'*xMinBubbleSize'size\r\n"
            + "Type:      int\r\n\r\nsize:      an integer scalar: the diameter in pixels of the bubble of the smallest value\r\n\r\nNotes:\r\n1.         the default value is 6\r\n2.         set this property before calling the AddBubbleLayer method\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xMinBubbleSize'10\r\n      'maps'⎕wi'xMinBubbleSize'\r\n10\r\n\r\n"
            + "See Also:\r\n    MaxBubbleSize\r\n    AddBubbleLayer\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Read-only view of element 3 of ShapeFileDef, the cartesian argument of the last
        /// LoadShapeFile call.
        /// </summary>
        public string ShapeFileCartesianDoc()
        {
            return ("The ShapeFileCartesian read-only property tells if the current shape file uses cartesian\r\n(UTM) coordinates instead of latitudes and longitudes\r\n\r\n"
            + "Syntax:    cartesian←'maps'⎕wi'xShapeFileCartesian'\r\nor:        cartesian←'ff.maps'⎕wi'*xShapeFileCartesian'\r\n"
            + "Type:      bool\r\n\r\ncartesian: a boolean scalar: the 3rd element of the ShapeFileDef property\r\n           (the cartesian argument of the last LoadShapeFile call)\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XLoadShapeFile' 'usa'1 0\r\n      'maps'⎕wi'xShapeFileCartesian'\r\n0\r\n\r\n"
            + "See Also:\r\n    ShapeFileDef\r\n    ShapeFileClear\r\n    LoadShapeFile\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Read-only view of element 2 of ShapeFileDef, the clear argument; in its example, loading
        /// with clear set to 1 reads back as 1.
        /// </summary>
        public string ShapeFileClearDoc()
        {
            return ("The ShapeFileClear read-only property tells if the map was cleared before the current shape\r\nfile was loaded\r\n\r\n"
            + "Syntax:    clear←'maps'⎕wi'xShapeFileClear'\r\nor:        clear←'ff.maps'⎕wi'*xShapeFileClear'\r\n"
            + "Type:      bool\r\n\r\nclear:     a boolean scalar: the 2nd element of the ShapeFileDef property\r\n           (the clear argument of the last LoadShapeFile call)\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XLoadShapeFile' 'usa'1 0\r\n      'maps'⎕wi'xShapeFileClear'\r\n1\r\n\r\n"
            + "See Also:\r\n    ShapeFileDef\r\n    ShapeFileCartesian\r\n    LoadShapeFile\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// The property accepts two shapes of value: a bare name stands for clear 1 and cartesian
        /// 0, and a 3-element vector sets all three. In the example, ('usa'1 0) makes DataFileName
        /// resolve to usa.dbf in the files folder and gives 51 records.
        /// </summary>
        public string ShapeFileDefDoc()
        {
            // The notes say that setting the property does not draw and that the name is stored in
            // lower case without a .shp extension; LoadShapeFile is described as the only call on
            // these pages that both sets it and draws.
            return ("The ShapeFileDef property lets you get or set the definition of the current shape file:\r\nits name, whether the map is cleared first and whether it uses cartesian coordinates\r\n\r\n"
            + "Syntax:    def←'maps'⎕wi'xShapeFileDef'\r\n           'maps'⎕wi'xShapeFileDef'def\r\n"
            + "or:        def←'ff.maps'⎕wi'*xShapeFileDef'\r\n           'ff.maps'⎕wi'*xShapeFileDef'def\r\n"
            + "Type:      object\r\n\r\ndef:       either a string: the shape file name without extension (example: 'usa'),\r\n           clear is then 1 and cartesian 0\r\n           or a 3-element nested vector:\r\n           [1]= the shape file name without extension (example: 'usa')\r\n           [2]= a boolean scalar: 1 if the map must be cleared first\r\n           [3]= a boolean scalar: 1 if the shape file uses cartesian (UTM) coordinates\r\n\r\n"
            + "Notes:\r\n1.         the shape file (.shp) and its data file (.dbf) must be in the FilesFolder folder\r\n           (the folder of WELROFEN.MapsDXNet.dll)\r\n2.         setting this property does not draw the map: it tells the Db... methods and the\r\n           ShapeFileName and DataFileName properties which file to use;\r\n           the LoadShapeFile method sets it and draws the map\r\n3.         the name is stored in lower case and a .shp extension is removed\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'xShapeFileDef'('usa'1 0)\r\n      'maps'⎕wi'xDataFileName'\r\nC:\\Users\\Pat\\AppData\\Local\\TorlaZa\\WELROFEN.MapsDXNet\\usa.dbf\r\n      'maps'⎕wi'XDbNbRecords'\r\n51\r\n\r\n"
            + "See Also:\r\n    LoadShapeFile\r\n    ShapeFileName\r\n    DataFileName\r\n    ShapeFileClear\r\n    ShapeFileCartesian\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// minValue and maxValue are documented as kept for compatibility only; the bubble scale
        /// comes from the smallest and largest values of the field, and shapes whose value is 0 get
        /// no bubble.
        /// </summary>
        public string AddBubbleLayerDoc()
        {
            // The tooltipAttrs text describes two modes: for a Column<n> field, element 1+n is a
            // label; for any other field, the extra elements are field names. In the example,
            // 'Column1' takes its label 'Sales' from element 2 of ('NAME' 'Sales').
            return ("The AddBubbleLayer method draws a bubble on each shape of the current shape file:\r\nthe size of each bubble shows the value of a numeric field of the .dbf data file\r\n\r\n"
            + "Syntax:    'maps'⎕wi'XAddBubbleLayer'attribute minValue maxValue tooltipAttrs\r\nor:        'ff.maps'⎕wi'*XAddBubbleLayer'attribute minValue maxValue tooltipAttrs\r\n"
            + "C# Syntax: void AddBubbleLayer(string attribute, double minValue, double maxValue, object tooltipAttrs)\r\n\r\nattribute:     the name of the numeric field shown by the bubbles:\r\n               - one of the fields Column1, Column2... added to the data file with\r\n                 DbAddFields or DbWrite (the number after Column is used to find its\r\n                 label in tooltipAttrs), or\r\n               - any other numeric field of the data file (example: 'NUM1')\r\nminValue:      a number (kept for compatibility: the bubbles use the smallest value of the field)\r\nmaxValue:      a number (kept for compatibility: the bubbles use the largest value of the field)\r\ntooltipAttrs:  a string or a nested vector of strings:\r\n               [1]=   the field shown in bold at the top of each bubble tooltip (example: 'NAME')\r\n               [1+i]= with a field Column<n>: the label shown before the value of the field\r\n                      Columni in the tooltips; the label of the attribute field is also the\r\n                      header of the size legend\r\n                      with any other field: the name of a field whose value is shown in the\r\n                      tooltips; the header of the size legend is the attribute's name\r\n\r\n"
            + "Notes:\r\n1.         load a shape file first (LoadShapeFile) and add the numeric fields to its data file\r\n           (DbAddFields): the bubbles are drawn when the map data is loaded again\r\n2.         bubbles are only drawn for the shapes whose value is not 0\r\n3.         the BubbleChartLegendVisible, DisplayMainBubbleAttribute, MinBubbleSize and\r\n           MaxBubbleSize properties change the look of the bubbles: set them first\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0\r\n      fields←1 4⍴'Column1' 'Numeric'10 0\r\n      data←((⍴data),1)⍴data←?177⍴1000\r\n      'maps'⎕wi'XDbAddFields'fields data\r\n177\r\n      'maps'⎕wi'XAddBubbleLayer' 'Column1'0 0('NAME' 'Sales')\r\nor, with a field of the data file:\r\n      'maps'⎕wi'XAddBubbleLayer' 'POP_EST'0 0('NAME' 'GDP_MD_EST')\r\n\r\n"
            + "See Also:\r\n    BubbleChartLegendVisible\r\n    DisplayMainBubbleAttribute\r\n    MaxBubbleSize\r\n    MinBubbleSize\r\n    DbAddFields\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// The 4-element result holds name, .NET type, length and decimals, and all 4 elements are
        /// empty when the field does not exist. Callers therefore test the result for emptiness
        /// rather than expect an error.
        /// </summary>
        public string DbFieldDoc()
        {
            return ("The DbField method returns the description of one field of the .dbf data file of the\r\ncurrent shape file\r\n\r\n"
            + "Syntax:    field←'maps'⎕wi'XDbField'fieldName\r\nor:        field←'ff.maps'⎕wi'*XDbField'fieldName\r\n"
            + "C# Syntax: object[] DbField(string fieldName)\r\n\r\nfieldName: the name of the field (upper or lower case does not matter)\r\nfield:     a 4-element nested vector:\r\n           [1]= the field name\r\n           [2]= the .NET type of the field (String, Decimal, Double, DateTime, Boolean...)\r\n           [3]= the field length\r\n           [4]= the number of decimals\r\n           the 4 elements are empty when the data file has no such field\r\n\r\n"
            + "Note:      load a shape file first (LoadShapeFile or ShapeFileDef)\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0\r\n      'maps'⎕wi'XDbField' 'name'\r\n NAME  String  26  0\r\n\r\n"
            + "See Also:\r\n    DbFields\r\n    DbFieldNames\r\n    DbReadField\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// nbRecords counts from the first record and 0 means all records. An empty field value is
        /// returned as '', and an unknown field gives an empty vector.
        /// </summary>
        public string DbReadFieldDoc()
        {
            return ("The DbReadField method returns the values of one field of the .dbf data file of the\r\ncurrent shape file\r\n\r\n"
            + "Syntax:    values←'maps'⎕wi'XDbReadField'fieldName nbRecords\r\nor:        values←'ff.maps'⎕wi'*XDbReadField'fieldName nbRecords\r\n"
            + "C# Syntax: object DbReadField(string fieldName, int nbRecords)\r\n\r\nfieldName: the name of the field (upper or lower case does not matter)\r\nnbRecords: the number of records to read from the first one (0 = all the records)\r\nvalues:    a vector: one value per record (an empty value is returned as '')\r\n           an empty vector when the data file has no such field\r\n\r\n"
            + "Note:      load a shape file first (LoadShapeFile or ShapeFileDef)\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0\r\n      'maps'⎕wi'XDbReadField' 'NAME'3\r\n Afghanistan  Angola  Albania\r\n\r\n"
            + "See Also:\r\n    DbRead\r\n    DbField\r\n    DbNbRecords\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Returns only the first matching shape, searched in the first layer, and the value match
        /// ignores case. No match gives a 2x0 matrix, so the result keeps its two rows even when
        /// empty.
        /// </summary>
        public string GetShapeCoordsDoc()
        {
            return ("The GetShapeCoords method returns the contour points of the first shape of the map whose\r\nattribute has a given value\r\n\r\n"
            + "Syntax:    points←'maps'⎕wi'XGetShapeCoords'attribute value\r\nor:        points←'ff.maps'⎕wi'*XGetShapeCoords'attribute value\r\n"
            + "C# Syntax: double[,] GetShapeCoords(string attribute, string value)\r\n\r\nattribute: the name of a field of the .dbf data file (example: 'NAME')\r\nvalue:     the value looked for (upper or lower case does not matter)\r\npoints:    a 2-row matrix: one column per contour point\r\n           [1;]= the longitudes (X)\r\n           [2;]= the latitudes (Y)\r\n           a 2x0 matrix when no shape has this value\r\n\r\n"
            + "Note:      the shapes are looked for in the first layer of the map: load a shape file\r\n           with LoadShapeFile first\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XLoadShapeFile' 'Countries'1 0\r\n      ⍴'maps'⎕wi'XGetShapeCoords' 'NAME' 'France'\r\n2 74\r\n\r\n"
            + "See Also:\r\n    LoadShapeFile\r\n    MouseUp\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// Brief page with a single syntax form for each host style and one example line.
        /// </summary>
        public string RefreshDoc()
        {
            return ("The Refresh method redraws the map at once\r\n\r\n"
            + "Syntax:    'maps'⎕wi'XRefresh'\r\nor:        'ff.maps'⎕wi'*XRefresh'\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XRefresh'\r\n\r\n"
            + "See Also:\r\n    RemoveAllPushPins\r\n").ConvertAPLChars();
        }
        /// <summary>
        /// States that a cancelled Save dialog saves nothing. The See Also list names the other
        /// export formats and Print, whose help pages are not in this file.
        /// </summary>
        public string ExportToPDFDoc()
        {
            return ("The ExportToPDF method saves the map in a PDF file: a Save dialog asks for the file name\r\n\r\n"
            + "Syntax:    'maps'⎕wi'XExportToPDF'\r\nor:        'ff.maps'⎕wi'*XExportToPDF'\r\n\r\n"
            + "Note:      nothing is saved when the user cancels the Save dialog\r\n\r\n"
            + "Example:\r\n      'maps'⎕wi'XExportToPDF'\r\n\r\n"
            + "See Also:\r\n    ExportToPNG\r\n    ExportToRTF\r\n    ExportToXLS\r\n    ExportToXLSX\r\n    Print\r\n").ConvertAPLChars();
        }
        #endregion


    }
}
