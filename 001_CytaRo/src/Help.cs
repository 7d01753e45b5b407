using ManagedInterfaces;

namespace CytaRo
{
    /// <summary>
    /// The help entry point the views share: the main window sets the kernel's events handler here.
    /// </summary>
    public static class Help
    {
        public static IWpfGuiEventsHandler wpfGuiEventHandler;
    }
}
