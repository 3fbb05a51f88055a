namespace WELROFEN.Licensing
{
    /// <summary>
    /// Licensed is 0, so default(LicenseState) reads as Licensed.
    /// </summary>
    internal enum LicenseState
    {
        Licensed = 0,
        Trial,
        Expired,
        Tampered,
        Invalid
    }
}
