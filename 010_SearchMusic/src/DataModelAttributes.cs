using System;

namespace SearchMusic
{
  /// <summary>
  /// Manages the managed dll's view of native business logic view in memory to our native representation
  /// </summary>
  public partial class DataModelAttributes : IDisposable
  {
    /// <summary>
    /// Raw pointer to the native business logic object, held for this instance's lifetime.
    /// </summary>
    private unsafe CProxyToSearchMusicNativeBusinessLogic* nativeBusinessLogic;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="DataModelAttributes"/> class.
    /// </summary>
    public unsafe DataModelAttributes(CProxyToSearchMusicNativeBusinessLogic* nativeBusinessLogic)
    {
      // The pointer is stored as given, with no null check.
      this.nativeBusinessLogic = nativeBusinessLogic;
    }

    /// <summary>
    /// Frees the native business logic; later calls do nothing.
    /// </summary>
    private unsafe void ReleaseUnmanagedResources()
    {
      if (nativeBusinessLogic != null)
      {
        CProxyToSearchMusicNativeBusinessLogic.Release(nativeBusinessLogic);
        nativeBusinessLogic = null;
      }
    }

    private void SafeRelease()
    {
      this.ReleaseUnmanagedResources();
    }

    /// <summary>
    /// Gets the native business logic.
    /// </summary>
    public unsafe CProxyToSearchMusicNativeBusinessLogic* NativeBusinessLogic
    {
      // Returns the same raw pointer this instance holds, so callers share it rather than getting
      // their own object.
      get
      {
        return nativeBusinessLogic;
      }
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      // Both branches call ReleaseUnmanagedResources, so the native side is released whatever
      // disposing is.
      if (disposing)
      {
        this.ReleaseUnmanagedResources();
      }
      else
      {
        // Release unmanaged resources. If disposing is false, only the following
        // code is executed.
        this.ReleaseUnmanagedResources();
      }
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
      // Dispose managed and unmanaged resources.
      this.Dispose(true);

      // Take yourself off the Finalization queue 
      // to prevent finalization code for this object
      // from executing a second time.
      GC.SuppressFinalize(this);
    }
  }
}
