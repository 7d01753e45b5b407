namespace ManagedInterfaces
{
    /// <summary>
    /// A component of the program that is told when the licence changes.
    /// </summary>
    public interface ITormeraComponent
    {
        void onLicenseChanged();
    }
}
