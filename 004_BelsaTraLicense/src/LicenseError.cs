namespace BelsaTra.License
{
    /// <summary>
    /// Error codes used by the license check
    /// </summary>
    public enum LicenseError
    {
        /// <summary>
        /// Everything is all right so far
        /// </summary>
        ValidLicense = 0,

        /// <summary>
        /// The license key is corrupt
        /// </summary>
        InvalidLicense = 1,

        /// <summary>
        /// This license key requires a newer version of this program, it is not usable with the current version
        /// </summary>
        LicenseIsTooOld = 2,

        /// <summary>
        /// The license key is too old, it requires a box activation key
        /// </summary>
        BoxActivationKey = 3,
    }
}
