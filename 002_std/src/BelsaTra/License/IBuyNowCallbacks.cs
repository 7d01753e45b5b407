using System;
using System.Runtime.InteropServices;
using BelsaTra.License;
using BelsaTra.License.BuyNow;

/// <summary>
/// The kernel's side of the buy-now module: a native block that the kernel allocates with Create
/// and hands to BuyNowWrapper. It holds GCHandles to the kernel's three managed handlers, to which
/// the wrapper forwards the licence check, the registration and the view change.
/// </summary>
public struct IBuyNowCallbacks
{
    private IntPtr checkLicense;
    private IntPtr registerLicense;
    private IntPtr changeView;

    public static unsafe IBuyNowCallbacks* Create(CheckLicenseEventHandler checkLicense,
        RegisterLicenseEventHandler registerLicense, ChangeViewEventHandler changeView)
    {
        var callbacks = (IBuyNowCallbacks*) Marshal.AllocHGlobal(sizeof(IBuyNowCallbacks));
        callbacks->checkLicense = GCHandle.ToIntPtr(GCHandle.Alloc(checkLicense));
        callbacks->registerLicense = GCHandle.ToIntPtr(GCHandle.Alloc(registerLicense));
        callbacks->changeView = GCHandle.ToIntPtr(GCHandle.Alloc(changeView));
        return callbacks;
    }

    /// <summary>
    /// Frees the handles and the block; call it after the wrapper that uses it is disposed.
    /// </summary>
    public static unsafe void Destroy(IBuyNowCallbacks* callbacks)
    {
        GCHandle.FromIntPtr(callbacks->checkLicense).Free();
        GCHandle.FromIntPtr(callbacks->registerLicense).Free();
        GCHandle.FromIntPtr(callbacks->changeView).Free();
        Marshal.FreeHGlobal((IntPtr) callbacks);
    }

    public LicenseError CheckLicense(string license)
    {
        return ((CheckLicenseEventHandler) GCHandle.FromIntPtr(checkLicense).Target)(license);
    }

    public void RegisterLicense(string license)
    {
        ((RegisterLicenseEventHandler) GCHandle.FromIntPtr(registerLicense).Target)(license);
    }

    public void ChangeView(TormeraView newView)
    {
        ((ChangeViewEventHandler) GCHandle.FromIntPtr(changeView).Target)(newView);
    }
}
