/*
 * Exports the loaded map through each export method, with the Save dialog answered by typing a
 * temporary path, then checks each file by its leading bytes or its content. It checks the image
 * size for PNG, the embedded image's 880 by 560 size for PDF and RTF, and a PNG inside the XLS and
 * XLSX files. Cancelling the dialog must leave the current directory unchanged, and printing is
 * checked through the PDF files that appear in a folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace WELROFEN.MapsDXNet.Tests
{
    public class ExportTests
    {
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>
        /// Plain search for part at every offset of data; when part is more than one byte longer
        /// than data, the range count is negative and Enumerable.Range throws.
        /// </summary>
        private static bool Holds(byte[] data, byte[] part) =>
            Enumerable.Range(0, data.Length - part.Length + 1).Any(i => part.SequenceEqual(data.Skip(i).Take(part.Length)));

        /// <summary>Exports through the Save dialog, answered by a user who types the file's path.</summary>
        private static byte[] Export(MapHost host, Action export, string extension)
        {
            // A new name for each export in the temporary folder, so no earlier file can be read
            // back by mistake.
            string file = Path.Combine(Path.GetTempPath(), "mapsdxnet-export-" + Guid.NewGuid().ToString("N") + "." + extension);
            try
            {
                MapHost.Answering(() => { export(); return 0; }, "Return", file);
                return File.ReadAllBytes(file);
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void TheMapIsExportedInEachFormat()
        {
            using var host = new MapHost();
            host.Map.LoadShapeFile("countries", true, false);
            MapHost.PumpUntil(() => host.Map.ZoomLevel != 2.11);

            byte[] png = Export(host, host.Map.ExportToPNG, "png");
            Assert.Equal(PngSignature, png.Take(8));
            using (var image = Image.FromStream(new MemoryStream(png)))
                Assert.Equal(host.Control.MapsDXControl.ClientSize, image.Size);

            byte[] pdf = Export(host, host.Map.ExportToPDF, "pdf");
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
            Assert.Contains("/Subtype/Image", Encoding.ASCII.GetString(pdf));
            Assert.Contains("/Width 880/Height 560", Encoding.ASCII.GetString(pdf));

            string rtf = Encoding.ASCII.GetString(Export(host, host.Map.ExportToRTF, "rtf"));
            Assert.StartsWith(@"{\rtf", rtf);
            Assert.Contains(@"\pngblip\picw880\pich560", rtf);
            // RTF stores the picture as hex text broken into lines, so the line breaks are removed
            // before looking for the PNG signature.
            Assert.Contains("89504e470d0a1a0a", rtf.Replace("\r\n", ""));

            byte[] xls = Export(host, host.Map.ExportToXLS, "xls");
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }, xls.Take(8));
            Assert.True(Holds(xls, PngSignature));

            byte[] xlsx = Export(host, host.Map.ExportToXLSX, "xlsx");
            using (var zip = new ZipArchive(new MemoryStream(xlsx)))
            {
                // Single also fails the test when the workbook holds more than one media file.
                ZipArchiveEntry media = zip.Entries.Single(e => e.FullName.StartsWith("xl/media/"));
                var picture = new byte[8];
                using (Stream stream = media.Open())
                    stream.Read(picture, 0, 8);
                Assert.Equal(PngSignature, picture);
            }
        }

        [Fact]
        public void NothingIsWrittenWhenTheSaveDialogIsCancelled()
        {
            using var host = new MapHost();
            string[] before = Directory.GetFiles(Directory.GetCurrentDirectory());
            MapHost.Answering(() => { host.Map.ExportToPNG(); return 0; }, "Escape");
            // Only the current directory is compared, by its list of file names.
            Assert.Equal(before, Directory.GetFiles(Directory.GetCurrentDirectory()));
        }

        [Fact]
        public void PrintingLeavesAPdfInTheCupsPdfFolder()
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(folder);
            int before = Directory.GetFiles(folder, "*.pdf").Length;
            using var host = new MapHost();
            host.Map.Print();
            // Waits up to the 10 seconds that PumpUntil allows for a PDF count above the one taken
            // before printing.
            Assert.True(MapHost.PumpUntil(() => Directory.GetFiles(folder, "*.pdf").Length > before));
        }
    }
}
