/*
 * Orders recording timers by start date, earlier first, before the sort direction is applied.
 * Equal start dates compare as 0. Both arguments must be IRecordingTimer, or the cast throws
 * InvalidCastException. The raw result passes through the base class's
 * ApplySortDirrectionOnCompareResult.
 */
using System;
using AutoRip;

namespace CytaRo
{
    internal class SortRecTimerByStartDate : CustomSort
    {
        //
        // Compare two objects
        //
        override public int Compare(Object obj1, Object obj2)
        {
            IRecordingTimer timer1 = (IRecordingTimer)obj1;
            IRecordingTimer timer2 = (IRecordingTimer)obj2;

            int result = 0;
            if (timer1.StartDate != timer2.StartDate)
            {
                if (timer1.StartDate > timer2.StartDate)
                {
                    result = 1;
                }
                else
                {
                    result = -1;
                }
            }

            // The raw result is -1, 0 or 1. For example, a timer starting at 10:00 against one at
            // 11:00 gives -1 before the direction is applied.
            return ApplySortDirrectionOnCompareResult(result);
        }
    }
}
