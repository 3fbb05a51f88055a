/*
 * Checks the names, version strings and folders that the control reports to APL, the conversion of
 * help texts to APL+Win characters, and that WarmUp becomes ready with no error.
 */
using System.Linq;
using Xunit;

namespace WELROFEN.MapsDXNet.Tests
{
    public class IntrospectionTests
    {
        [Fact]
        public void NamesAreListedAsAplUsesThem()
        {
            using var host = new MapHost();
            Assert.Equal(new[] { "onXClick", "onXMouseUp" }, host.Map.Events);
            Assert.Contains("XGoToCity", host.Map.Methods);
            Assert.DoesNotContain(host.Map.Methods, m => m.StartsWith("Xget_"));
            // The list must already be in the current culture's string order.
            Assert.Equal(host.Map.Methods.OrderBy(m => m, System.StringComparer.CurrentCulture), host.Map.Methods);
            Assert.Contains("xZoomLevel", host.Map.Properties);
            Assert.Equal("2.02", host.Map.Version);
            Assert.Equal("WELROFEN.MapsDXNet v2.02", host.Map.MessageBoxCaption);
            // The folder of AssemblyPath and AssemblyName is in lower case; FilesFolder keeps its case.
            Assert.Equal(host.Map.FilesFolder.ToLower(), host.Map.AssemblyPath);
            Assert.Equal(System.IO.Path.Combine(host.Map.AssemblyPath, "WELROFEN.MapsDXNet.dll"), host.Map.AssemblyName);
            Assert.Equal("", host.Map.RegisteredDll);
            Assert.Equal("", host.Map.RegisterFolder);
        }

        [Fact]
        public void HelpTextsArriveInAplPlusWinCharacters()
        {
            using var host = new MapHost();
            string help = host.Map.GoToCityDoc();
            Assert.Contains("'maps'\u0152wi'XGoToCity'", help);
            Assert.DoesNotContain("\u2395", help, System.StringComparison.Ordinal);
            // ConvertAPLChars turns ← into „ and ⋄ into ª, while a and b pass through unchanged.
            Assert.Equal("a\u201Eb\u00AA", Extensions.ConvertAPLChars("a\u2190b\u22C4"));
        }

        [Fact]
        public void WarmUpCreatesTheControlInTheBackground()
        {
            var warmUp = new WarmUp();
            warmUp.Start();
            // Waits at most 10 seconds for the background creation to finish.
            Assert.True(MapHost.PumpUntil(warmUp.IsReady));
            Assert.Equal("", warmUp.Error());
            Assert.True(warmUp.Milliseconds() >= 0);
        }
    }
}
