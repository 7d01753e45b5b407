// Stands in for two structs of the absent native radio ripper: the recording-timer manager and the
// ripper-thread manager that 003_part hands to AutoRip.AutoRipDataModel. The native objects are not
// rebuilt: each holds only a GCHandle to the managed ripper stand-in (stubs/RipperEngine.cs).
using System;

public struct CRecordingTimerManager
{
  internal IntPtr engine;
}

public struct CRipperThreadManager
{
  internal IntPtr engine;
}
