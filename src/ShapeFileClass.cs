namespace WELROFEN.MapsDXNet
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ShapeFileClass
    {
        /// <summary>
        /// These properties are static, so one value is shared by every caller in the process.
        /// </summary>
        public static string Name { get; set; }
        public static bool Clear { get; set; }
        public static bool Cartesian { get; set; }
    }
}
