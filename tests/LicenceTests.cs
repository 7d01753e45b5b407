/*
 * Tests the licence and buy-now layer: the request URL, fetching and parsing the offer, per-view
 * feature texts, close-button texts, the licence check with its view-change forwarding, and
 * feature activation. The constructor sets the static settings first and then builds the wrapper
 * over callbacks created in unmanaged memory; Dispose disposes the wrapper before destroying the
 * callbacks. Because tests change static settings, the class belongs to the "Program statics"
 * xUnit collection, whose tests do not run in parallel with each other. Private static handlers
 * are reached by reflection, and shop answers come from a local HTTP server object.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml;
using BelsaTra.License;
using BelsaTra.License.BuyNow;
using Stubs;
using Xunit;

namespace CytaRo.Tests
{
    [Collection("Program statics")]
    public unsafe class LicenceTests : IDisposable
    {
        /// <summary>
        /// Pointer returned by IBuyNowCallbacks.Create; the wrapper receives it, and Dispose frees
        /// it only after the wrapper is disposed.
        /// </summary>
        private readonly IBuyNowCallbacks* callbacks;
        private readonly BuyNowWrapper wrapper;
        private TormeraView changedTo = TormeraView.Undefined;

        // Set up as the kernel does: settings first, then the wrapper (Init, views, events).
        public LicenceTests()
        {
            BuyNowInterface.TormeraVersion = "4.2";
            BuyNowInterface.UserId = "user 1";
            BuyNowInterface.Language = "en";
            BuyNowInterface.Proxy = null;
            // The view-change callback stores the view in changedTo, which the view test reads.
            callbacks = IBuyNowCallbacks.Create(LicenseCheck.CheckLicense, license => { }, view => changedTo = view);
            wrapper = new BuyNowWrapper(callbacks, TormeraView.Radiotracker, TormeraView.Radiotracker);
        }

        public void Dispose()
        {
            wrapper.Dispose();
            IBuyNowCallbacks.Destroy(callbacks);
        }

        private static object CallPrivate(string method, params object[] args)
        {
            // Looks up a private static method by name. Invoke wraps any exception thrown inside
            // in TargetInvocationException.
            return typeof(BuyNowInterface).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        private static int ClosedPort()
        {
            // Port 0 makes the OS pick a free port; once the listener stops, nothing is bound
            // there, so a connection to it is refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void BuyNowRequest_KeepsParameterOrderAndEndsWithChecksumOfPrefix()
        {
            // SetParam replaces the version from the constructor in its original position and
            // appends the new flags key. The space in the user id is encoded as +, and the
            // checksum is computed over everything before it.
            var request = new BuyNowRequest("http://shop.example/buynow", TormeraView.Radiotracker, "4.1", "user 1");
            request.SetParam("flags", 3);
            request.SetParam("version", "4.2");

            Assert.Equal("http://shop.example/buynow?view=2&version=4.2&uid=user+1&flags=3&checksum=9e69782ec794fc86178493187bcb1aa4",
                request.Uri.AbsoluteUri);
        }

        [Fact]
        public void BuyNowContent_FromLoopbackShop_OffersProductsWithLocalReasonAndNoKey()
        {
            using (var shop = new BuyNowShopServer())
            {
                // The base URL is static, so each test that fetches sets its own value.
                BuyNowInterface.BuyNowBaseUrl = shop.BuyNowBaseUrl;
                BuyNowContent content = BuyNowInterface.GetBuyNowContent(new BuyNowParams { RestrictedFeature = (int) eTormeraFeatures.BuyButton });

                Assert.Null(content.ErrorCode);
                Assert.Null(content.WebPageRedirectUri);
                // The reason text comes from the local feature texts, with the product name filled
                // in.
                Assert.Equal("Buy Tormera Radiotracker to use all features.", content.BuyNowReasonText);
                Assert.Equal("Offer for view 2", content.SpecialOfferCaption);
                Assert.True(content.HasSubProducts);
                Assert.Equal(TormeraProductId.TormeraOne, Assert.Single(content.MainProducts).ProductId);
                Assert.Equal(3, content.SubProducts.Count);
                Assert.Equal("Single views", content.SubProductPopupText);
                BuyNowProduct tunebite = content.SubProducts[0], radiotracker = content.SubProducts[1];
                Assert.Equal("24.95", tunebite.ReducedPrice);
                // Shop links point back at the loopback server's address.
                Assert.StartsWith("http://127.0.0.1:", tunebite.ShopUrl);
                Assert.True(tunebite.CanTry);
                Assert.False(radiotracker.CanTry);            // the active view
                Assert.False(content.MainProducts[0].CanTry); // allowTry="0"
            }
        }

        [Fact]
        public void BuyNowContent_FailedFetch_KeepsLocalTextAndErrorCode()
        {
            var buyNowParams = new BuyNowParams { RestrictedFeature = (int) eTormeraFeatures.RadioRipping };
            // Nothing listens on this port, so the fetch reports a download failure; with no base
            // URL the content counts as an invalid format. In both cases the local reason text is
            // still filled in.
            BuyNowInterface.BuyNowBaseUrl = "http://127.0.0.1:" + ClosedPort() + "/buynow";
            BuyNowContent refused = BuyNowInterface.GetBuyNowContent(buyNowParams);
            BuyNowInterface.BuyNowBaseUrl = null;
            BuyNowContent unset = BuyNowInterface.GetBuyNowContent(buyNowParams);

            Assert.Equal(" (ERROR: download failure)", refused.ErrorCode);
            Assert.Equal(" (ERROR: invalid format)", unset.ErrorCode);
            Assert.Equal("The real-time option of Tormera Radiotracker has expired.", refused.BuyNowReasonText);
            Assert.True(refused.IsProductListEmpty);
        }

        [Fact]
        public void BuyNowContent_ParserRules()
        {
            // Without an XML declaration, nothing is read and the product list stays empty. With
            // one, the product is read and the popup text keeps its default, while a product that
            // lacks a shortdesc element throws XmlException.
            var noDeclaration = new BuyNowContent();
            noDeclaration.ParseXML("<buynow><products><product id=\"2\"><shortdesc>x</shortdesc></product></products></buynow>");
            var noPopupText = new BuyNowContent();
            noPopupText.ParseXML("<?xml version=\"1.0\"?><buynow><products><product id=\"2\"><shortdesc>x</shortdesc></product></products></buynow>");

            Assert.True(noDeclaration.IsProductListEmpty);
            Assert.Equal("x", Assert.Single(noPopupText.Products).ShortDesc);
            Assert.Equal("More about this product.", noPopupText.SubProductPopupText);
            Assert.Throws<XmlException>(() => new BuyNowContent().ParseXML("<?xml version=\"1.0\"?><buynow><products><product id=\"2\"/></products></buynow>"));
        }

        [Fact]
        public void FeatureTexts_PerViewAndLevel_FallBackToDefault()
        {
            var radiotracker = new FeatureTexts(TormeraView.Radiotracker);
            var tunebite = new FeatureTexts(TormeraView.Tunebite);

            // The same feature has a different text for each view. A feature with no text of its
            // own, at level 2, falls back to a default built from the feature's name.
            Assert.Equal("The real-time option of P has expired.", radiotracker.GetFeatureRestrictionText(eTormeraFeatures.RadioRipping, 0, "P"));
            Assert.Equal("Radio recording is not available in P.", tunebite.GetFeatureRestrictionText(eTormeraFeatures.RadioRipping, 0, "P"));
            Assert.Equal("WebCatchAudioSites is not available in P.", radiotracker.GetFeatureRestrictionText(eTormeraFeatures.WebCatchAudioSites, 2, "P"));
            Assert.Equal("Buy P to use all features.", tunebite.GetFeatureRestrictionText(eTormeraFeatures.BuyButton, 3, "P"));
        }

        [Fact]
        public void BuyNowCloseButtonText_DependsOnFeature()
        {
            Assert.Equal("Exit", CallPrivate("GetBuyNowCloseButtonText", eTormeraFeatures.AppExit));
            Assert.Equal("Cancel", CallPrivate("GetBuyNowCloseButtonText", eTormeraFeatures.BuyButton));
            // A value outside the enum falls through to Continue.
            Assert.Equal("Continue", CallPrivate("GetBuyNowCloseButtonText", (eTormeraFeatures) (-1)));
        }

        [Fact]
        public void LicenceCheck_RefusesKey_AndWrapperForwardsViewChange()
        {
            // The key is refused as InvalidLicense, and the view handler passes the view on to the
            // callback set up in the constructor.
            Assert.Equal(LicenseError.InvalidLicense, CallPrivate("OnCheckLicense", "AAAA-BBBB-CCCC-DDDD"));
            CallPrivate("OnChangeTormeraView", TormeraView.Tunebite);
            Assert.Equal(TormeraView.Tunebite, changedTo);

            // After Dispose the check does not complete: the test expects a
            // NullReferenceException, which Invoke wraps.
            wrapper.Dispose();
            var ex = Assert.Throws<TargetInvocationException>(() => CallPrivate("OnCheckLicense", "AAAA"));
            Assert.IsType<NullReferenceException>(ex.InnerException);
        }

        [Fact]
        public void FeatureActivation_DoesNotSucceed()
        {
            // The shop stand-in is the program's proxy: the activation server's answer is a refusal.
            using (var shop = new BuyNowShopServer())
            {
                BuyNowInterface.Proxy = shop.ProxyUrl;
                var buyNowParams = new BuyNowParams { RestrictedFeature = (int) eTormeraFeatures.CodecUseLicensedH264VideoEncoder };

                Assert.False(BuyNowInterface.ActivateFeature(buyNowParams, 1234));
            }
        }
    }
}
