/*
 * Builds a WPF grid for a simple search tab. The constructor stores the skin section names,
 * creates the shared tab status helper and listens for text changes in the search proposal box.
 * LoadSkin applies skin attributes to the buttons, labels and proposal control, and SetDataModel
 * binds the search model and watches its IsSearching property. The search button is enabled only
 * while the proposal text is non-empty and no search is running. Both handlers read the model from
 * DataContext, so SetDataModel has to run before any typing or search state change reaches them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BelsaTra.SkinParser;
using BelsaTra.RSControls;
using SearchMusic;

namespace CytaRo
{
    /// <summary>
    /// Interaction logic for TabSearchSimpleView.xaml
    /// </summary>
    public partial class TabSearchSimpleView : Grid
    {
        private string sdfName;
        private string cmpName;
        CommonTabStatusHelper tabViewHelper;

        public TabSearchSimpleView(string sdf, string cmp)
        {
            using (new BelsaTra.Utils.StopWatchNET("TabSearchSimpleView ctor"))
            {
                this.sdfName = sdf;
                this.cmpName = cmp;
                InitializeComponent();
                tabViewHelper = new CommonTabStatusHelper(this, sdfName, "simpleview_page", cmpName);

                // Add event handlers
                InfoTextBox tb = this.searchProposalControl.FindName("infoText") as InfoTextBox;
                // The handler is attached to the inner text box of the proposal control's info
                // text, so its sender is a TextBox, which searchProposal_TextChanged checks for.
                tb.TextBoxControl.TextChanged += new TextChangedEventHandler(this.searchProposal_TextChanged);
            }
        }

        public void LoadSkin(CSkin skin)
        {
            using (new BelsaTra.Utils.StopWatchNET("TabSearchSimpleView LoadSkin"))
            {
                tabViewHelper.LoadSkin(skin);

                // Search Tab skin attributes
                skin.MakeSimpleButton(this.buttonSwitchView, sdfName, cmpName, "btn_switch_view");
                skin.MakeSimpleButton(this.buttonSources, sdfName, cmpName, "btn_simple_change_source");
                skin.MakeSimpleButton(this.buttonArtists, sdfName, cmpName, "btn_artist_search_dlg");
                skin.MakeSimpleButton(this.buttonSearch, sdfName, cmpName, "btn_simple_search");
                // Labels
                skin.MakeTextBlock(this.textSimpleDescription, sdfName, cmpName, "label_simple_description", null, false);
                skin.MakeTextBlock(this.textSimpleViewHeading, sdfName, cmpName, "label_simple_view_heading", null, false);
                skin.MakeTextBlock(this.textSimpleViewInfo, sdfName, cmpName, "label_simple_view_info", null, false);
                // Search proposal
                skin.MakeSearchProposalControl(this.searchProposalControl, sdfName, cmpName, "search_proposal_control_sw");
            }
        }

        public void SetDataModel(ISearchMusicDataModel model)
        {
            this.DataContext = model;
            // The property descriptor reports each IsSearching change to isSearchingChanged, and
            // each call to SetDataModel registers one more handler.
            TypeDescriptor.GetProperties(model)["IsSearching"].AddValueChanged(model, new EventHandler(isSearchingChanged));
        }

        void isSearchingChanged(object sender, EventArgs e)
        {
            ISearchMusicDataModel model = this.DataContext as ISearchMusicDataModel;
            // For example, with text "abc" and IsSearching false the button is enabled, but once
            // IsSearching becomes true both the button and the proposal control are disabled.
            this.buttonSearch.IsEnabled = !string.IsNullOrEmpty(this.searchProposalControl.Text) && !model.IsSearching;
            this.searchProposalControl.IsEnabled = !model.IsSearching;
        }

        private void searchProposal_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                ISearchMusicDataModel model = this.DataContext as ISearchMusicDataModel;
                // This reads the sender's text because the event comes from the inner box, and it
                // leaves the proposal control's enabled state to isSearchingChanged.
                this.buttonSearch.IsEnabled = !string.IsNullOrEmpty(tb.Text) && !model.IsSearching;
            }
        }
    }
}
