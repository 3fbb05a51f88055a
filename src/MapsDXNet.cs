/*
 * Hosts a DevExpress MapControl inside a COM-visible WinForms user control, so that an ActiveX
 * container can load shape-file maps and draw bubbles on them. The constructor builds a push-pin
 * layer, sets defaults, and wires up focus, validation and mouse handling. WndProc disposes the
 * control when the host destroys its window. ShapeFileDef resolves a shape-file name into the
 * assembly folder, and DataFileName derives the matching .dbf from it. AddBubbleLayer records the
 * bubble attribute, tooltip columns and legend, and CreateBubbles then turns loaded shapes into
 * bubble data, either at once or when the adapter raises ItemsLoaded.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;
using System.Threading;

using WELROFEN.Licensing;
using DevExpress.Utils;
using DevExpress.XtraMap;
using DevExpress.Map;
using DevExpress.XtraEditors.Controls;

namespace WELROFEN.MapsDXNet
{
	[ComVisible(true)]
	[Guid(ClassId)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IMapsDXNet))]
	[ComSourceInterfaces(typeof(IMapsDXNetEvents))]
	public partial class MapsDXNet : EmbeddableUserControl, IMapsDXNet, IProvideClassInfo
	{
		/// <summary>
		/// Registers the code-pages provider once per process, so Encoding.GetEncoding can resolve
		/// legacy Windows code pages that .NET does not include by default.
		/// </summary>
		static MapsDXNet() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); }

		private ImageLayer imageLayer1;

		private string shpFileName = "";

		/// <summary>
		/// AddBubbleLayer writes these bubble settings and CreateBubbles reads them, possibly later
		/// from ItemsLoaded, so both methods must see the same values.
		/// </summary>
		private string bubbleAttribute = "";
		private string[] bubbleTooltipAttributes = new string[0];
		private bool bubbleByColumns = true;

		private List<City> Cities;
		private List<Country> Countries;

		private ShapefileDataAdapter adapter;
		private VectorItemsLayer pushPinsLayer;
		private MapItemStorage mapStorage;
		private ShapeFile shapeFile;

		private VectorItemsLayer bubbleLayer;
		/// <summary>
		/// CreateBubbles clears and refills this list on every call, keeping only shapes whose
		/// bubble value is nonzero.
		/// </summary>
		private List<BubbleData> bubbleDs;
		private SizeLegend sizeLegend1;

		private readonly PinLock pinLock = new PinLock();
		private string dataFileName = "";     // data-file path (DataFileName property); derived from the shp's sibling .dbf
		private string messageBoxCaption = "";   // message box title (MessageBoxCaption property); empty = "WELROFEN.MapsDXNet v<version>"
		private double minMagnitude;
		private double maxMagnitude;
		/// <summary>
		/// Holds the parsed column number in column mode and -1 in attribute-name mode.
		/// </summary>
		private int bubbleAttributeColumnNo;

		/// <summary>
		/// Holds [name, clear, cartesian] in that order, as stored by the ShapeFileDef setter.
		/// </summary>
		private object[] shapeFileDef;

		private const double FitMargin = 0.04;
		private List<MapItem> fitItems;
		private VectorItemsLayer fitLayer;
		private bool fitPending;
		private System.Windows.Forms.Timer fitTimer;
		private CoordPoint lastFitCenter;
		private double lastFitZoom = double.NaN;

		private System.Drawing.Size scaleSize = System.Drawing.Size.Empty;
		private double scaleZoom = double.NaN;
		private double scaleSetZoom = double.NaN;
		private System.Drawing.Size scaleLastSize = System.Drawing.Size.Empty;

		private IContainer components;
		private MapControl mapControl1;
		private SaveFileDialog saveFileDialog1;

		[DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
		private static extern bool IsWindowVisible(nint hWnd);

		public const string ClassId = "10ae82a3-bae5-4263-b160-2874dc688a91";
		public const string InterfaceId = "b38d2c71-4b04-4309-9979-78315f9c0d23";
		public const string EventsId = "e316ec68-c40d-42a7-94a2-deb0b4548e13";
		#region ComRegisterMethods (only needed for COM registration)
		/// <summary>
		/// Gives COM hosts the class's type information through IProvideClassInfo.
		/// </summary>
		int IProvideClassInfo.GetClassInfo(out System.Runtime.InteropServices.ComTypes.ITypeInfo typeInfo)
		{
			return ComClassInfo.GetClassInfo(typeof(MapsDXNet), out typeInfo);
		}
		#endregion

		/// <summary>
		/// These declarations hide the inherited Control.Click and Control.MouseUp, so code using
		/// this type sees these delegate types.
		/// </summary>
		public event ClickEventHandler Click;
		public event MouseUpEventHandler MouseUp;

		public MapsDXNet()
		{
			// Serializes instance construction on a shared gate. The finally block releases the
			// gate even when setup fails, and the error is logged and then rethrown so that the
			// host still sees the failure.
			Monitor.Enter(WinFormsSetup.CreateGate);
			try
			{
				WinFormsSetup.Ensure();
				InitializeComponent();
				pinLock.Attach(this);

				// The push-pin layer gets its own item storage and is added to Layers before any
				// bubble layer that AddBubbleLayer adds later.
				mapStorage = new MapItemStorage();
				pushPinsLayer = new VectorItemsLayer();
				pushPinsLayer.Data = mapStorage;
				mapControl1.Layers.Add(pushPinsLayer);
				mapControl1.ShowToolTips = true;

				Cities = new List<City>();
				Countries = new List<Country>();

				// These defaults go through the public properties, so ZoomLevel is forwarded
				// straight to the map control.
				ZoomLevel = 2.11;
				CalledFromAPL = true;
				ZoomToFit = false;

				bubbleDs = new List<BubbleData>();
				mapControl1.ToolTipController = new ToolTipController { AllowHtmlText = true };
				DisplayMainBubbleAttribute = false;
				MinBubbleSize = 6;
				MaxBubbleSize = 60;
				BubbleChartLegendVisible = true;

				mapControl1.BorderStyle = BorderStyles.NoBorder;

				// Child controls added later are wired to ValidationHandler, so Leave and
				// Validating fire when focus moves outside the whole user control.
				LostFocus += new EventHandler(MapsDX_LostFocus);
				ControlAdded += new ControlEventHandler(MapsDX_ControlAdded);
				OnCreateControl();

				// Subscribes to this control's own Click and MouseUp events declared above, and to
				// the inner map's Click and MouseUp.
				Click += new ClickEventHandler(MapsDX_Click);
				MouseUp += new MouseUpEventHandler(MapsDX_MouseUp);
				Resize += new EventHandler(MapsDX_Resize);
				mapControl1.Click += new EventHandler(MapControl1_Click);
				mapControl1.MouseUp += new MouseEventHandler(MapControl1_MouseUp);
			}
			catch (Exception ex)
			{
				WinFormsSetup.LogCreateError(ex);
				throw;
			}
			finally
			{
				Monitor.Exit(WinFormsSetup.CreateGate);
			}
		}

		private void MapsDX_ControlAdded(object sender, ControlEventArgs e) { ActiveXControlHelpers.WireUpHandlers(e.Control, ValidationHandler); }

		private void MapsDX_LostFocus(object sender, EventArgs e) { ActiveXControlHelpers.HandleFocus(this); }

		/// <summary>
		/// Acts only once focus has left this control and all of its children. It raises Leave,
		/// then Validating. If validation is cancelled, focus returns to the active child and
		/// Validated is not raised.
		/// </summary>
		internal void ValidationHandler(object sender, EventArgs e)
		{
			if (ContainsFocus) return;

			OnLeave(e);

			if (CausesValidation)
			{
				CancelEventArgs ce = new CancelEventArgs();
				OnValidating(ce);
				if (ce.Cancel && ActiveControl != null)
				{
					ActiveControl.Focus();
					return;
				}

				OnValidated(e);
			}
		}

		/// <summary>
		/// Every message, including WM_DESTROY after Dispose has run, still reaches the base
		/// handler at the end.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x0007) // WM_SETFOCUS
				OnEnter(EventArgs.Empty);
			else if (m.Msg == 0x0210 &&          // WM_PARENTNOTIFY
				(m.WParam.ToInt32() == 0x0201 || // WM_LBUTTONDOWN
				m.WParam.ToInt32() == 0x0204))   // WM_RBUTTONDOWN
			{
				// This shouldn't be necessary but in some cases a control hosted with a HWND host
				// doesn't get the Enter event when clicked.
				if (!ContainsFocus) OnEnter(EventArgs.Empty);
			}
			// Free the managed UserControl's resources when the ActiveX container destroys its window
			// (in-proc only: plain Dispose, no DllUnregisterServer/regasm required).
			else if (m.Msg == 0x0002 && !IsDisposed && !Disposing)  // WM_DESTROY
				Dispose();

			base.WndProc(ref m);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BackgroundColor
		{
			get
			{
				// The host exchanges colors as OLE color integers; the helpers convert between
				// these and BackColor.
				return ActiveXControlHelpers.GetOleColorFromColor(BackColor);
			}

			set
			{
				BackColor = ActiveXControlHelpers.GetColorFromOleColor(value);
			}
		}


		public override Image BackgroundImage
		{
			// The getter always reports no image. The setter shows a notice for a non-null image
			// and always clears the base image.
			get
			{
				return null;
			}

			set
			{
				if (value != null)
					System.Windows.Forms.MessageBox.Show(
						"Setting the background image of an Interop UserControl is not supported, please use a " + 
						"PictureBox instead.",
						"Information");

				base.BackgroundImage = null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is enabled.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Enabled
		{
			// Passes straight through to the base property.
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ForegroundColor
		{
			get
			{
				return ActiveXControlHelpers.GetOleColorFromColor(ForeColor);
			}

			set
			{
				ForeColor = ActiveXControlHelpers.GetColorFromOleColor(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Visible
		{
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		/// <summary>
		/// Lower-cases the assembly directory, strips a "file:\" prefix, then appends the assembly
		/// name with ".dll". For example, a directory C:\Apps\Maps gives
		/// c:\apps\maps\&lt;name&gt;.dll.
		/// </summary>
		public string AssemblyName { get { string name = Assembly.GetExecutingAssembly().GetName().Name; return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).ToLower().Replace(@"file:\", "").Trim(), name + ".dll"); } }

		public string AssemblyPath { get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).ToLower().Replace(@"file:\", "").Trim(); } }

		/// <summary>
		/// Lists the base names of the .shp files in FilesFolder, for example "world" for
		/// world.shp.
		/// </summary>
		public string[] AvailableMaps { get { return Directory.GetFiles(FilesFolder, "*.shp").Select(f => Path.GetFileNameWithoutExtension(f)).ToArray(); } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BubbleChartLegendVisible { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CalledFromAPL { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double[] CenterPoint { get { return [((GeoPoint)mapControl1.CenterPoint).Latitude, ((GeoPoint)mapControl1.CenterPoint).Longitude]; } set { mapControl1.CenterPoint = new GeoPoint(value[0],value[1]); } }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string DataFileName
    {
	  get
	  {
		// Read property: the DBF must sit next to the .shp, so derive it.
		// It refreshes whenever ShapeFileDef points at a new .shp.
		if (ShapeFileClass.Name == null) return "";
		else
		{
			dataFileName = Path.Combine(Path.GetDirectoryName(ShapeFileClass.Name), Path.GetFileNameWithoutExtension(ShapeFileClass.Name) + ".dbf");
			return dataFileName;
		}
	  }
      set
      {
	    dataFileName = value;
      }
    }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DisplayMainBubbleAttribute { get; set; }

		public string[] Events 
		{ 
			get 
			{
				// Collects the runtime type's public events whose handler type is outside the
				// System namespace. For example, Click with a non-System handler becomes
				// "onXClick". The list is returned sorted.
				List<string> list = new List<string>();
				foreach (var eventInfo in GetType().GetEvents())
				{
					string name = eventInfo.Name;
					if (!eventInfo.EventHandlerType.FullName.StartsWith("System."))
					{
						list.Add("on" + "X" + name);                      
					}
				}
				return list.OrderBy(x => x).ToArray();
			}
		}

		public string FilesFolder { get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); } }

		/// <summary>
		/// Returns 0 until the window handle exists; after that it returns the handle cast to int.
		/// </summary>
		public int zHandle { get { if (IsHandleCreated == false) return 0; else return (int)Handle; } }

		public MapControl MapsDXControl { get { return mapControl1; } }

		public string[] Maps { get { return AvailableMaps; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MaxBubbleSize { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string MessageBoxCaption                 // Get: the effective title (custom or default); Set: a custom one
		{
			get
			{
				// For example, assembly version 3.5 gives the caption "WELROFEN.MapsDXNet v3.05".
				if (messageBoxCaption == "") return "WELROFEN.MapsDXNet v" + Version;
				return messageBoxCaption;
			}
			set { messageBoxCaption = value; }
		}

		public string[] Methods 
		{
			get
			{
				// Lists the IMapsDXNet members that are not property accessors, each prefixed with
				// "X" and sorted.
				List<string> list = new List<string>();
				foreach (var mInfo in typeof(IMapsDXNet).GetMethods())
				{
					string name = mInfo.Name;
					if (!name.StartsWith("get_") && !name.StartsWith("set_"))
					{
						list.Add("X" + name);
					}
				}
				return list.OrderBy(x => x).ToArray();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinBubbleSize { get; set; }

		public string[] Properties 
		{
			get
			{
				// Lists the IMapsDXNet properties, each prefixed with lower-case "x" and sorted.
				List<string> list = new List<string>();
				foreach (var pInfo in typeof(IMapsDXNet).GetProperties())
				{
					string name = pInfo.Name;
					list.Add("x" + name);
				}
				return list.OrderBy(x => x).ToArray();
			}
		}

		public bool ShapeFileCartesian { get { return ShapeFileClass.Cartesian; } }

		public bool ShapeFileClear { get { return ShapeFileClass.Clear; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ShapeFileDef
		{
			get
			{
				return shapeFileDef;
			}
			set
			{
				try
				{
					// A bare string becomes [name, true, false], meaning Clear is on and Cartesian
					// is off; an object[] is stored as given; any other type leaves everything
					// unchanged.
					if (value is string)
						shapeFileDef = [value, true, false];
					else if (value is object[])
						shapeFileDef = (object[])value;
					else
						return;

					// Trims and lower-cases the name, drops ".shp", and resolves it into
					// FilesFolder. For example, " World.SHP" becomes FilesFolder\world.shp. An
					// array shorter than three items, or with values that cannot convert, ends up
					// in the message box, but shapeFileDef has already been replaced by then.
					var name = Convert.ToString(shapeFileDef[0]).Trim().ToLower(); if (name.EndsWith(".shp")) name = name.Replace(".shp", "");
					ShapeFileClass.Name = Path.Combine(FilesFolder, name + ".shp");
					ShapeFileClass.Clear = Convert.ToBoolean(shapeFileDef[1]);
					ShapeFileClass.Cartesian = Convert.ToBoolean(shapeFileDef[2]);
					shapeFile = new ShapeFile { Name = Path.GetFileNameWithoutExtension(ShapeFileClass.Name), Clear = ShapeFileClass.Clear, Cartesian = ShapeFileClass.Cartesian };
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.MessageEx());
				}
			}

		}

		/// <summary>
		/// Returns an empty string when no shape file has been defined.
		/// </summary>
		public string ShapeFileName { get { if (ShapeFileClass.Name == null) return ""; else return ShapeFileClass.Name; } }

   [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowCoordinates { get { return mapControl1.NavigationPanelOptions.ShowCoordinates; } set { mapControl1.NavigationPanelOptions.ShowCoordinates = value; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowKilometersScale { get { return mapControl1.NavigationPanelOptions.ShowKilometersScale; } set { mapControl1.NavigationPanelOptions.ShowKilometersScale = value; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowMilesScale { get { return mapControl1.NavigationPanelOptions.ShowMilesScale; } set { mapControl1.NavigationPanelOptions.ShowMilesScale = value; } }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowNavPanel { get { return mapControl1.NavigationPanelOptions.Visible; } set { mapControl1.NavigationPanelOptions.Visible = value; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowScrollButtons { get { return mapControl1.NavigationPanelOptions.ShowScrollButtons; } set { mapControl1.NavigationPanelOptions.ShowScrollButtons = value; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowZoomTrackbar { get { return mapControl1.NavigationPanelOptions.ShowZoomTrackbar; } set { mapControl1.NavigationPanelOptions.ShowZoomTrackbar = value; } }

   /// <summary>
   /// The minor part is padded to two digits, so version 3.5 reads as "3.05".
   /// </summary>
   public string Version { get { Version V = Assembly.GetExecutingAssembly().GetName().Version; return V.Major.ToString() + "." + V.Minor.ToString("D2"); } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double ZoomLevel { get { return mapControl1.ZoomLevel; } set { mapControl1.ZoomLevel = value; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ZoomToFit { get; set; }

		private static string AboutLicensedTo(int days)
		{
			// A licensed copy shows its licensee or a placeholder. With no licence and no days
			// left, it reports that no key exists. Otherwise it reports a trial, with the day
			// count taken from the TrialDays assembly metadata when that entry is present.
			if (LicenseGuard.IsLicensed())
			{
				var n = LicenseGuard.Licensee();
				return n.Length == 0 ? "(no name in the key)" : n;
			}
			if (days <= 0) return "(no licence key)";
			foreach (var a in Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyMetadataAttribute), false))
				if (((AssemblyMetadataAttribute)a).Key == "WELROFEN.Licensing.TrialDays")
					return ((AssemblyMetadataAttribute)a).Value + "-day trial";
			return "trial";
		}

    public void About()
		{
			WinFormsSetup.Ensure();
			var n = Assembly.GetExecutingAssembly().GetName().Name;
			var rd = RegisteredDll;
			var days = LicenseGuard.DaysRemaining();
			// A day count of 36500 or more, roughly a century, is shown as unlimited.
			System.Windows.Forms.MessageBox.Show(
				n + "\nVersion " + Version + "\n© Galnobex Consulting\n\nLicensed to:       " + AboutLicensedTo(days)
				+ "\n" + LicenseGuard.Status() + "\nRemaining days:    " + (days >= 36500 ? "unlimited" : days.ToString())
				+ "\nRegistered dll:\n" + (rd.Length == 0 ? "(not registered)" : rd),
				n, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information,
				System.Windows.Forms.MessageBoxDefaultButton.Button1, (System.Windows.Forms.MessageBoxOptions)0x50000); // MB_TOPMOST | MB_SETFOREGROUND
		}

		/// <summary>
		/// Create a bubble layer on the map from the given data.
		/// </summary>
		/// <param name="attribute">Dbf access method or column name (if the Dbf file has no headers).</param>
		/// <param name="minValue">Minimum bubble value.</param>
		/// <param name="maxValue">Maximum bubble value.</param>
		/// <param name="tooltipAttrs">String or array of strings for the tooltips of the points.</param>
		public void AddBubbleLayer(string attribute, double minValue, double maxValue, object tooltipAttrs)
    {
		// The licence check runs before any bubble state changes.
		LicenseGuard.Ensure();
      bubbleAttribute = attribute;

			// "Column3" selects column mode with column 3, and a bare "3" does too, for the field
			// Column3. Any other text selects attribute-name mode with column -1.
			if (int.TryParse(bubbleAttribute.Replace("Column", ""), out int columnNo))
			{
				bubbleByColumns = true;
				bubbleAttributeColumnNo = columnNo;
				if (!bubbleAttribute.StartsWith("Column")) bubbleAttribute = "Column" + columnNo;
			}
			else
			{
				bubbleByColumns = false;
				bubbleAttributeColumnNo = -1;
			}

			minMagnitude = minValue;
      maxMagnitude = maxValue;

      // The passed bounds are replaced by the minimum and maximum of the values DbReadField
      // returns for the attribute; those values must be non-empty for Min and Max to succeed.
      double[] attrVals = DbReadField(bubbleAttribute, 0).ToDoubleArray();

      minMagnitude = minValue = attrVals.Min();
      maxMagnitude = maxValue = attrVals.Max();

      ShowAttribute("", false);

			bubbleLayer = new VectorItemsLayer();

			bubbleDs.Clear();
      // Removing the handler before adding it keeps exactly one ItemsLoaded subscription across
      // repeated calls.
      adapter.ItemsLoaded -= new ItemsLoadedEventHandler(Adapter_ItemsLoaded);
			adapter.ItemsLoaded += new ItemsLoadedEventHandler(Adapter_ItemsLoaded);
			bubbleLayer.ShapeTitlesPattern = "{NAME}";
			bubbleLayer.ShapeTitlesVisibility = VisibilityMode.Hidden;

			// An argument that is neither a string nor a string[] aborts the call after the
			// message, before any layer or legend is added.
			if (tooltipAttrs is string) bubbleTooltipAttributes = [(string)tooltipAttrs]; 
			else if (tooltipAttrs is string[]) bubbleTooltipAttributes = (string[])tooltipAttrs; 
			else { System.Windows.Forms.MessageBox.Show("The 4th argument must be a string or an array of strings!"); return; }
			string tooltip = "";
			// Entry 0 becomes the bold title, which is that entry in column mode and {NAME}
			// otherwise. Entry i becomes "label: {Columni}". For example, ["Column1","Pop","Area"]
			// gives "<b>{Column1}</b>", then "Pop: {Column1}" and "Area: {Column2}". A title-only
			// pattern with an empty name is not applied.
			for (int i = 0; i < bubbleTooltipAttributes.Length; i++)
			{
				if (i == 0)
					tooltip = "<b>{" + (bubbleByColumns ? bubbleTooltipAttributes[0] : "NAME") + "}</b>";
				else tooltip += "\r\n" + bubbleTooltipAttributes[i] + ": {Column" + i.ToString() + "}";
			}
			if ((tooltip.Length > 0) && (tooltip.Trim() != "<b>{}</b>")) bubbleLayer.ToolTipPattern = tooltip;

			if (BubbleChartLegendVisible)
			{
				sizeLegend1 = new SizeLegend();
				// In column mode, the column number also indexes the tooltip array to pick the
				// header, so it must be a valid index there.
				sizeLegend1.Header = bubbleByColumns ? bubbleTooltipAttributes[bubbleAttributeColumnNo] : bubbleAttribute;
				sizeLegend1.Visibility = VisibilityMode.Visible;
				sizeLegend1.Alignment = LegendAlignment.BottomRight;
				var int_min = Convert.ToInt32(minMagnitude);
				var int_max = Convert.ToInt32(maxMagnitude);
				// Builds six steps from the minimum upward; the top step is min + 5/6 of the
				// range. With min 10, max 70 and MaxBubbleSize 60, the values are 10 to 60 and the
				// markers run from 9 (60·10/70 = 8.57, rounded) to 51.
				var scale = (maxValue - minValue) / 6;
				for (int i = 0; i < 6; i++)
				{
					var val = Convert.ToInt32(minValue + i * scale);
					var markerSize = Convert.ToInt32((MaxBubbleSize * (minValue + i * scale)) / maxValue);
					SizeLegendItem slegend = new SizeLegendItem();
					slegend.MarkerSize = markerSize;
					slegend.Text = val.ToString();
					slegend.Value = val;
					sizeLegend1.CustomItems.Add(slegend);
				}
				mapControl1.Legends.Clear();
				mapControl1.Legends.Add(sizeLegend1);
			}
			else mapControl1.Legends.Clear();
			mapControl1.Layers.Add(bubbleLayer);

			// Shapes that are already loaded get bubbles now; shapes loaded later arrive through
			// Adapter_ItemsLoaded, and both paths go through CreateBubbles.
			var items = adapter.Items.Cast<MapItem>().ToList();
			if (items.Count > 0) CreateBubbles(items);

            mapControl1.Refresh();
		}

		private void Adapter_ItemsLoaded(object sender, ItemsLoadedEventArgs e)
		{
			CreateBubbles(e.Items.Cast<MapItem>().ToList());
		}

		private void CreateBubbles(List<MapItem> items)
		{
			// ItemsLoaded may fire off the UI thread, so the work is re-posted to the control's
			// thread with BeginInvoke.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => CreateBubbles(items)));
				return;
			}

			// Returns without effect until AddBubbleLayer has created a bubble layer.
			if (bubbleLayer == null)
				return;

            try
            {
				bubbleDs.Clear();
				// Each item is cast to MapShape; a failed cast, or a missing attribute, lands in
				// the catch block and shows a message instead of bubbles.
				foreach (MapShape shape in items)
				{
					// The bubble sits at the shape's center, with latitude taken from Y and
					// longitude from X.
					CoordPoint coords = shape.GetCenter();
					BubbleData bubbleData = new BubbleData();
					bubbleData.Lat = coords.GetY();
					bubbleData.Lon = coords.GetX();
					bubbleData.Val = Convert.ToDouble(shape.Attributes[bubbleAttribute].Value);
					for (int index = 0; index < bubbleTooltipAttributes.Length; index++)
					{
						if (bubbleTooltipAttributes[index].Trim().Length > 0)
						{
							// Entry 0 is always looked up by its own text. Later entries use
							// "Column<index>" in column mode, or their own text otherwise. Blank
							// entries and indexes above 9 are skipped.
							string attr = bubbleByColumns ? "Column" + index.ToString() : bubbleTooltipAttributes[index];
							switch (index)
							{
								case 0: bubbleData.Field1 = shape.Attributes[bubbleTooltipAttributes[index]].Value.ToString(); break;
								case 1: bubbleData.Field2 = shape.Attributes[attr].Value.ToString(); break;
								case 2: bubbleData.Field3 = shape.Attributes[attr].Value.ToString(); break;
								case 3: bubbleData.Field4 = shape.Attributes[attr].Value.ToString(); break;
								case 4: bubbleData.Field5 = shape.Attributes[attr].Value.ToString(); break;
								case 5: bubbleData.Field6 = shape.Attributes[attr].Value.ToString(); break;
								case 6: bubbleData.Field7 = shape.Attributes[attr].Value.ToString(); break;
								case 7: bubbleData.Field8 = shape.Attributes[attr].Value.ToString(); break;
								case 8: bubbleData.Field9 = shape.Attributes[attr].Value.ToString(); break;
								case 9: bubbleData.Field10 = shape.Attributes[attr].Value.ToString(); break;
							}
						}
					}
					// Shapes whose value is zero get no bubble.
					if (bubbleData.Val != 0) bubbleDs.Add(bubbleData);
				}

                bubbleLayer.Data = CreateBubbleData();

				if (DisplayMainBubbleAttribute)
				{
					bubbleLayer.ShapeTitlesPattern = "{" + bubbleAttribute + "}";
					bubbleLayer.ShapeTitlesVisibility = VisibilityMode.Visible;
				}

				// Bubble data is assigned first, and the colorizer is set afterwards for this
				// layer.
				bubbleLayer.Colorizer = CreateBubbleColorizer();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.MessageEx());
            }

		}

	}
}
