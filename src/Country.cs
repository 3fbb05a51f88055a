namespace WELROFEN.MapsDXNet
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Country
    {
        public string Name { get; set; }
        public string ISO2Code { get; set; }
        public string ISO3Code { get; set; }
        public int     ISONumCode { get; set; }

        /// <summary>
        /// The line is split on every comma with no quoting, and a null line throws before the try.
        /// Fields after the fourth are ignored.
        /// </summary>
        public static Country FromCsv(string csvLine)
        {
            string[] values = csvLine.Split(',');
            Country Country = new Country();
            try
            {
                Country.Name = values[0];
                Country.ISO2Code = values[1];
                Country.ISO3Code = values[2];
                // A missing field or a non-integer code resets every field, not just this one, to
                // "" and 0.
                Country.ISONumCode = int.Parse(values[3]);
            }
            catch
            {
                Country.Name = "";
                Country.ISO2Code = "";
                Country.ISO3Code = "";
                Country.ISONumCode = 0;
            }
            return Country;
        }
    }
}
