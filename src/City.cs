/*
 * Holds a town with its country and coordinates, built from one comma-separated line read in the
 * order country, town, latitude, longitude.
 */
using System;

namespace WELROFEN.MapsDXNet
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class City
    {
        public string Country { get; set; }
        public string Town { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public static City FromCsv(string csvLine)
        {
            // The split is on every comma with no quoting, so a town name containing a comma
            // shifts the later fields. Fields after the fourth are ignored. A null line throws
            // here, before the try.
            string[] values = csvLine.Split(',');
            City city = new City();
            try
            {
                // A line with fewer than four fields throws IndexOutOfRangeException on the first
                // missing index, which the catch turns into the blank city.
                city.Country = values[0];
                city.Town = values[1];
                // The file's numbers use a dot whatever the culture. A missing or bad field blanks the
                // whole city to "" and 0, 0.
                city.Latitude = Double.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture);
                city.Longitude = Double.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                city.Country = "";
                city.Town = "";
                city.Latitude = 0;
                city.Longitude = 0;
            }
            return city;
        }
    }
}
