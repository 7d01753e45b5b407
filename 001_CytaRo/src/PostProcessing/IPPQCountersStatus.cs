using System.ComponentModel;

namespace PostProcessing
{
    /// <summary>
    /// The post-processing queue's counters, handed by the main window to the active tab.
    /// </summary>
    public interface IPPQCountersStatus : INotifyPropertyChanged
    {
    }
}
