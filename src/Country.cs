/*
 * Holds a country name, its two- and three-letter codes and a numeric code, parsed from one
 * comma-separated line in that order.
 */
namespace WELROFEN.MapsDXNet
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Country
    {
        public string Name { get; set; }
        public string ISO2Code { get; set; }
        public string ISO3Code { get; set; }
        public int     ISONumCode { get; set; }

        public static Country FromCsv(string csvLine)
        {
            string[] values = csvLine.Split(',');
            Country country = new Country();
            try
            {
                country.Name = values[0];
                country.ISO2Code = values[1];
                country.ISO3Code = values[2];
                // This parse uses the current culture. A fourth field that is not an integer, such
                // as "12a", or a missing one throws, and the catch then blanks all four
                // properties, not only the code.
                country.ISONumCode = int.Parse(values[3]);
            }
            catch
            {
                country.Name = "";
                country.ISO2Code = "";
                country.ISO3Code = "";
                country.ISONumCode = 0;
            }
            return country;
        }
    }
}
