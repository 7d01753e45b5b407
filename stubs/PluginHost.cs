// Stand-in for the native plug-in host DLL, the plug-ins manager that runs the download sources'
// plug-ins. It runs no real plug-in: a run for a source that needs a login or a captcha raises that
// prompt in the program's prompt queue (CImpedimentQueueData) and waits for the user's answer.
using System.Runtime.InteropServices;

internal sealed unsafe class CPluginHost
{
    private CImpedimentQueueData m_queue;

    public static PMTormeraDll* Create(CImpedimentQueue* pQueue)
    {
        PMTormeraDll* p = (PMTormeraDll*)NativeMemory.AllocZeroed((nuint)sizeof(PMTormeraDll));
        CPluginHost host = new CPluginHost();
        host.m_queue = CImpedimentQueueData.Get(pQueue);
        p->handle = GCHandle.ToIntPtr(GCHandle.Alloc(host));
        return p;
    }

    public static void Free(PMTormeraDll* p)
    {
        GCHandle.FromIntPtr(p->handle).Free();
        NativeMemory.Free(p);
    }

    /// <summary>
    /// The host behind PluginsManagerComponent.getUnmanagedComponent().
    /// </summary>
    public static CPluginHost FromDll(ITormeraDll* p)
    {
        return (CPluginHost)GCHandle.FromIntPtr(((PMTormeraDll*)p)->handle).Target;
    }

    /// <summary>
    /// Runs the plug-in of a source: it meets its login first, then its captcha, and waits for each
    /// answer (call it off the UI thread). False when a prompt was cancelled or the host is released.
    /// </summary>
    public bool RunPlugin(string source, bool needsLogin, bool needsCaptcha)
    {
        if (needsLogin && !m_queue.Ask(source, true))
            return false;
        return !needsCaptcha || m_queue.Ask(source, false);
    }
}
