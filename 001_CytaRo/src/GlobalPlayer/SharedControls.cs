using System;
using System.Collections;

namespace GlobalPlayer
{
  /// <summary>
  /// One tab's controls over the shared player engine.
  /// </summary>
  internal class SharedControls : ISharedControls
  {
    private readonly PlayerEngine engine;

    public SharedControls(PlayerEngine engine)
    {
      this.engine = engine;
    }

    public IPlayList Playlist { get; set; }

    public IGlobalPlayerEventsListener GlobalPlayerEventsListener { get; set; }

    public void Stop()
    {
      engine.Stop();
    }

    public void Pause()
    {
      engine.Pause();
    }

    public bool ActiveControl
    {
      get { return Playlist != null && engine.CurrentItem != null && engine.Owner == Playlist; }
    }

    public bool IsPaused()
    {
      return engine.IsPaused;
    }
  }

  /// <summary>
  /// Made by the kernel; every tab's shared controls play through its one engine.
  /// </summary>
  public class SharedControlsFactory : ISharedControlsFactory
  {
    private readonly PlayerEngine engine = new PlayerEngine();

    public ISharedControls CreateSharedControls(IList items, Func<object, bool> canPlayItem)
    {
      SharedControls controls = new SharedControls(engine);
      controls.Playlist = new PlayList(items, canPlayItem, engine);
      return controls;
    }
  }
}
