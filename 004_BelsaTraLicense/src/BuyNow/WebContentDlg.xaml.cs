/*
 * A window with an embedded browser that shows the buy page at the content's redirect URI, with
 * the content object as its data context. After each page load it scans the page's meta tags and
 * raises RegisterLicense for every rs-license attribute it finds. The Enter License button instead
 * opens LicenseEditDlg, passes this window's CheckLicense handlers to it, and registers the typed
 * key after a valid check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelsaTra.License.BuyNow
{
    public partial class WebContentDlg : Window
    {
        RegisterLicenseEventHandler m_OnRegisterLicense;
        public event RegisterLicenseEventHandler RegisterLicense
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { m_OnRegisterLicense += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { m_OnRegisterLicense -= value; }
        }

        CheckLicenseEventHandler m_OnCheckLicense;
        public event CheckLicenseEventHandler CheckLicense
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { m_OnCheckLicense += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { m_OnCheckLicense -= value; }
        }

        internal WebContentDlg(BuyNowContent content)
        {
            InitializeComponent();
            // Setting Source starts navigation, and webBrowser_LoadCompleted runs each time a page
            // finishes loading.
            webBrowser.Source = content.WebPageRedirectUri;
            this.DataContext = content;
        }


        /*
         * web browser events
         */
        private void webBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // The document is the MSHTML engine's, reached late-bound.
            dynamic doc = webBrowser.Document;
            dynamic coll = doc.all;
            dynamic coll2 = coll.tags("meta");
            
            // Every meta tag that carries the attribute raises the event, so a page with several
            // such tags or repeated navigations can register several times.
            foreach (dynamic el in coll2)
            {
                object val = el.getAttribute("rs-license", 0);
                if (val != null)
                {
                    // A value that is not a string becomes null before it is passed on.
                    String license = val as String;
                    m_OnRegisterLicense(license);
                }
            }
        }


        private void btnEnterLicense_Click(object sender, RoutedEventArgs e)
        {
            LicenseEditDlg dlg = new LicenseEditDlg();
            dlg.Owner = this;
            // This copies the delegate as it is now, so handlers added to this window later are
            // not seen by the dialog.
            dlg.CheckLicense += this.m_OnCheckLicense;
            dlg.ShowDialog();
            if (dlg.DialogResult == true)
            {
                // The window closes before RegisterLicense is raised, so handlers run after this
                // window is gone.
                this.Close();
                m_OnRegisterLicense(dlg.License);
            }
        }
    }
}
