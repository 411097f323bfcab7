namespace verify
{
    /// <summary>
    /// The keyless trial, or the type a bought licence carries.
    /// </summary>
    public enum LicenseType
    {
        Trial,
        Standard
    }
}
