/*
 * Part of the MapsDXNet user control. It holds a set of Doc methods that each return a fixed help
 * text for one ⎕wi method, the Dispose override, and the designer setup that docks one DevExpress
 * MapControl to fill the control. It also holds PinLock, which keeps one map item collection under
 * BeginUpdate until a Flush posted to the control's UI thread, so that item changes made before
 * that message runs are released by a single EndUpdate. The two event delegate types are kept out
 * of COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraMap;

namespace WELROFEN.MapsDXNet
{
    public partial class MapsDXNet : EmbeddableUserControl, IMapsDXNet
    {
        public string ExportToPNGDoc()
        {
            return Extensions.ConvertAPLChars("The ExportToPNG method saves the map as a PNG picture: a Save dialog asks for the file name" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XExportToPNG'" +
                "\r\nor:        'ff.maps'\u2395wi'*XExportToPNG'" +
                "\r\n\r\nNote:      nothing is saved when the user cancels the Save dialog" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XExportToPNG'" +
                "\r\n\r\nSee Also:\r\n    ExportToPDF\r\n    ExportToRTF\r\n    ExportToXLS\r\n    ExportToXLSX\r\n");
        }

        /// <summary>
        /// Help for XExportToRTF, with the same layout as the PNG text; its See Also list names the
        /// other four export methods.
        /// </summary>
        public string ExportToRTFDoc()
        {
            return Extensions.ConvertAPLChars("The ExportToRTF method saves the map in an RTF document: a Save dialog asks for the file name" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XExportToRTF'" +
                "\r\nor:        'ff.maps'\u2395wi'*XExportToRTF'" +
                "\r\n\r\nNote:      nothing is saved when the user cancels the Save dialog" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XExportToRTF'" +
                "\r\n\r\nSee Also:\r\n    ExportToPDF\r\n    ExportToPNG\r\n    ExportToXLS\r\n    ExportToXLSX\r\n");
        }

        /// <summary>
        /// Help for XExportToXLS, the .xls workbook format; its first sentence continues on a
        /// second literal line, and See Also starts with ExportToXLSX.
        /// </summary>
        public string ExportToXLSDoc()
        {
            return Extensions.ConvertAPLChars("The ExportToXLS method saves the map in an Excel 97-2003 (.xls) workbook: a Save dialog" +
                "\r\nasks for the file name" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XExportToXLS'" +
                "\r\nor:        'ff.maps'\u2395wi'*XExportToXLS'" +
                "\r\n\r\nNote:      nothing is saved when the user cancels the Save dialog" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XExportToXLS'" +
                "\r\n\r\nSee Also:\r\n    ExportToXLSX\r\n    ExportToPDF\r\n    ExportToPNG\r\n    ExportToRTF\r\n");
        }

        /// <summary>
        /// Help for XExportToXLSX, mirroring the XLS text with the two names swapped in See Also.
        /// </summary>
        public string ExportToXLSXDoc()
        {
            return Extensions.ConvertAPLChars("The ExportToXLSX method saves the map in an Excel (.xlsx) workbook: a Save dialog asks for" +
                "\r\nthe file name" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XExportToXLSX'" +
                "\r\nor:        'ff.maps'\u2395wi'*XExportToXLSX'" +
                "\r\n\r\nNote:      nothing is saved when the user cancels the Save dialog" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XExportToXLSX'" +
                "\r\n\r\nSee Also:\r\n    ExportToXLS\r\n    ExportToPDF\r\n    ExportToPNG\r\n    ExportToRTF\r\n");
        }

        /// <summary>
        /// Help for XPrint: the text says it prints to the default printer with no dialog, which
        /// sets it apart from PrintDialog and PrintPreview.
        /// </summary>
        public string PrintDoc()
        {
            return Extensions.ConvertAPLChars("The Print method prints the map on the default printer, without showing any dialog" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XPrint'" +
                "\r\nor:        'ff.maps'\u2395wi'*XPrint'" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XPrint'" +
                "\r\n\r\nSee Also:\r\n    PrintDialog\r\n    PrintPreview\r\n    ExportToPDF\r\n");
        }

        /// <summary>
        /// Help for XPrintDialog: printer, pages and copies are chosen in the dialog, and printing
        /// happens only when the user confirms.
        /// </summary>
        public string PrintDialogDoc()
        {
            return Extensions.ConvertAPLChars("The PrintDialog method shows the Print dialog (choice of the printer, the pages, the number" +
                "\r\nof copies) and prints the map when the user clicks Print" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XPrintDialog'" +
                "\r\nor:        'ff.maps'\u2395wi'*XPrintDialog'" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XPrintDialog'" +
                "\r\n\r\nSee Also:\r\n    Print\r\n    PrintPreview\r\n");
        }

        /// <summary>
        /// Help for XPrintPreview, which takes no arguments; the preview window lets the user print
        /// or export from it.
        /// </summary>
        public string PrintPreviewDoc()
        {
            return Extensions.ConvertAPLChars("The PrintPreview method shows the map in a print preview window, from which the user can" +
                "\r\nprint it or export it" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XPrintPreview'" +
                "\r\nor:        'ff.maps'\u2395wi'*XPrintPreview'" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XPrintPreview'" +
                "\r\n\r\nSee Also:\r\n    Print\r\n    PrintDialog\r\n");
        }

        /// <summary>
        /// Help for XEmbedIn, which takes five arguments: the parent window handle, then top, left,
        /// height and width in pixels. Its notes order the calls as Create, one XEmbedIn, then
        /// XMove or XDestroy. A second form creates the map as a child of the form with where and
        /// needs no XEmbedIn.
        /// </summary>
        public string EmbedInDoc()
        {
            return Extensions.ConvertAPLChars("The EmbedIn method places the map control inside an APL form (or any other window)" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XEmbedIn'parentHwnd top left height width" +
                "\r\nor:        'ff.maps'\u2395wi'*XEmbedIn'parentHwnd top left height width" +
                "\r\n\r\nparentHwnd:  the Windows handle of the APL form (its hwnd property)" +
                "\r\ntop:         the vertical position of the control inside the form, in pixels" +
                "\r\nleft:        the horizontal position of the control inside the form, in pixels" +
                "\r\nheight:      the height of the control, in pixels" +
                "\r\nwidth:       the width of the control, in pixels" +
                "\r\n\r\nNotes:" +
                "\r\n1.         Call XEmbedIn once, just after the object has been created with its" +
                "\r\n           WELROFEN.MapsDXNet.MapsDXNet name: the map is not visible before" +
                "\r\n2.         This method checks the licence (the licence key is read again at each call):" +
                "\r\n           without a valid licence or trial an error is signalled (see the Status and" +
                "\r\n           Activate methods)" +
                "\r\n3.         Use the Move method to move or resize the control later" +
                "\r\n4.         Use the Destroy method to remove the control from the form" +
                "\r\n5.         XEmbedIn is not needed when the map is created the way of the former" +
                "\r\n           ActiveX control, as a child of the form with its where property (second" +
                "\r\n           example): the map is then in the form at once, and where moves it" +
                "\r\n\r\nExample:" +
                "\r\n      'fmMaps'\u2395wi'Create' 'Form'('scale'5)('size'600 900)" +
                "\r\n      hwnd\u2190'fmMaps'\u2395wi'hwnd'" +
                "\r\n      'maps'\u2395wi'Create' 'WELROFEN.MapsDXNet.MapsDXNet'" +
                "\r\n      'maps'\u2395wi'XEmbedIn'hwnd 0 0 560 880" +
                "\r\n      'maps'\u2395wi'XConnectToOpenStreetMap'" +
                "\r\n\r\nExample (the way of the former ActiveX control, no XEmbedIn):" +
                "\r\n      'ff'\u2395wi'*Create' 'Form'('*scale'5)('*size'600 900)" +
                "\r\n      'ff'\u2395wi'*.maps.Create' 'WELROFEN.MapsDXNet.MapsDXNet'('*where'0 0 560 880)" +
                "\r\n      'ff.maps'\u2395wi'*XConnectToOpenStreetMap'" +
                "\r\n\r\nSee Also:\r\n    Move\r\n    Destroy\r\n    zHandle\r\n");
        }

        /// <summary>
        /// Help for XMove, which takes the same four pixel values as XEmbedIn without the handle;
        /// the note asks for it to be called from the form's resize handler.
        /// </summary>
        public string MoveDoc()
        {
            return Extensions.ConvertAPLChars("The Move method moves and resizes the map control inside the APL form" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XMove'top left height width" +
                "\r\nor:        'ff.maps'\u2395wi'*XMove'top left height width" +
                "\r\n\r\ntop:       the vertical position of the control inside the form, in pixels" +
                "\r\nleft:      the horizontal position of the control inside the form, in pixels" +
                "\r\nheight:    the height of the control, in pixels" +
                "\r\nwidth:     the width of the control, in pixels" +
                "\r\n\r\nNote:      call this method from the event handler that runs when the APL form is resized," +
                "\r\n           so that the map follows the size of the form" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XEmbedIn'hwnd 0 0 560 880" +
                "\r\n      'maps'\u2395wi'XMove'40 0 520 880" +
                "\r\n\r\nSee Also:\r\n    EmbedIn\r\n    Destroy\r\n");
        }

        /// <summary>
        /// Help for XDestroy: the object cannot be used afterwards, and the example orders
        /// XDestroy, then deleting the object, then deleting the form.
        /// </summary>
        public string DestroyDoc()
        {
            return Extensions.ConvertAPLChars("The Destroy method removes the map control from the APL form and frees the memory it uses" +
                "\r\n\r\nSyntax:    'maps'\u2395wi'XDestroy'" +
                "\r\nor:        'ff.maps'\u2395wi'*XDestroy'" +
                "\r\n\r\nNotes:" +
                "\r\n1.         After this method the object can no longer be used: delete it" +
                "\r\n2.         Call this method before the APL form is deleted" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XDestroy'" +
                "\r\n      'maps'\u2395wi'Delete'" +
                "\r\n      'fmMaps'\u2395wi'Delete'" +
                "\r\n\r\nSee Also:\r\n    EmbedIn\r\n");
        }

        /// <summary>
        /// Help for XActivate: one string key goes in and OK or INVALID KEY comes back; the text
        /// says a valid key is stored on the PC and that the call itself needs no licence.
        /// </summary>
        public string ActivateDoc()
        {
            return Extensions.ConvertAPLChars("The Activate method installs a WELROFEN.MapsDXNet licence key on this PC" +
                "\r\n\r\nSyntax:    result\u2190'maps'\u2395wi'XActivate'key" +
                "\r\nor:        result\u2190'ff.maps'\u2395wi'*XActivate'key" +
                "\r\n\r\nkey:       (string) the licence key received from Galnobex Consulting" +
                "\r\nresult:    (string) OK when the key is valid: it is then stored on this PC" +
                "\r\n           INVALID KEY when the key is not valid for WELROFEN.MapsDXNet (or for this PC)" +
                "\r\n\r\nNotes:" +
                "\r\n1.         Once per PC is enough: the key stays installed" +
                "\r\n2.         This method needs no licence itself" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XActivate' 'LICENSE_KEY'" +
                "\r\nOK" +
                "\r\n      'maps'\u2395wi'XStatus'" +
                "\r\nLicensed to Acme -- expires 2027-12-31." +
                "\r\n\r\nSee Also:\r\n    Status\r\n    IsLicensed\r\n    MachineCode\r\n");
        }

        /// <summary>
        /// Help for XStatus, listing the five sentence shapes the result can take: licensed with or
        /// without an end date, an expired licence, a running trial, and an expired 30-day trial.
        /// </summary>
        public string StatusDoc()
        {
            return Extensions.ConvertAPLChars("The Status method returns a sentence telling the state of the WELROFEN.MapsDXNet licence on this PC" +
                "\r\n\r\nSyntax:    status\u2190'maps'\u2395wi'XStatus'" +
                "\r\nor:        status\u2190'ff.maps'\u2395wi'*XStatus'" +
                "\r\n\r\nstatus:    (string) one of:" +
                "\r\n           Licensed to <name>." +
                "\r\n           Licensed to <name> -- expires <yyyy-mm-dd>." +
                "\r\n           Your WELROFEN.MapsDXNet licence expired on <yyyy-mm-dd>. Please contact ..." +
                "\r\n           Trial: <n> day(s) remaining (expires <yyyy-mm-dd>)." +
                "\r\n           Your 30-day trial of WELROFEN.MapsDXNet has expired. Please contact ..." +
                "\r\n\r\nNotes:" +
                "\r\n1.         This method needs no licence itself" +
                "\r\n2.         Without a licence key WELROFEN.MapsDXNet works 30 days (free trial), counted from its first" +
                "\r\n           installation on this PC: installing it again later does not start a new trial" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XStatus'" +
                "\r\nTrial: 30 day(s) remaining (expires 2027-01-02)." +
                "\r\n\r\nSee Also:\r\n    Activate\r\n    DaysRemaining\r\n    IsLicensed\r\n    Licensee\r\n");
        }

        /// <summary>
        /// Help for XDaysRemaining: the text gives 36500 for a licence without an end date and 0
        /// for an expired licence or trial.
        /// </summary>
        public string DaysRemainingDoc()
        {
            return Extensions.ConvertAPLChars("The DaysRemaining method returns the number of days left in the WELROFEN.MapsDXNet licence or free trial" +
                "\r\n\r\nSyntax:    days\u2190'maps'\u2395wi'XDaysRemaining'" +
                "\r\nor:        days\u2190'ff.maps'\u2395wi'*XDaysRemaining'" +
                "\r\n\r\ndays:      (integer) the number of days left in the licence" +
                "\r\n           36500 when the licence has no end date" +
                "\r\n           without a licence key: the number of days left in the 30-day free trial" +
                "\r\n           0 when the licence or the free trial has expired" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XDaysRemaining'" +
                "\r\n31" +
                "\r\n\r\nSee Also:\r\n    Status\r\n");
        }

        /// <summary>
        /// Help for XLicensee: the customer name from the installed key, or an empty string when no
        /// valid key is present.
        /// </summary>
        public string LicenseeDoc()
        {
            return Extensions.ConvertAPLChars("The Licensee method returns the customer name held in the licence key installed on this PC" +
                "\r\n\r\nSyntax:    name\u2190'maps'\u2395wi'XLicensee'" +
                "\r\nor:        name\u2190'ff.maps'\u2395wi'*XLicensee'" +
                "\r\n\r\nname:      (string) the customer name, or '' when there is no valid licence key on this PC" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XLicensee'" +
                "\r\nAcme" +
                "\r\n\r\nSee Also:\r\n    Status\r\n");
        }

        /// <summary>
        /// Help for XIsLicensed, which returns 1 or 0 and returns 0 during the trial. The example
        /// tests it with :if~ and prints XStatus when no key is installed.
        /// </summary>
        public string IsLicensedDoc()
        {
            return Extensions.ConvertAPLChars("The IsLicensed method tells if a valid WELROFEN.MapsDXNet licence key is installed on this PC" +
                "\r\n\r\nSyntax:    licensed\u2190'maps'\u2395wi'XIsLicensed'" +
                "\r\nor:        licensed\u2190'ff.maps'\u2395wi'*XIsLicensed'" +
                "\r\n\r\nlicensed:  boolean scalar (1=a valid licence key is installed, 0=there is none)" +
                "\r\n\r\nNote:      the result is 0 during the 30-day free trial: use Status or DaysRemaining to follow the trial" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XIsLicensed'" +
                "\r\n1" +
                "\r\n      :if~'maps'\u2395wi'XIsLicensed'" +
                "\r\n          \u2395\u2190'maps'\u2395wi'XStatus'" +
                "\r\n      :endif" +
                "\r\n\r\nSee Also:\r\n    Activate\r\n    Status\r\n");
        }

        /// <summary>
        /// Help for XMachineCode: an 8-character code for this PC, used to issue a key that works
        /// only on it.
        /// </summary>
        public string MachineCodeDoc()
        {
            return Extensions.ConvertAPLChars("The MachineCode method returns the code of this PC" +
                "\r\n\r\nSyntax:    code\u2190'maps'\u2395wi'XMachineCode'" +
                "\r\nor:        code\u2190'ff.maps'\u2395wi'*XMachineCode'" +
                "\r\n\r\ncode:      (string) the code of this PC (8 characters)" +
                "\r\n\r\nNote:      Galnobex Consulting needs this code to make a licence key that only works on this PC" +
                "\r\n\r\nExample:" +
                "\r\n      'maps'\u2395wi'XMachineCode'" +
                "\r\n4F7A91C2" +
                "\r\n\r\nSee Also:\r\n    Activate\r\n");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose. When disposing is false,
            // as from a finalizer, only the base cleanup runs.
            if (disposing)
            {
                // components stays null unless the designer adds a container-tracked component.
                // The docked map control is released by the base as a child control.
                if (components != null)
                    components.Dispose();
            }
            // The base call comes last, after the owned components, so that the base can release
            // the window handle and the child controls.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mapControl1 = new DevExpress.XtraMap.MapControl();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.mapControl1)).BeginInit();
            this.SuspendLayout();
            // mapControl1
            this.mapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapControl1.Location = new System.Drawing.Point(0, 0);
            this.mapControl1.Margin = new System.Windows.Forms.Padding(6);
            this.mapControl1.Name = "mapControl1";
            this.mapControl1.Size = new System.Drawing.Size(1758, 992);
            this.mapControl1.TabIndex = 0;
            // MapsDXNet
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mapControl1);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "MapsDXNet";
            this.Size = new System.Drawing.Size(1758, 992);
            ((System.ComponentModel.ISupportInitialize)(this.mapControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Keeps a map item collection on its update lock until a flush posted to the thread of the control.
        /// </summary>
        private sealed class PinLock
        {
            /// <summary>
            /// The control whose handle lets the flush be posted to its thread.
            /// </summary>
            private Control owner;

            /// <summary>
            /// The collection kept on its update lock, or null when none is.
            /// </summary>
            private MapItemCollection items;

            /// <summary>
            /// Whether the flush has already been posted.
            /// </summary>
            private bool endPosted;

            /// <summary>
            /// Keeps the owning control.
            /// </summary>
            public void Attach(Control control) => owner = control;

            /// <summary>
            /// Puts the collection of the storage on its update lock, until the flush.
            /// The previous collection is flushed first, when the storage has another one.
            /// </summary>
            public void Begin(MapItemStorage storage)
            {
                // A null storage is ignored, and any collection already held stays as it is.
                if (storage == null)
                    return;
                // A different storage first releases the collection held so far, so this PinLock
                // holds at most one locked collection at a time.
                if (items != null && items != storage.Items)
                    Flush();
                // The same collection is already held: the existing lock and any posted flush
                // cover this call too, so BeginUpdate is not nested.
                if (items != null)
                    return;
                try
                {
                    // BeginUpdate runs before items is set, so if it throws, nothing is recorded
                    // and no EndUpdate will follow for it.
                    storage.Items.BeginUpdate();
                    items = storage.Items;
                    // A flush can be posted only while the owner has a live window handle.
                    // Otherwise the collection stays locked until the caller runs End, or a later
                    // switch or Flush releases it.
                    if (owner != null && owner.IsHandleCreated && !owner.IsDisposed && !endPosted)
                    {
                        endPosted = true;
                        // BeginInvoke queues Flush on the owner's UI thread and returns at once.
                        // For example, three Begin calls on one storage before the message loop
                        // runs give one BeginUpdate and one EndUpdate.
                        owner.BeginInvoke(new Action(Flush));
                    }
                }
                catch
                {
                    // If BeginInvoke throws after the lock is taken, items stays set and endPosted
                    // is false, so End can still release the collection.
                    endPosted = false;
                }
            }

            /// <summary>
            /// Flushes the collection, when no flush has been posted.
            /// </summary>
            public void End()
            {
                // With a flush already posted, End does nothing and the queued Flush releases the
                // lock; without one, End releases it at once.
                if (items != null && !endPosted)
                    Flush();
            }

            /// <summary>
            /// Takes the collection off its update lock.
            /// </summary>
            public void Flush()
            {
                // The state is cleared before EndUpdate, so the next Begin starts a fresh lock
                // even if EndUpdate throws. A posted Flush releases whichever collection is held
                // when it runs.
                endPosted = false;
                MapItemCollection current = items;
                items = null;
                // Nothing is held, for example when End or a storage switch already flushed before
                // the posted call arrives, so the call does nothing.
                if (current == null)
                    return;
                try
                {
                    // EndUpdate is called only while the collection is still locked, and any
                    // exception from it is swallowed, so Flush never throws to the message loop or
                    // to the caller.
                    if (current.IsUpdateLocked)
                        current.EndUpdate();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Click callback shape: integer X and Y plus a latitude and a longitude. ComVisible(false)
        /// keeps it out of the COM type information.
        /// </summary>
        [ComVisible(false)]
        public delegate void ClickEventHandler(int X, int Y, double latitude, double longitude);

        /// <summary>
        /// MouseUp callback shape: the same four values plus a two-dimensional object array named
        /// attributes and a two-dimensional double array named points, also hidden from COM.
        /// </summary>
        [ComVisible(false)]
        public delegate void MouseUpEventHandler(int X, int Y, double latitude, double longitude, object[,] attributes, double[,] points);
    }
}
