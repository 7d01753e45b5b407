/*
 * A WPF grid of player controls that drives a playlist object and a shared player controller taken
 * from DataContext as ISharedControls. Play, next, previous and shuffle act on the playlist; stop
 * and pause go to the shared controller. setPlayList must run before most buttons do anything. It
 * binds Play's enabled state to the playlist and hands the playlist to the controller.
 * UpdateButtonsStates recomputes Play, Previous and Next from the selected index, the playing
 * index and the pause state. LoadSkin styles each control from skin files.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using BelsaTra.SkinParser;
using GlobalPlayer;
using BelsaTra;

namespace CytaRo
{
  public partial class GlobalPlayerUserControl : System.Windows.Controls.Grid
  {    
    /// <summary>
    /// Values passed to the shuffle button's SetState; 0 means shuffle on and 1 means off.
    /// </summary>
    private const int STATE_SHUFFLE_ON = 0;
    private const int STATE_SHUFFLE_OFF = 1;
    /// <summary>
    /// Null until setPlayList is called; every handler that uses it checks for null first and then
    /// does nothing or disables its button.
    /// </summary>
    GlobalPlayer.IPlayList playList;
  
    /// <summary>
    /// Kept so it can be forwarded to the shared controller once a DataContext exists.
    /// </summary>
    private GlobalPlayer.IGlobalPlayerEventsListener m_EventsListener;
    public GlobalPlayerUserControl()
    {
      // Required to initialize variables
      InitializeComponent();    
    }
    
    /// <summary>
    /// The binding makes Play's IsEnabled follow the playlist's PlayEnabled property. Shuffle state
    /// is copied once from the playlist. The playlist reaches the shared controller only if
    /// DataContext is already set.
    /// </summary>
    public void setPlayList(GlobalPlayer.IPlayList pl)
    {
      playList = pl;

      if (playList != null)
      {
        Binding binding = new System.Windows.Data.Binding("PlayEnabled");
        binding.Source = playList;
        this.buttonPlay.SetBinding(Button.IsEnabledProperty, binding);
        
        buttonShuffle.SetState(playList.Shuffle ? STATE_SHUFFLE_ON : STATE_SHUFFLE_OFF);

        //Perform initialization

        if (DataContext != null) (DataContext as ISharedControls).Playlist = playList;
      }
    }
    
    public void setGlobalPlayerEventsListener(GlobalPlayer.IGlobalPlayerEventsListener eventsListenter)
    {
      m_EventsListener = eventsListenter;
      if (m_EventsListener != null && DataContext != null)
        (DataContext as ISharedControls).GlobalPlayerEventsListener = m_EventsListener;
    }

   
    private void buttonStop_Click(object sender, RoutedEventArgs e)
    {
      if (DataContext != null)
        (DataContext as ISharedControls).Stop();
    }

    private void buttonPause_Click(object sender, RoutedEventArgs e)
    {
      if (DataContext != null)
        (DataContext as ISharedControls).Pause();
    }

    /// <summary>
    /// Flips the playlist's flag and then reads it back, so the button always shows the playlist's
    /// value.
    /// </summary>
    private void buttonShuffle_Click(object sender, RoutedEventArgs e)
    {
      if (playList != null)
      {
        playList.Shuffle = !playList.Shuffle;
        buttonShuffle.SetState(playList.Shuffle ? STATE_SHUFFLE_ON : STATE_SHUFFLE_OFF);
      }
    }

    /// <summary>
    /// If the shared player is paused, this control is the active one and the selected item is the
    /// one playing, Play resumes through the same Pause() call instead of restarting the item.
    /// </summary>
    private void buttonPlay_Click(object sender, RoutedEventArgs e)
    {
        if (playList == null) return;

        int selectedItemIndex   = playList.GetCurrentSelectedItem();
        int playingItemIndex    = playList.GetCurrentPlayingItem();
 
        /// Check again if user deal with this specific list
        if (IsGPPaused() && (DataContext as ISharedControls).ActiveControl
            && selectedItemIndex == playingItemIndex)
        {
          /// If we have real pause (by user action), in case if
          /// user still dealing with this list
          /// we should resume
          (DataContext as ISharedControls).Pause();
          return;
        }

        playList.PlayItem();
        // SetCurrentValue changes IsEnabled without replacing the binding from setPlayList, so the
        // binding keeps updating afterwards.
        buttonPlay.SetCurrentValue(Button.IsEnabledProperty, playList.PlayEnabled);
    }

    private void buttonNext_Click(object sender, RoutedEventArgs e)
    {
      if (playList != null) playList.NextTrack();
    }

    private void buttonPrevious_Click(object sender, RoutedEventArgs e)
    {
      if (playList != null) playList.PrevTrack();
    }

    /// <summary>
    /// Each control is styled by its element name from the sdf and cmp files; xyCoordAdjust applies
    /// only to the grid's own size and position.
    /// </summary>
    public void LoadSkin(BelsaTra.SkinParser.CSkin skin, string sdfFile, string cmpFile, BelsaTra.Types.XYType xyCoordAdjust)
    {
      skin.MakeOnOffButton(buttonShuffle, sdfFile, cmpFile, "btn_gp_shuffle", null);
      skin.MakeOnOffButton(checkboxMute, sdfFile, cmpFile, "btn_gp_mute", null);
      skin.MakeSimpleButton(buttonPlay, sdfFile, cmpFile, "btn_gp_play", null);
      skin.MakeSimpleButton(buttonStop, sdfFile, cmpFile, "btn_gp_stop", null);
      skin.MakeSimpleButton(buttonPrevious, sdfFile, cmpFile, "btn_gp_prev", null);
      skin.MakeSimpleButton(buttonNext, sdfFile, cmpFile, "btn_gp_next", null);
      skin.MakeSimpleButton(buttonPause, sdfFile, cmpFile, "btn_gp_pause", null);
      skin.MakeSlider(sliderPosition, sdfFile, cmpFile, "btn_gp_slider_seek", null);
      skin.MakeSlider(sliderVolume, sdfFile, cmpFile, "btn_gp_slider_volume", null);
      skin.SetSizeAndPosition(this, sdfFile, cmpFile, "gp_shared_dlg", xyCoordAdjust);


      // Hidden after skinning, so these controls never show whatever the skin defines.
      sliderPosition.Visibility = Visibility.Hidden;
      buttonShuffle.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// While paused on the active control, the playing index is treated as -1, so the button
    /// follows the selection. With nothing playing, the button is enabled only when the selection
    /// is above 0: selected 0 disables it and selected 3 enables it. With an item playing above
    /// index 0, PrevTrack(false, ...) decides.
    /// </summary>
    public void UpdatePrevBtnEnabled()
    {
      if (playList == null)
      {
        buttonPrevious.IsEnabled = false;
        return;
      }

      int selectedItem  = playList.GetCurrentSelectedItem();
      int playingItem = playList.GetCurrentPlayingItem();
      int itemCount     = playList.GetItemCount();


      if (DataContext != null && IsGPPaused()
          && (DataContext as ISharedControls).ActiveControl)
        playingItem = -1;

      if(playingItem < 0 && selectedItem < 0)
      {
        buttonPrevious.IsEnabled = false; return;
      }
      if(playingItem < 0 && selectedItem >= 0)
      {
        if (itemCount > 0 && selectedItem > 0)
        {
          buttonPrevious.IsEnabled = true; return;
        }
        buttonPrevious.IsEnabled = false; return;
      }

      if (itemCount > 0 && playingItem > 0)
      {
        int prevTrack = -1;
        // Only the bool result is used; the index written to prevTrack is discarded.
        buttonPrevious.IsEnabled = playList.PrevTrack(false, ref prevTrack); 
        return;
      }
      buttonPrevious.IsEnabled = false; return;
    }

    /// <summary>
    /// Mirrors UpdatePrevBtnEnabled against the last index. With 5 items and nothing playing,
    /// selected 4 disables the button (4 &lt; 4 is false) and selected 3 enables it. With an item
    /// playing below index 4, NextTrack(false, ...) decides.
    /// </summary>
    public void UpdateNextBtnEnabled()
    {
      if (playList == null)
      {
        buttonNext.IsEnabled = false; return;
      }

      int selectedItem = playList.GetCurrentSelectedItem();
      int playingItem = playList.GetCurrentPlayingItem();
      int itemCount = playList.GetItemCount();

      if (DataContext != null && IsGPPaused()
        && (DataContext as ISharedControls).ActiveControl)
        playingItem = -1;

      if (playingItem < 0 && selectedItem < 0)
      {
        buttonNext.IsEnabled = false; return;
      }
      if (playingItem < 0 && selectedItem >= 0)
      {
        if (itemCount > 0 && selectedItem < (itemCount - 1))
        {
          buttonNext.IsEnabled = true; return;
        }
        buttonNext.IsEnabled = false; return;
      }

      if (itemCount > 0 && playingItem < (itemCount - 1))
      {
        int nextTrack = -1;
        buttonNext.IsEnabled = playList.NextTrack(false, ref nextTrack); return;
      }
      buttonNext.IsEnabled = false;
    }

    /// <summary>
    /// False whenever there is no DataContext.
    /// </summary>
    public bool IsGPPaused()
    {
      return (DataContext != null && (DataContext as ISharedControls).IsPaused());
    }

    public void Stop()
    {
      if (DataContext != null) (DataContext as ISharedControls).Stop();
    }

    /// <summary>
    /// Play is first set from CanPlayItem for the selection, and then Previous and Next are
    /// updated. Play is disabled again if the selected item is already playing and not paused. For
    /// example, selected 2 and playing 2 while not paused leaves Play disabled.
    /// </summary>
    public void UpdateButtonsStates()
    {
      if (playList == null) return;

      int selectedItem = playList.GetCurrentSelectedItem();

      if (selectedItem != -1)
      {
        buttonPlay.SetCurrentValue(Button.IsEnabledProperty, playList.CanPlayItem(selectedItem));
      }
      else
      {
        buttonPlay.SetCurrentValue(Button.IsEnabledProperty, false);
      }

      // With no selection and an empty playlist, every transport button is disabled.
      if (selectedItem != -1 || playList.GetItemCount() > 0)
      {
        UpdatePrevBtnEnabled();
        UpdateNextBtnEnabled();

        if (playList.GetCurrentSelectedItem() == playList.GetCurrentPlayingItem() && !IsGPPaused())
        {
          buttonPlay.SetCurrentValue(Button.IsEnabledProperty, false);
        }
      }
      else
      {
        buttonPrevious.IsEnabled = false;
        buttonNext.IsEnabled = false;
        buttonPlay.SetCurrentValue(Button.IsEnabledProperty, false);
      }
    }

    /// <summary>
    /// The text is picked each time the tooltip opens, so it always matches the current mute state.
    /// </summary>
    private void checkboxMute_ToolTipOpening(object sender, ToolTipEventArgs e)
    {
        if(checkboxMute.IsChecked)
        { 
            checkboxMute.ToolTip=this.Resources["IDS_UNMUTE_TEXT"];
        }
        else
        {
            checkboxMute.ToolTip=this.Resources["IDS_MUTE_TEXT"];
        }
    } 

  }
}
