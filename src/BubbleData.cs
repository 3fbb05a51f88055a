/*
 * One data point with a latitude, a longitude, a numeric value and ten free text fields; it holds
 * only auto-properties, no logic, and is hidden from COM.
 */
namespace WELROFEN.MapsDXNet
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BubbleData
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Val { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string Field4 { get; set; }
        public string Field5 { get; set; }
        public string Field6 { get; set; }
        public string Field7 { get; set; }
        public string Field8 { get; set; }
        public string Field9 { get; set; }
        public string Field10 { get; set; }
    }
}
