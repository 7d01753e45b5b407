/*
 * A WPF window hosts an artist view control and turns that control's events into queries on its
 * data model. SetDataModel must be called before the event handlers run, because they read the
 * model back from DataContext and call it directly. Closing only hides the window, so Popup can
 * show the same instance again at a given screen point.
 */
namespace CytaRo
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using CytaRo.ArtistBrowser;

    using BelsaTra;
    using BelsaTra.ArtistBrowser;

    /// <summary>
    /// Interaction logic for ArtistViewWindow.xaml
    /// </summary>
    public partial class ArtistViewWindow : Window
    {
        public ArtistViewWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the data model.
        /// </summary>
        /// <param name="dataModel">The data model.</param>
        public void SetDataModel(ArtistViewControlDataModel dataModel)
        {
            this.DataContext = dataModel;
            (this.Resources["appearanceCountToLikelihoodIconConverter"] as AppearanceCountToLikelihoodIconConverter).Initialize(dataModel.GetArtistMaxAppearance(), 10);
            // The first query uses an empty artist list and a limit of 20.
            dataModel.RetrieveSimilarArtists(new List<string>(), 20);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps this window instance alive for later Popup calls, and
            // Hide only makes it invisible.
            e.Cancel = true;
            Hide();
        }

        private void artistViewControl_GenreSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource is ComboBox)
            {
                ComboBox comboBox = e.OriginalSource as ComboBox;
                if (comboBox.SelectedItem != null)
                {
                    GenreItemInterface genreItem = comboBox.SelectedItem as GenreItemInterface;

                    string genre = genreItem.Name;
                    // A case-insensitive match on "TopTen" sends an empty genre string to the
                    // query instead of the item's name.
                    if (string.Compare(genreItem.Name, "TopTen", true) == 0)
                    {
                        genre = string.Empty;
                    }

                    ArtistViewControlDataModel dataModel = this.DataContext as ArtistViewControlDataModel;
                    dataModel.RetrieveArtistsByGenre(genre, 1000);
                }
            }
        }

        private void artistViewControl_RetrieveSimilarArtists(object sender, RoutedEventArgs e)
        {
            // The original source holds the selected items, and each one becomes an artist string
            // through ToString before the query runs with a limit of 100.
            if (e.OriginalSource is System.Collections.IList)
            {
                System.Collections.IList selectedItems = e.OriginalSource as System.Collections.IList;
                List<string> artists = new List<string>(selectedItems.Count);
                foreach(object o in selectedItems)
                {
                    artists.Add(o.ToString());
                }

                {
                    ArtistViewControlDataModel dataModel = this.DataContext as ArtistViewControlDataModel;
                    dataModel.RetrieveSimilarArtists(artists, 100);
                }
            }
        }

        public ArtistViewUserControl ArtistViewControl
        {
            get
            {
                return artistViewControl;
            }
        }

        public void Popup(Point point)
        {
            this.Owner = Application.Current.MainWindow;
            this.Left = point.X;
            this.Top = point.Y;
            Show();
            this.WindowState = WindowState.Normal;
            Focus();
            Activate();
            // Switching Topmost on and then off brings the window to the front without leaving it
            // pinned above other windows.
            Topmost = true;
            Topmost = false;
        }
    }
}
