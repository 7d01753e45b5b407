/*
 * Wraps the Buy Now interface for managed callers: two properties forward the button caption and
 * tooltip from BuyNowInterface, and disposal detaches this object's three event handlers from
 * BuyNowInterface and drops the stored callback pointer.
 */
using System;
using System.Runtime.InteropServices;
using BelsaTra.License.BuyNow;

namespace BelsaTra.License
{
    public partial class BuyNowWrapper : IDisposable
    {
        unsafe private IBuyNowCallbacks* m_pCallbacks = null;

        #region properties
        // Buy Now button
        public string BuyNowButtonCaption { get { return BuyNowInterface.BuyNowButtonCaption; } }
        public string BuyNowButtonTooltip { get { return BuyNowInterface.BuyNowButtonTooltip; } }
        #endregion

        #region private methods

        private unsafe void ClearUnmanagedPointers()
        {
            // Unsubscribing with a new delegate instance still matches, since delegates compare
            // equal by target and method.
            BuyNowInterface.CheckLicense -= new CheckLicenseEventHandler(BuyNowInterface_CheckLicense);
            BuyNowInterface.RegisterLicense -= new RegisterLicenseEventHandler(BuyNowInterface_RegisterLicense);
            BuyNowInterface.ChangeView -= new ChangeViewEventHandler(BuyNowInterface_ChangeView);
            m_pCallbacks = null;
        }
        #endregion

        #region IDisposable implementation

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // Free managed objects.
                ClearUnmanagedPointers();
            }
        }

        public void Dispose()
        {
            // Cleanup goes through the virtual overload, which derived classes may override,
            // before finalization is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
