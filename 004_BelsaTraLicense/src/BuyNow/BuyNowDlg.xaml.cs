/*
 * Carries the inputs of one shop or activation request: the owner window handle, the restricted
 * feature (-1 unless the caller sets it), the registration level it needs and a list of minimum
 * licenses, of which only the first entry's product id and registration type are sent.
 */
#region Using

using System.Collections.Generic;
using System.Windows;
using BuyNow;
using BuyNow.Properties;

#endregion

namespace BelsaTra.License.BuyNow
{
    public class BuyNowParams
    {
        public long HwndParent;
        public List<LicenseInfo> MinLicensesForRestrictedFeature = new List<LicenseInfo>();
        public int RegistrationLevelForRestrictedFeature;
        public int RestrictedFeature = -1;

        public class LicenseInfo
        {
            public LicenseInfo(int productId, int regType, string licenseString)
            {
                ProductId = productId;
                RegType = regType;
                LicenseString = licenseString;
            }

            public int ProductId { get; private set; }
            public int RegType { get; private set; }
            public string LicenseString { get; private set; }
        }
    }
}
