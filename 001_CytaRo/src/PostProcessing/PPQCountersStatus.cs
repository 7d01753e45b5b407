using System.ComponentModel;

namespace PostProcessing
{
    /// <summary>
    /// The post-processing queue's counters that the kernel hands to the tabs.
    /// </summary>
    public class PPQCountersStatus : IPPQCountersStatus
    {
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
    }
}
