/*
 * Contract for a skinnable tab: activation and pre-close notices, tab type, PPQ counters and
 * button state, status dialog height.
 */
using ManagedInterfaces;
using PostProcessing;

namespace CytaRo
{
	interface ITormeraTab: ISkinnable
	{
		void OnActivated(bool active);
		void OnStopBeforeClosing();
		TabTypes TabType();
		void SetPPQCounters(IPPQCountersStatus countersStatus);
        void SetPPQButtonState(System.Windows.Visibility state);

		double StatusDialogHeight();
	}
}
