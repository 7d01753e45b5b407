/*
 * Holds the managed, observable list of impediments alongside the native queue pointer it was
 * built from. Callers must call Init before using the list. Disposing with disposing true disposes
 * each listed impediment first and then runs the unmanaged cleanup, while the finalizer path skips
 * the list.
 */
using System;
using System.Runtime.InteropServices;
using std;
using PluginsManager;

public unsafe class CManagedImpedimentQueue : PluginsManager.IImpedimentQueueDataModel
{
    /// <summary>
    /// Created in the constructor and never replaced, so the getter always returns this same
    /// instance.
    /// </summary>
    private MTObservableCollection<PluginsManager.IManagedImpediment> m_pImpediments;
    private CImpedimentQueue* m_pNativeImpedimentQueue;

    public CManagedImpedimentQueue(CImpedimentQueue* pNativeImpedimentQueue)
    {
        m_pNativeImpedimentQueue = pNativeImpedimentQueue;
        m_pImpediments = new MTObservableCollection<PluginsManager.IManagedImpediment>();
    }

    private void DestroyManaged()
    {
        foreach (PluginsManager.IManagedImpediment impediment in m_pImpediments)
        {
            // This implicit conversion compiles only because IManagedImpediment is itself
            // IDisposable, so the null check only skips null entries in the list.
            IDisposable disposable = impediment;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.DestroyUnmanaged();
    }

    /// <summary>
    /// Hands out the live collection rather than a copy, so callers' changes show up in later reads
    /// here.
    /// </summary>
    public virtual MTObservableCollection<PluginsManager.IManagedImpediment> impediments
    {
        get
        {
            MTObservableCollection<PluginsManager.IManagedImpediment> impediments = m_pImpediments;
            return impediments;
        }
    }

    public virtual void Init()
    {
        // The collection is only constructed above; this separate step must run before it is used.
        m_pImpediments.Init();
    }

    private void DestroyUnmanaged()
    {
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DestroyManaged();
        }
        else
        {
            // Finalizer path: the listed impediments are managed objects that may already be
            // finalized, so they are left alone.
            this.DestroyUnmanaged();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
