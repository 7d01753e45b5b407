using System.Runtime.InteropServices;

/// <summary>
/// The native plug-in host's prompt objects, reached by the managed wrappers through pointers.
/// </summary>
public struct CImpedimentWrapper
{
}

public struct CCaptchaImpediment
{
}

public struct CLoginImpediment
{
}

public struct CImpedimentQueue
{
}

public struct PMTormeraDll
{
}

public struct ITormeraDll
{
}

/// <summary>
/// Entry points of the native plug-in host that the prompt wrappers call.
/// </summary>
public static unsafe class NativeMethods
{
    public static extern int CImpedimentWrapper_GetID(CImpedimentWrapper* pImpediment);
    public static extern void CImpedimentWrapper_Processed(CImpedimentWrapper* pImpediment, [MarshalAs(UnmanagedType.U1)] bool bSolvedOk);
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool CLoginImpediment_Get_Should_Save(CLoginImpediment* pImpediment);
    public static extern void CLoginImpediment_Set_Should_Save(CLoginImpediment* pImpediment, [MarshalAs(UnmanagedType.U1)] bool bShouldSave);
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool CLoginImpediment_Get_Is_Retry(CLoginImpediment* pImpediment);
}
