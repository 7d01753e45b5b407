using System;
using ManagedInterfaces;

namespace SearchMusic
{
    /// <summary>
    /// A hit of the search back end, read from its native item.
    /// </summary>
    internal sealed partial class SearchResult
    {
        unsafe public SearchResult(CSMTrackItem* nativeResult)
        {
            this.nativeResult = nativeResult;
            this.artist = SMTrackItem.GetArtist(nativeResult);
            this.isPlaying = false;
        }

        /// <summary>The title as the source gives it.</summary>
        unsafe public string Title
        {
            get { return SMTrackItem.GetTitle(nativeResult); }
        }

        unsafe public String Plugin
        {
            get { return SMTrackItem.GetPlugin(nativeResult); }
        }

        unsafe public String Status
        {
            get { return SMTrackItem.GetStatus(nativeResult); }
        }

        /// <summary>
        /// Reading the state also moves PreviousStateWithBg along.
        /// </summary>
        unsafe public ProcessingState State
        {
            get
            {
                ProcessingState state = SMTrackItem.GetState(nativeResult);
                UpdatePreviousStateWithBg(state);
                return state;
            }
        }
    }
}
