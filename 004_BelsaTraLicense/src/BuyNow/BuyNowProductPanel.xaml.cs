/*
 * Code-behind for the product list panel, whose DataContext is a BuyNowContent. All product
 * buttons share one click handler, which dispatches on the button's Tag and takes the product from
 * its CommandParameter. Buying opens the product's shop URL in a browser, trying raises a bubbling
 * routed event for an ancestor to handle, and info opens a popup. A flag keeps track of whether
 * the cheaper editions are folded out, so each fold storyboard runs only when the state actually
 * changes.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using BuyNow;

#endregion

namespace BelsaTra.License.BuyNow
{
    /// <summary>
    ///     Interaction logic for BuyNowProductPanel.xaml
    /// </summary>
    public partial class BuyNowProductPanel
    {
        /// <summary>
        /// Bubbles so that the hosting dialog can handle it; tryButton_Click passes the product as
        /// the event source.
        /// </summary>
        public static readonly RoutedEvent TryButtonClickEvent = EventManager.RegisterRoutedEvent(
            "BuyNowProductPanel_TryButtonClick", RoutingStrategy.Bubble, typeof (RoutedEventHandler),
            typeof (BuyNowProductPanel));

        private bool cheaperEditionsFoldedOut;

        public BuyNowProductPanel()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler TryButtonClicked
        {
            add { AddHandler(TryButtonClickEvent, value); }
            remove { RemoveHandler(TryButtonClickEvent, value); }
        }

        /// <summary>
        /// The heights are changed only when sub-products exist; otherwise the heights from the
        /// markup stay.
        /// </summary>
        private void ProductPanel_Loaded(object sender, RoutedEventArgs e)
        {
            var productList = DataContext as BuyNowContent;
            if (productList != null && productList.HasSubProducts)
            {
                // reserve height for lower edition products
                subProductItemsGrid.Height = 80;

                // reserve height for two-line captions
                mainProductItems.Height = 244;
            }
        }

        private void OnFoldOutCheaperEditions(object sender, MouseButtonEventArgs e)
        {
            if (!cheaperEditionsFoldedOut)
            {
                // The flag is set together with the storyboard, so repeated mouse events in the
                // same state do not restart the animation.
                RunStoryboard("storyboardFoldOutSubProducts");
                cheaperEditionsFoldedOut = true;
            }
        }

        private void OnFoldInCheaperEditions(object sender, MouseButtonEventArgs e)
        {
            if (cheaperEditionsFoldedOut)
            {
                RunStoryboard("storyboardFoldInSubProducts");
                cheaperEditionsFoldedOut = false;
            }
        }

        private void RunStoryboard(string id)
        {
            var storyboard = FindResource(id) as Storyboard;
            // Compose blends the new animation with one still running, so folding in during a
            // fold-out continues from the current values.
            storyboard.Begin(this, HandoffBehavior.Compose);
        }

        private void productItemButton_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the button itself. A Tag other than the three handled values is
            // ignored.
            var clickedButton = e.OriginalSource as Button;
            var product = clickedButton.CommandParameter as BuyNowProduct;
            var buttonFunction = clickedButton.Tag as string;

            switch (buttonFunction)
            {
                case "BUY":
                    buyButton_Click(product);
                    break;
                case "TRY":
                    tryButton_Click(product);
                    break;
                case "INFO":
                    infoButton_Click(clickedButton, product);
                    break;
            }
        }

        private void buyButton_Click(BuyNowProduct product)
        {
            // Only absolute http or https URLs are opened; null, relative or other schemes are
            // ignored without notice.
            if (IsWebUrl(product.ShopUrl))
            {
                BrowserHelper.OpenUrl(product.ShopUrl);
            }
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void tryButton_Click(BuyNowProduct product)
        {
            RaiseEvent(new RoutedEventArgs(TryButtonClickEvent, product));
        }

        private void infoButton_Click(Button clickedButton, BuyNowProduct product)
        {
            var popup = new InfoPopup();
            // Anchored to the clicked button and bound to the product, which supplies the popup's
            // content.
            popup.PlacementTarget = clickedButton;
            popup.DataContext = product;
            popup.IsOpen = true;
        }

        private void OpenFallbackWebsite_Click(object sender, RoutedEventArgs e)
        {
            BrowserHelper.OpenUrl("http://www.vendor.example");
        }
    }
}
