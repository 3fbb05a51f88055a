// Stand-in for DevExpress's MapControl exports and printing: the map as drawn, saved as PNG,
// placed in a PDF page (PDFsharp), an RTF picture (written as text), an XLS or XLSX sheet (NPOI),
// or printed through Windows Forms printing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.Drawing;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace DevExpress.XtraMap
{
    public partial class MapControl
    {
        private Bitmap RenderBitmap()
        {
            var bitmap = new Bitmap(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height));
            using (Graphics g = Graphics.FromImage(bitmap))
                Render(g);
            return bitmap;
        }

        private byte[] RenderPng(out Size size)
        {
            using Bitmap bitmap = RenderBitmap();
            using var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            size = bitmap.Size;
            return stream.ToArray();
        }

        public void ExportToImage(string fileName, DXImageFormat format)
        {
            using Bitmap bitmap = RenderBitmap();
            // Only Jpeg and Bmp are told apart. Every other DXImageFormat, Gif and Tiff included,
            // is saved as PNG here, while DevExpress saves the format that was asked for.
            bitmap.Save(fileName, format == DXImageFormat.Jpeg ? ImageFormat.Jpeg : format == DXImageFormat.Bmp ? ImageFormat.Bmp : ImageFormat.Png);
        }

        /// <summary>One page the size of the map (96 pixels to the inch) holding its picture.</summary>
        public void ExportToPdf(string fileName)
        {
            byte[] png = RenderPng(out Size size);
            using var document = new PdfDocument();
            PdfPage page = document.AddPage();
            page.Width = XUnit.FromPoint(size.Width * 0.75);
            page.Height = XUnit.FromPoint(size.Height * 0.75);
            using (XGraphics graphics = XGraphics.FromPdfPage(page))
            using (XImage image = XImage.FromStream(new MemoryStream(png)))
                graphics.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
            document.Save(fileName);
        }

        public void ExportToRtf(string fileName)
        {
            byte[] png = RenderPng(out Size size);
            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}").Append("\r\n");
            rtf.AppendFormat(@"{{\pict\pngblip\picw{0}\pich{1}\picwgoal{2}\pichgoal{3}", size.Width, size.Height, size.Width * 15, size.Height * 15).Append("\r\n");
            for (int i = 0; i < png.Length; i++)
            {
                rtf.Append(png[i].ToString("x2"));
                if (i % 64 == 63) rtf.Append("\r\n");
            }
            rtf.Append("}\\par\r\n}\r\n");
            File.WriteAllText(fileName, rtf.ToString(), Encoding.ASCII);
        }

        public void ExportToXls(string fileName) => ExportToWorkbook(new HSSFWorkbook(), fileName);

        public void ExportToXlsx(string fileName) => ExportToWorkbook(new XSSFWorkbook(), fileName);

        /// <summary>A sheet holding the picture from cell A1, over as many default cells (64 x 20 pixels) as it covers.</summary>
        private void ExportToWorkbook(IWorkbook workbook, string fileName)
        {
            byte[] png = RenderPng(out Size size);
            ISheet sheet = workbook.CreateSheet("Map");
            int index = workbook.AddPicture(png, PictureType.PNG);
            IClientAnchor anchor = workbook.GetCreationHelper().CreateClientAnchor();
            anchor.Col1 = 0;
            anchor.Row1 = 0;
            anchor.Col2 = (size.Width + 63) / 64;
            anchor.Row2 = (size.Height + 19) / 20;
            sheet.CreateDrawingPatriarch().CreatePicture(anchor, index);
            using var stream = File.Create(fileName);
            workbook.Write(stream);
        }

        /// <summary>A document that prints the map's picture, scaled into the page's margins.</summary>
        private PrintDocument MapDocument()
        {
            Bitmap bitmap = RenderBitmap();
            var document = new PrintDocument { DocumentName = "Map" };
            document.PrintPage += (sender, e) =>
            {
                Rectangle bounds = e.MarginBounds;
                float scale = Math.Min((float)bounds.Width / bitmap.Width, (float)bounds.Height / bitmap.Height);
                e.Graphics.DrawImage(bitmap, bounds.X, bounds.Y, bitmap.Width * scale, bitmap.Height * scale);
            };
            document.Disposed += (sender, e) => bitmap.Dispose();
            return document;
        }

        public void Print()
        {
            using PrintDocument document = MapDocument();
            document.Print();
        }

        public void ShowPrintDialog()
        {
            using PrintDocument document = MapDocument();
            using var dialog = new PrintDialog { Document = document, UseEXDialog = true };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                document.Print();
        }

        public void ShowPrintPreview()
        {
            using PrintDocument document = MapDocument();
            using var dialog = new PrintPreviewDialog { Document = document };
            dialog.ShowDialog(this);
        }
    }
}
