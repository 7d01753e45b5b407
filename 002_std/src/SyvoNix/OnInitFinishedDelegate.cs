/*
 * Declares an internal callback type taking no arguments and returning nothing.
 */
namespace SyvoNix
{
    internal delegate void OnInitFinishedDelegate();
}
