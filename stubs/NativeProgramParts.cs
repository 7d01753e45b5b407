// Stand-in for the parts of the absent native program that owned the options dialog and the
// updater: they only say so in a message.
using System.Windows;

namespace SyvoNix
{
    internal static class NativeProgramParts
    {
        public static void ShowOptions()
        {
            MessageBox.Show("The options dialog belongs to the native part of the program, which is not part of this build.", "Options");
        }

        public static void ShowUpdate()
        {
            MessageBox.Show("No update is known.", "Update");
        }
    }
}
