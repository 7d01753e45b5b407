/*
 * Declares an internal callback type that receives a single message string.
 */
namespace SyvoNix
{
    internal delegate void OnDiskSpaceNotificationDelegate(string message);
}
