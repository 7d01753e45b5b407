// Stand-in declarations for the absent native code that PodcastsModule's bodies call (boost counts, std vectors, the
// podcast component, C++/CLI start-up and crash-report settings): functions are bare externs (a call throws, no job
// reaches one), fields are plain statics with the types their uses need.
using CrtImplementationDetails;

internal static unsafe partial class PodcastsModule
{
    // boost counts, std vectors, the podcast component
    internal static extern void mt(int count);
    internal static extern void oo(CPodcastsTormeraComponentDll* r);
    internal static extern void qv();
    internal static extern void* rf(uint count, int hint);
    internal static extern void rl(UniqueIdArray* r, int newSize, int growBy);

    // C++/CLI start-up and exit (CRT)
    internal static extern void _atexit_m(delegate*<void> function);
    internal static extern void _app_exit_callback();
    internal static extern void _exit_callback();
    internal static extern bool ta();
    internal static extern bool tb();
    internal static extern void td();
    internal static extern void tr(LanguageSupport* r);
    internal static extern void tu();
    internal static extern void ug(object lockObject);
    internal static extern object uh();
    internal static extern void uj();
    internal static bool lg, li, lm;
    internal static int lj;
    internal static uint lq, __native_dllmain_reason, __native_vcclrit_reason;
    internal static delegate*<void>* lr, ls;
    internal static __enative_startup_state __native_startup_state;

    // crash-report settings
    internal static extern int uv(string section, string key, int defaultValue);
    internal static char* mk, ml, mo;
}
