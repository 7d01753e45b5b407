namespace ManagedInterfaces
{
    /// <summary>
    /// A dialog of the native program that a managed window hosts (see CytaRo.MainTabDlg).
    /// </summary>
    public interface IUnmanagedDialogWrapper
    {
    }
}
