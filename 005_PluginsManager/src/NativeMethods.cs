using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// The native plug-in host's prompt objects, reached by the managed wrappers through pointers.
/// Each holds one GCHandle to its managed record, so no layout depends on the pointer size.
/// </summary>
public struct CImpedimentWrapper
{
    public IntPtr handle;
}

// The wrapper comes first, so a prompt pointer is also a CImpedimentWrapper pointer.
public struct CCaptchaImpediment
{
    public CImpedimentWrapper wrapper;
}

public struct CLoginImpediment
{
    public CImpedimentWrapper wrapper;
}

public struct CImpedimentQueue
{
    public IntPtr handle;
}

public struct PMTormeraDll
{
    public IntPtr handle;
}

public struct ITormeraDll
{
}

/// <summary>
/// What a prompt holds: its id, the plug-in source it came from, the login flags and the answer.
/// </summary>
internal sealed unsafe class CImpedimentRecord
{
    public int id;
    public bool isLogin;
    public string source;
    public bool shouldSave;
    public bool isRetry;
    public bool answered;
    public bool result;
    public CImpedimentWrapper* native;
    public PluginsManager.IManagedImpediment wrapper;
    public CImpedimentQueueData queue;
}

/// <summary>
/// The native prompt queue: a plug-in that meets a captcha or a login asks here, the prompt is added
/// to the managed queue and the plug-in waits until the user answers it or the queue is freed.
/// A saved login is not asked again; a login answered false makes the next one for its source a retry.
/// </summary>
internal sealed unsafe class CImpedimentQueueData
{
    public CManagedImpedimentQueue managed;
    private int m_nLastId;
    private bool m_bStopped;
    private readonly List<CImpedimentRecord> m_pending = new List<CImpedimentRecord>();
    private readonly HashSet<string> m_savedLogins = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> m_failedLogins = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public static CImpedimentQueue* Create()
    {
        CImpedimentQueue* p = (CImpedimentQueue*)NativeMemory.AllocZeroed((nuint)sizeof(CImpedimentQueue));
        p->handle = GCHandle.ToIntPtr(GCHandle.Alloc(new CImpedimentQueueData()));
        return p;
    }

    public static CImpedimentQueueData Get(CImpedimentQueue* p)
    {
        return (CImpedimentQueueData)GCHandle.FromIntPtr(p->handle).Target;
    }

    /// <summary>
    /// Fails the prompts still waiting and frees them and the queue.
    /// </summary>
    public static void Free(CImpedimentQueue* p)
    {
        CImpedimentQueueData data = Get(p);
        lock (data)
        {
            data.m_bStopped = true;
            foreach (CImpedimentRecord record in data.m_pending)
            {
                record.answered = true;
                FreeRecord(record);
            }
            data.m_pending.Clear();
            Monitor.PulseAll(data);
        }
        GCHandle.FromIntPtr(p->handle).Free();
        NativeMemory.Free(p);
    }

    /// <summary>
    /// Raises a prompt for the source and blocks until it is answered; true when it was solved.
    /// </summary>
    public bool Ask(string source, bool isLogin)
    {
        CImpedimentRecord record = new CImpedimentRecord();
        lock (this)
        {
            if (m_bStopped || managed == null)
                return false;
            if (isLogin && m_savedLogins.Contains(source))
                return true;
            record.id = ++m_nLastId;
            record.isLogin = isLogin;
            record.source = source;
            record.queue = this;
            record.isRetry = isLogin && m_failedLogins.Contains(source);
            record.native = (CImpedimentWrapper*)NativeMemory.AllocZeroed((nuint)(isLogin ? sizeof(CLoginImpediment) : sizeof(CCaptchaImpediment)));
            record.native->handle = GCHandle.ToIntPtr(GCHandle.Alloc(record));
            m_pending.Add(record);
        }
        if (isLogin)
            record.wrapper = new CLoginImpedimentManaged((CLoginImpediment*)record.native);
        else
            record.wrapper = new CCaptchaImpedimentManaged((CCaptchaImpediment*)record.native);
        managed.impediments.Add(record.wrapper);
        lock (this)
        {
            while (!record.answered)
                Monitor.Wait(this);
            return record.result;
        }
    }

    public void Processed(CImpedimentRecord record, bool bSolvedOk)
    {
        lock (this)
        {
            if (record.answered)
                return;
            record.answered = true;
            record.result = bSolvedOk;
            if (record.isLogin)
            {
                if (!bSolvedOk)
                    m_failedLogins.Add(record.source);
                else
                {
                    m_failedLogins.Remove(record.source);
                    if (record.shouldSave)
                        m_savedLogins.Add(record.source);
                }
            }
            m_pending.Remove(record);
        }
        managed.impediments.Remove(record.wrapper);
        record.wrapper.Dispose();
        lock (this)
        {
            FreeRecord(record);
            Monitor.PulseAll(this);
        }
    }

    private static void FreeRecord(CImpedimentRecord record)
    {
        if (record.native == null)
            return;
        GCHandle.FromIntPtr(record.native->handle).Free();
        NativeMemory.Free(record.native);
        record.native = null;
    }
}

/// <summary>
/// Entry points of the native plug-in host that the prompt wrappers call.
/// </summary>
public static unsafe class NativeMethods
{
    private static CImpedimentRecord Record(CImpedimentWrapper* pImpediment)
    {
        return (CImpedimentRecord)GCHandle.FromIntPtr(pImpediment->handle).Target;
    }

    public static int CImpedimentWrapper_GetID(CImpedimentWrapper* pImpediment)
    {
        return Record(pImpediment).id;
    }

    public static void CImpedimentWrapper_Processed(CImpedimentWrapper* pImpediment, [MarshalAs(UnmanagedType.U1)] bool bSolvedOk)
    {
        CImpedimentRecord record = Record(pImpediment);
        record.queue.Processed(record, bSolvedOk);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CLoginImpediment_Get_Should_Save(CLoginImpediment* pImpediment)
    {
        return Record(&pImpediment->wrapper).shouldSave;
    }

    public static void CLoginImpediment_Set_Should_Save(CLoginImpediment* pImpediment, [MarshalAs(UnmanagedType.U1)] bool bShouldSave)
    {
        Record(&pImpediment->wrapper).shouldSave = bShouldSave;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CLoginImpediment_Get_Is_Retry(CLoginImpediment* pImpediment)
    {
        return Record(&pImpediment->wrapper).isRetry;
    }
}
