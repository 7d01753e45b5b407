// Stand-in for the native licence validator behind the kernel's CheckLicense handler. The
// validator is not rebuilt: every key is refused as InvalidLicense, so no licence can be
// entered and nothing registers.
using BelsaTra.License;

namespace Stubs
{
    internal static class LicenseCheck
    {
        public static LicenseError CheckLicense(string license)
        {
            return LicenseError.InvalidLicense;
        }
    }
}
