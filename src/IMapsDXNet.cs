/*
 * Declares the members a COM client, such as an APL session, can call on the map component. They
 * cover display and zoom settings, navigation, push pins, overlays and colour layers, reads and
 * writes of a tabular attribute store, export and printing, hosting in a parent window, and
 * licensing queries. Most members have a partner ending in Doc that returns a help string. With no
 * InterfaceType attribute the interface is exposed as dual, so its vtable follows declaration
 * order. Reordering or inserting members breaks early-bound clients, so new members belong at the
 * end.
 */
using System.Runtime.InteropServices;

namespace WELROFEN.MapsDXNet;

/// <summary>
/// APL-facing surface of the MapsDXNet ActiveX/COM component.
/// </summary>
[ComVisible(true)]
[Guid(MapsDXNet.InterfaceId)]
public interface IMapsDXNet
{
    // ------------------ Properties (getters/setters) ------------------

    bool Enabled { get; set; }
    bool Visible { get; set; }

    string AssemblyName { get; }
    string AssemblyPath { get; }
    string[] AvailableMaps { get; }
    bool BubbleChartLegendVisible { get; set; }
    /// <summary>
    /// Array properties and parameters cross COM as SAFEARRAYs, so callers pass and receive whole
    /// arrays rather than pointers.
    /// </summary>
    double[] CenterPoint { get; set; }
    bool CalledFromAPL { get; set; }
    string DataFileName { get; set; }
    bool DisplayMainBubbleAttribute { get; set; }
    string[] Events { get; }
    string FilesFolder { get; }
    string[] Maps { get; }
    int MaxBubbleSize { get; set; }
    string MessageBoxCaption { get; set; }
    string[] Methods { get; }
    int MinBubbleSize { get; set; }
    string[] Properties { get; }
    bool ShapeFileCartesian { get; }
    bool ShapeFileClear { get; }
    /// <summary>
    /// Typed as object, this value travels as a VARIANT, so the interface does not fix what it
    /// holds and the implementation decides which forms it accepts.
    /// </summary>
    object ShapeFileDef { get; set; }
    string ShapeFileName { get; }
    bool ShowCoordinates { get; set; }
    bool ShowKilometersScale { get; set; }
    bool ShowMilesScale { get; set; }
    bool ShowNavPanel { get; set; }
    bool ShowScrollButtons { get; set; }
    bool ShowZoomTrackbar { get; set; }
    string Version { get; }
    int zHandle { get; }

    double ZoomLevel { get; set; }
    bool ZoomToFit { get; set; }

    // --------------------------- Methods ---------------------------

    void About();
    /// <summary>
    /// The tooltip attributes also arrive as a VARIANT, so a caller may pass any shape the
    /// implementation accepts.
    /// </summary>
    void AddBubbleLayer(string attribute, double minValue, double maxValue, object tooltipAttrs);
    void AddMiniMap();
    void AddPushPin(double latitude, double longitude, string tooltipText);
    /// <summary>
    /// This is a two-dimensional VARIANT SAFEARRAY, and the signature fixes neither the row and
    /// column layout nor the element types.
    /// </summary>
    void AddPushPins(object[,] coords);
    void AddPushPinXY(double X, double Y, string tooltipText);
    void AddTextOverlay(string text, int[] padding, int[] margin, string alignment);
    void ConnectToOpenStreetMap();
    void Colorize(
        string attribute,
        string legendAlignment,
        double[] ranges,
        string legendHeader,
        string legendDescription,
        string legendFormat);
    /// <summary>
    /// DbAddFields and DbWrite each take a field-definition matrix and a data matrix, both untyped
    /// two-dimensional arrays, and return an int. DbWrite also names the field that identifies
    /// records.
    /// </summary>
    int DbAddFields(object[,] fieldsMat, object[,] data);
    object[] DbField(string fieldName);
    object[,] DbFields();
    string[] DbFieldNames();
    int DbNbFields();
    int DbNbRecords();
    /// <summary>
    /// The isColHeaders flag decides whether the returned matrix carries header cells. Its exact
    /// layout is set by the implementation.
    /// </summary>
    object[,] DbRead(int nbRecords, bool isColHeaders);
    object DbReadField(string fieldName, int nbRecords);
    int DbWrite(string identifierField, object[,] fieldsMat, object[,] data);
    double[] GetCityLocation(string country, string town);
    string[] GetCountryCodes();
    string GetCountryForCode(string code);
    /// <summary>
    /// Unlike GetCountryForCode, which returns a string, this method returns a VARIANT, so its
    /// result type is not fixed by the signature.
    /// </summary>
    object GetCodeForCountry(string country);
    /// <summary>
    /// Coordinates come back as a rectangular double matrix selected by an attribute name and
    /// value.
    /// </summary>
    double[,] GetShapeCoords(string attribute, string value);
    void GoEast(double degrees);
    void GoNorth(double degrees);
    void GoSouth(double degrees);
    void GoWest(double degrees);
    void GoTo(double latitude, double longitude, double zoomLevel);
    void GoToCity(string country, string town, double zoomLevel);
    void LoadShapeFile(string shpFileName, bool clear, bool cartesian);
    void RemoveAllPushPins();
    void Refresh();
    void RestoreDataFile();
    void ShowAttribute(string attribute, bool show);

    // Help/doc strings
    string AssemblyNameDoc();
    string AssemblyPathDoc();
    string AvailableMapsDoc();
    string CalledFromAPLDoc();
    string CenterPointDoc();
    string DataFileNameDoc();
    string EventsDoc();
    string MapsDoc();
    string MessageBoxCaptionDoc();
    string MethodsDoc();
    string PropertiesDoc();
    string ShapeFileNameDoc();
    string ShowCoordinatesDoc();
    string ShowKilometersScaleDoc();
    string ShowMilesScaleDoc();
    string ShowNavPanelDoc();
    string ShowScrollButtonsDoc();
    string ShowZoomTrackbarDoc();
    string VersionDoc();
    string zHandleDoc();
    string ZoomLevelDoc();
    string ZoomToFitDoc();
    string AboutDoc();
    string AddMiniMapDoc();
    string AddPushPinDoc();
    string AddPushPinsDoc();
    string AddPushPinXYDoc();
    string AddTextOverlayDoc();
    string ColorizeDoc();
    string ConnectToOpenStreetMapDoc();
    string DbAddFieldsDoc();
    string DbFieldNamesDoc();
    string DbFieldsDoc();
    string DbNbFieldsDoc();
    string DbNbRecordsDoc();
    string DbReadDoc();
    string DbWriteDoc();
    /// <summary>
    /// These export and print actions sit in the help-string block but are ordinary void methods.
    /// Moving them would shift vtable slots like any other member.
    /// </summary>
    void ExportToPDF();
    void ExportToPNG();
    void ExportToRTF();
    void ExportToXLS();
    void ExportToXLSX();
    string GetCityLocationDoc();
    string GetCodeForCountryDoc();
    string GetCountryCodesDoc();
    string GetCountryForCodeDoc();
    string GoEastDoc();
    string GoNorthDoc();
    string GoSouthDoc();
    string GoToDoc();
    string GoToCityDoc();
    string GoWestDoc();
    string LoadShapeFileDoc();
    void Print();
    void PrintDialog();
    void PrintPreview();
    string RemoveAllPushPinsDoc();
    string RestoreDataFileDoc();
    string ShowAttributeDoc();
    string ClickDoc();
    string MouseUpDoc();
    /// <summary>
    /// The parent window handle arrives as an int. The rectangle is given as top, left, height,
    /// width, and Move takes the same order.
    /// </summary>
    void EmbedIn(int parentHwnd, int top, int left, int height, int width);
    void Move(int top, int left, int height, int width);
    void Destroy();
    string Activate(string key);
    string Status();
    int DaysRemaining();
    string Licensee();
    bool IsLicensed();
    string MachineCode();
    /// <summary>
    /// RegisteredDll and RegisterFolder are read-only properties declared among the methods, and
    /// each still has its Doc partner.
    /// </summary>
    string RegisteredDll { get; }
    string RegisteredDllDoc();
    string RegisterFolder { get; }
    string RegisterFolderDoc();

    string EnabledDoc();
    string VisibleDoc();
    string BubbleChartLegendVisibleDoc();
    string DisplayMainBubbleAttributeDoc();
    string FilesFolderDoc();
    string MaxBubbleSizeDoc();
    string MinBubbleSizeDoc();
    string ShapeFileCartesianDoc();
    string ShapeFileClearDoc();
    string ShapeFileDefDoc();
    string AddBubbleLayerDoc();
    string DbFieldDoc();
    string DbReadFieldDoc();
    string GetShapeCoordsDoc();
    string RefreshDoc();
    string ExportToPDFDoc();
    string ExportToPNGDoc();
    string ExportToRTFDoc();
    string ExportToXLSDoc();
    string ExportToXLSXDoc();
    string PrintDoc();
    string PrintDialogDoc();
    string PrintPreviewDoc();
    string EmbedInDoc();
    string MoveDoc();
    string DestroyDoc();
    string ActivateDoc();
    string StatusDoc();
    string DaysRemainingDoc();
    string LicenseeDoc();
    string IsLicensedDoc();
    string MachineCodeDoc();
}
