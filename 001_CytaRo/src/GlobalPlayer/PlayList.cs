/*
 * A tab's playlist over a live item list, playing through the passed PlayerEngine whose Owner
 * tells which playlist is playing. The selection is held here, while the playing item is derived
 * from the engine and counts only while this playlist owns it. Next and previous walk from the
 * playing item, or else the selected one, in list or shuffled order, skipping unplayable items.
 * Each engine state change re-raises PlayingItem and recomputes PlayEnabled, which raises its own
 * notice only when it flips.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace GlobalPlayer
{
  /// <summary>
  /// A tab's playlist over its live item list, playing through the shared player engine.
  /// </summary>
  internal class PlayList : IPlayList
  {
    private readonly IList items;
    private readonly Func<object, bool> canPlayItem;
    private readonly PlayerEngine engine;
    private int selectedItem = -1;
    private bool shuffle;
    // Item indexes in shuffled order, made when Shuffle turns on (again when the list's size changes).
    private int[] shuffleOrder;
    private bool playEnabled;

    public event PropertyChangedEventHandler PropertyChanged;

    public PlayList(IList items, Func<object, bool> canPlayItem, PlayerEngine engine)
    {
      this.items = items;
      this.canPlayItem = canPlayItem;
      this.engine = engine;
      // Any engine change, whichever playlist caused it, refreshes this list, since another tab
      // playing can stop or replace this list's item.
      engine.StateChanged += delegate
      {
        Notify("PlayingItem");
        UpdatePlayEnabled();
      };
    }

    public bool PlayEnabled
    {
      get { return playEnabled; }
    }

    public bool Shuffle
    {
      get { return shuffle; }
      set
      {
        shuffle = value;
        // Dropping the order makes the next FindTrack build a fresh one, so turning Shuffle on
        // again reshuffles.
        shuffleOrder = null;
      }
    }

    public int GetCurrentSelectedItem()
    {
      return selectedItem;
    }

    public void SetCurrentSelectedItem(int index)
    {
      selectedItem = index;
      UpdatePlayEnabled();
    }

    public int GetCurrentPlayingItem()
    {
      // When another playlist owns the engine nothing of this list plays; IndexOf also gives -1
      // once the item has left the list.
      if (engine.Owner != this || engine.CurrentItem == null) return -1;
      return items.IndexOf(engine.CurrentItem);
    }

    public int GetItemCount()
    {
      return items.Count;
    }

    public bool CanPlayItem(int index)
    {
      if (index < 0 || index >= items.Count) return false;
      // A null predicate makes every in-range item playable.
      return canPlayItem == null || canPlayItem(items[index]);
    }

    public void PlayItem()
    {
      if (CanPlayItem(selectedItem)) engine.Play(this, items[selectedItem]);
    }

    public void NextTrack()
    {
      int index = -1;
      NextTrack(true, ref index);
    }

    public void PrevTrack()
    {
      int index = -1;
      PrevTrack(true, ref index);
    }

    public bool NextTrack(bool move, ref int index)
    {
      return FindTrack(1, move, ref index);
    }

    public bool PrevTrack(bool move, ref int index)
    {
      return FindTrack(-1, move, ref index);
    }

    private bool FindTrack(int step, bool move, ref int index)
    {
      int count = items.Count;
      int from = GetCurrentPlayingItem();
      if (from < 0) from = selectedItem;
      if (from < 0 || from >= count) return false;

      // The order is rebuilt when the list's size differs from it, as the live list can grow or
      // shrink between calls.
      if (shuffle && (shuffleOrder == null || shuffleOrder.Length != count))
      {
        shuffleOrder = new int[count];
        for (int i = 0; i < count; i++) shuffleOrder[i] = i;
        Random.Shared.Shuffle(shuffleOrder);
      }

      // Example with order {2,0,3,1}, from 0 and step 1: position 1 moves to 2 and tries item 3,
      // then item 1; at the array's end the walk stops without wrapping.
      int position = shuffle ? Array.IndexOf(shuffleOrder, from) : from;
      for (position += step; position >= 0 && position < count; position += step)
      {
        int item = shuffle ? shuffleOrder[position] : position;
        if (!CanPlayItem(item)) continue;
        index = item;
        if (move)
        {
          SetCurrentSelectedItem(item);
          PlayItem();
        }
        return true;
      }
      return false;
    }

    private void UpdatePlayEnabled()
    {
      // Play is offered for a playable selection unless that selection is the item already playing
      // and not paused.
      bool enabled = CanPlayItem(selectedItem)
        && !(selectedItem == GetCurrentPlayingItem() && !engine.IsPaused);
      // Only a real change raises PlayEnabled, so repeated engine changes do not re-notify
      // bindings.
      if (enabled == playEnabled) return;
      playEnabled = enabled;
      Notify("PlayEnabled");
    }

    private void Notify(string propName)
    {
      if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propName));
    }
  }
}
