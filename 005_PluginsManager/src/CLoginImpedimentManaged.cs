/*
 * Exposes a native login impediment to managed callers: its id, a writable save flag, a read-only
 * retry flag, and reporting the outcome. Every member reads or writes through the stored pointer
 * at call time and keeps no managed copy. Id and Processed go through the shared
 * CImpedimentWrapper functions, while the flags use login-specific ones.
 */
using System;
using System.Runtime.InteropServices;

public unsafe class CLoginImpedimentManaged : PluginsManager.ILoginImpediment
{
    /// <summary>
    /// Not owned: Dispose frees nothing, so the native object must outlive this wrapper.
    /// </summary>
    private CLoginImpediment* m_pLoginImpedimentNative;

    public CLoginImpedimentManaged(CLoginImpediment* pLoginImpediment)
    {
        m_pLoginImpedimentNative = pLoginImpediment;
    }

    private void DestroyManaged()
    {
    }

    public virtual int id
    {
        get
        {
            int nID = NativeMethods.CImpedimentWrapper_GetID((CImpedimentWrapper*)m_pLoginImpedimentNative);
            return nID;
        }
    }

    public virtual bool shouldSave
    {
        // U1 marshalling maps the bool to one native byte rather than the four-byte Win32 BOOL
        // default.
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool bShouldSave = NativeMethods.CLoginImpediment_Get_Should_Save(this.m_pLoginImpedimentNative);
            return bShouldSave;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            // Written straight to native memory, so later reads through any wrapper of the same
            // pointer see the new value.
            NativeMethods.CLoginImpediment_Set_Should_Save(this.m_pLoginImpedimentNative, value);
        }
    }

    /// <summary>
    /// Has no setter, so managed code can only observe the retry state the native side sets.
    /// </summary>
    public virtual bool isRetry
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool bIsRetry = NativeMethods.CLoginImpediment_Get_Is_Retry(this.m_pLoginImpedimentNative);
            return bIsRetry;
        }
    }

    public virtual void Processed([MarshalAs(UnmanagedType.U1)] bool bSolvedOk)
    {
        // Same cast as in id, so the shared wrapper functions must accept a login impediment
        // pointer.
        NativeMethods.CImpedimentWrapper_Processed((CImpedimentWrapper*)m_pLoginImpedimentNative, bSolvedOk);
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
