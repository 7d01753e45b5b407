// Stand-in for the native global player engine (decoding and sound output, a device). It keeps the
// play/pause/stop state of the item it was given and the playlist that owns that item; it plays no
// sound. One engine stands behind every ISharedControls that SharedControlsFactory makes.
using System;

namespace GlobalPlayer
{
  public class PlayerEngine
  {
    public object Owner { get; private set; }
    public object CurrentItem { get; private set; }
    public bool IsPaused { get; private set; }
    public event EventHandler StateChanged;

    public void Play(object owner, object item)
    {
      Owner = owner;
      CurrentItem = item;
      IsPaused = false;
      OnStateChanged();
    }

    // Pauses, or resumes when paused; nothing to do when nothing plays.
    public void Pause()
    {
      if (CurrentItem == null) return;
      IsPaused = !IsPaused;
      OnStateChanged();
    }

    public void Stop()
    {
      if (CurrentItem == null) return;
      Owner = null;
      CurrentItem = null;
      IsPaused = false;
      OnStateChanged();
    }

    private void OnStateChanged()
    {
      if (StateChanged != null) StateChanged(this, EventArgs.Empty);
    }
  }
}
