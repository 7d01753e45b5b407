/*
 * Tests the shared player controls: each ISharedControls from a factory wraps a playlist over the
 * caller's list, and controls made by one factory share a single player, so starting play in one
 * stops the other. The predicate given at creation decides which items can play. The tests drive
 * selection, play, next and previous, pause, stop and shuffle, and check the playing index, the
 * PlayEnabled flag and its change notice.
 */
using System.Collections.Generic;
using GlobalPlayer;
using Xunit;

namespace CytaRo.Tests
{
  public class PlayerTests
  {
    private static ISharedControls Make(ISharedControlsFactory factory, List<string> items)
    {
      // Items ending in ".none" have nothing to play.
      return factory.CreateSharedControls(items, item => !((string)item).EndsWith(".none"));
    }

    [Fact]
    public void PlayItem_PlaysTheSelectedItem()
    {
      ISharedControls controls = Make(new SharedControlsFactory(), new List<string> { "a.mp3", "b.mp3" });
      IPlayList list = controls.Playlist;
      // Selecting only marks an index; PlayItem starts it, and PlayEnabled is false while that
      // item plays.
      list.SetCurrentSelectedItem(1);
      Assert.True(list.PlayEnabled);

      list.PlayItem();

      Assert.Equal(1, list.GetCurrentPlayingItem());
      Assert.True(controls.ActiveControl);
      Assert.False(list.PlayEnabled);
    }

    [Fact]
    public void NextAndPrev_MoveInTheMiddle_StopAtTheEnds_SkipUnplayable()
    {
      IPlayList list = Make(new SharedControlsFactory(), new List<string> { "a.mp3", "b.none", "c.mp3", "d.mp3" }).Playlist;
      list.SetCurrentSelectedItem(2);
      list.PlayItem();

      int index = -1;
      // With false and a ref index, the call only looks ahead: it writes the target index and
      // returns whether one exists, leaving the playing item unchanged.
      Assert.True(list.NextTrack(false, ref index));
      Assert.Equal(3, index);
      Assert.Equal(2, list.GetCurrentPlayingItem());

      list.NextTrack();
      Assert.Equal(3, list.GetCurrentPlayingItem());
      Assert.Equal(3, list.GetCurrentSelectedItem());
      // At the last item there is no next one, so the list does not wrap.
      Assert.False(list.NextTrack(false, ref index));

      list.PrevTrack();
      Assert.Equal(2, list.GetCurrentPlayingItem());
      // From item 2 the previous playable item is 0, because item 1 cannot play.
      Assert.True(list.PrevTrack(false, ref index));
      Assert.Equal(0, index);
      list.PrevTrack();
      Assert.Equal(0, list.GetCurrentPlayingItem());
      Assert.False(list.PrevTrack(false, ref index));
    }

    [Fact]
    public void NextWithNothingPlaying_StartsFromTheSelection()
    {
      IPlayList list = Make(new SharedControlsFactory(), new List<string> { "a.mp3", "b.mp3" }).Playlist;
      int index = -1;
      // With nothing selected or playing, no next item is found; once item 0 is selected,
      // NextTrack plays item 1.
      Assert.False(list.NextTrack(false, ref index));
      list.SetCurrentSelectedItem(0);
      list.NextTrack();
      Assert.Equal(1, list.GetCurrentPlayingItem());
    }

    [Fact]
    public void PauseResumeAndStop_AcrossTabsSharingThePlayer()
    {
      SharedControlsFactory factory = new SharedControlsFactory();
      ISharedControls search = Make(factory, new List<string> { "a.mp3", "b.mp3" });
      ISharedControls podcasts = Make(factory, new List<string> { "e1.mp3" });
      search.Playlist.SetCurrentSelectedItem(0);
      search.Playlist.PlayItem();

      // Pause toggles: the second call resumes, and PlayEnabled follows the paused state.
      search.Pause();
      Assert.True(search.IsPaused());
      Assert.True(search.Playlist.PlayEnabled);
      search.Pause();
      Assert.False(search.IsPaused());
      Assert.False(search.Playlist.PlayEnabled);

      podcasts.Playlist.SetCurrentSelectedItem(0);
      // Playing in the second controls takes over the shared player: the first loses its active
      // state and its playing index drops to -1.
      podcasts.Playlist.PlayItem();
      Assert.False(search.ActiveControl);
      Assert.Equal(-1, search.Playlist.GetCurrentPlayingItem());
      Assert.True(podcasts.ActiveControl);

      // Stop clears the active and paused states and the playing index, and allows play again.
      podcasts.Stop();
      Assert.False(podcasts.ActiveControl);
      Assert.False(podcasts.IsPaused());
      Assert.Equal(-1, podcasts.Playlist.GetCurrentPlayingItem());
      Assert.True(podcasts.Playlist.PlayEnabled);
    }

    [Fact]
    public void PlayEnabled_FollowsAnEmptyOrFilledList_AndIsNoticed()
    {
      List<string> items = new List<string>();
      IPlayList list = Make(new SharedControlsFactory(), items).Playlist;
      List<string> notices = new List<string>();
      list.PropertyChanged += (s, e) => notices.Add(e.PropertyName);

      // On an empty list, selecting has no effect and raises no notice.
      list.SetCurrentSelectedItem(0);
      Assert.False(list.PlayEnabled);
      Assert.Empty(notices);

      // Items added to the same list object are seen by the playlist. PlayEnabled follows whether
      // the selected item can play, so the notice is raised once, when it turns true.
      items.Add("a.none");
      items.Add("b.mp3");
      list.SetCurrentSelectedItem(0);
      Assert.False(list.PlayEnabled);
      list.SetCurrentSelectedItem(1);
      Assert.True(list.PlayEnabled);
      Assert.Equal(new[] { "PlayEnabled" }, notices);
    }

    [Fact]
    public void Shuffle_VisitsEveryItemOnce()
    {
      List<string> items = new List<string> { "0", "1", "2", "3", "4", "5", "6", "7" };
      IPlayList list = Make(new SharedControlsFactory(), items).Playlist;
      list.Shuffle = true;
      list.SetCurrentSelectedItem(3);
      list.PlayItem();
      int index = -1;
      while (list.PrevTrack(false, ref index)) list.PrevTrack();

      HashSet<int> seen = new HashSet<int> { list.GetCurrentPlayingItem() };
      while (list.NextTrack(false, ref index))
      {
        list.NextTrack();
        // HashSet.Add returns false on a repeat, so each step must reach a new item, and the final
        // count checks that all eight were reached.
        Assert.True(seen.Add(list.GetCurrentPlayingItem()));
      }
      Assert.Equal(items.Count, seen.Count);
    }
  }
}
