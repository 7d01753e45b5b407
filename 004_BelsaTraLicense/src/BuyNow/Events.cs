/*
 * Callback signatures for registering a license, checking one for a LicenseError, and changing the
 * view.
 */
namespace BelsaTra.License.BuyNow
{
    public delegate void RegisterLicenseEventHandler(string license);
    public delegate LicenseError CheckLicenseEventHandler(string license); 
    public delegate void ChangeViewEventHandler(TormeraView newView);
    
}
