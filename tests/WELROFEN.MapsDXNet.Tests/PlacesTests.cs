/*
 * Tests country and city lookups on a MapHost: codes to names and back, city coordinates, prefix
 * search over all cities, and GoToCity under a culture that writes decimals with a comma.
 */
using System.Globalization;
using System.Linq;
using Xunit;

namespace WELROFEN.MapsDXNet.Tests
{
    public class PlacesTests
    {
        [Fact]
        public void CountriesAndCitiesAreLookedUp()
        {
            using var host = new MapHost();
            // The code is trimmed and matched regardless of case; an unknown code yields an empty
            // string.
            Assert.Equal("France", host.Map.GetCountryForCode(" fr "));
            Assert.Equal("", host.Map.GetCountryForCode("ZZ"));
            // CalledFromAPL: [columns, rows], sorted by code.
            var codes = (object[,])host.Map.GetCodeForCountry("an");
            Assert.Equal(new object[] { "Germany", "DE" }, new[] { codes[0, 0], codes[1, 0] });
            Assert.Equal(new object[] { "France", "FR" }, new[] { codes[0, 1], codes[1, 1] });
            Assert.Equal(new[] { 51.5074, -0.1278 }, host.Map.GetCityLocation("gb", "LONDON"));
            // An unknown city gives 0,0 rather than null.
            Assert.Equal(new double[2], host.Map.GetCityLocation("GB", "Atlantis"));

            // Each row holds code, name, latitude and longitude; the prefix match is
            // case-sensitive, so "par" finds nothing.
            object[,] cities = host.Control.GetAllCities("Par");
            Assert.Equal(new object[] { "FR", "Paris", 48.8567, 2.3508 }, Enumerable.Range(0, 4).Select(i => cities[0, i]));
            Assert.Equal(1, cities.GetLength(0));
            Assert.Equal(0, host.Control.GetAllCities("par").GetLength(0));
            Assert.Equal(6, host.Map.GetCountryCodes().Length);
        }

        [Fact]
        public void GoToCityMovesTheMap()
        {
            // Under a culture whose decimal separator is a comma, as cities.csv is read.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var host = new MapHost();
                host.Map.GoToCity("FR", "Paris", 8);
                Assert.Equal(new[] { 48.8567, 2.3508 }, host.Map.CenterPoint);
                Assert.Equal(8, host.Map.ZoomLevel);
                // An unknown city leaves the map as it was, zoom still 8.
                host.Map.GoToCity("FR", "Atlantis", 3);
                Assert.Equal(8, host.Map.ZoomLevel);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }
}
