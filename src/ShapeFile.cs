namespace WELROFEN.MapsDXNet
{
    /// <summary>
    /// This is a plain holder with no checks, kept out of COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ShapeFile
    {
        public string Name { get; set; }
        public bool Clear {get; set; }
        public bool Cartesian { get; set; }
    }
}
