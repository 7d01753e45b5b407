using System;
using System.Collections;
using System.ComponentModel;

namespace GlobalPlayer
{
  /// <summary>
  /// Receives the shared player's notices for one tab; handed to the control by
  /// GlobalPlayerUserControl.setGlobalPlayerEventsListener.
  /// </summary>
  public interface IGlobalPlayerEventsListener
  {
  }

  /// <summary>
  /// A tab's playlist over the items it lists. Indexes are positions in the tab's item list,
  /// -1 = none. PropertyChanged is raised with "PlayEnabled" when PlayEnabled changes and with
  /// "PlayingItem" whenever the shared player starts, pauses, resumes or stops an item, so the
  /// tab can refresh its buttons (GlobalPlayerUserControl.UpdateButtonsStates) and its list.
  /// </summary>
  public interface IPlayList : INotifyPropertyChanged
  {
    /// <summary>The selected item can play and is not already playing unpaused.</summary>
    bool PlayEnabled { get; }
    /// <summary>Next/Prev follow a shuffled order fixed when Shuffle turns on.</summary>
    bool Shuffle { get; set; }
    int GetCurrentSelectedItem();
    /// <summary>The tab's list selection; the tab calls this when its selection changes.</summary>
    void SetCurrentSelectedItem(int index);
    int GetCurrentPlayingItem();
    int GetItemCount();
    bool CanPlayItem(int index);
    /// <summary>Plays the selected item.</summary>
    void PlayItem();
    /// <summary>Selects and plays the next item.</summary>
    void NextTrack();
    /// <summary>Selects and plays the previous item.</summary>
    void PrevTrack();
    /// <summary>
    /// Gives the next playable item after the playing one (or the selected one when nothing of
    /// this list plays) in index; false at the end. move = true also selects and plays it.
    /// </summary>
    bool NextTrack(bool move, ref int index);
    /// <summary>As NextTrack(bool, ref int), backwards.</summary>
    bool PrevTrack(bool move, ref int index);
  }

  /// <summary>
  /// One tab's controls over the shared player; the DataContext of GlobalPlayerUserControl.
  /// </summary>
  public interface ISharedControls
  {
    IPlayList Playlist { get; set; }
    IGlobalPlayerEventsListener GlobalPlayerEventsListener { set; }
    void Stop();
    /// <summary>Pauses, or resumes when paused.</summary>
    void Pause();
    /// <summary>True when this control's playlist owns the shared player's current item.</summary>
    bool ActiveControl { get; }
    bool IsPaused();
  }

  /// <summary>
  /// Made once by the kernel and handed through MainWnd to TabSearch and TabPodcasts.
  /// A tab hands its item list (search results, episodes) here once:
  /// <code>
  /// ISharedControls controls = gpFactory.CreateSharedControls(items, canPlayItem);
  /// gpControl.DataContext = controls;      // GlobalPlayerUserControl
  /// gpControl.setPlayList(controls.Playlist);
  /// </code>
  /// and then reports its selection with controls.Playlist.SetCurrentSelectedItem(index).
  /// </summary>
  public interface ISharedControlsFactory
  {
    /// <param name="items">The tab's live item list (read at each call, so it may change).</param>
    /// <param name="canPlayItem">True for an item with something to play; null = every item.</param>
    ISharedControls CreateSharedControls(IList items, Func<object, bool> canPlayItem);
  }
}
