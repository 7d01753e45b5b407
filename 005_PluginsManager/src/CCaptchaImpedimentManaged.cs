/*
 * Exposes a native captcha impediment to managed callers, who can read its id and report whether
 * it was solved. Both calls cast the stored pointer to CImpedimentWrapper and forward it to
 * NativeMethods. Disposing runs an empty cleanup, so the pointer is never released here.
 */
using System;
using System.Runtime.InteropServices;

public unsafe class CCaptchaImpedimentManaged : PluginsManager.ICaptchaImpediment
{
    /// <summary>
    /// Stored as passed in, with no null check, so a null here fails only when id or Processed is
    /// first used.
    /// </summary>
    private CCaptchaImpediment* m_pCaptchaImpedNative;

    public CCaptchaImpedimentManaged(CCaptchaImpediment* pCaptchaImpediment)
    {
        m_pCaptchaImpedNative = pCaptchaImpediment;
    }

    private void DestroyManaged()
    {
    }

    public virtual int id
    {
        get
        {
            int nID = NativeMethods.CImpedimentWrapper_GetID((CImpedimentWrapper*)m_pCaptchaImpedNative);
            return nID;
        }
    }

    public virtual void Processed([MarshalAs(UnmanagedType.U1)] bool bSolvedOk)
    {
        // The flag is marshalled as a one-byte bool to match the native signature.
        NativeMethods.CImpedimentWrapper_Processed((CImpedimentWrapper*)m_pCaptchaImpedNative, bSolvedOk);
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DestroyManaged();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
