#region Using

using BuyNow;

#endregion

namespace BelsaTra.License.BuyNow
{
    /// <summary>
    ///     Interaction logic for InfoPopup.xaml
    /// </summary>
    public partial class InfoPopup
    {
        /// <summary>
        /// The product is bound through DataContext by the caller; the popup closes itself on an
        /// outside click.
        /// </summary>
        public InfoPopup()
        {
            InitializeComponent();
        }
    }
}
