using System.Windows;

namespace CytaRo
{
    /// <summary>
    /// The search tab's Artists button opens the main window's artist browser.
    /// </summary>
    public partial class TabSearch
    {
        partial void OpenArtistBrowser()
        {
            MainWnd mainWnd = Application.Current.MainWindow as MainWnd;
            if (mainWnd != null)
                mainWnd.openArtistBrowser(null);
        }
    }
}
