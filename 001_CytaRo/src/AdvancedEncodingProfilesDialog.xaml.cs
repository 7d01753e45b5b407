using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BelsaTra.SkinParser;

namespace CytaRo
{
    /// <summary>
    /// Interaction logic for AdvancedEncodingProfilesDialog.xaml: the qualities (gridMetaProfiles) and the
    /// audio and video profile trees, with the option to turn video files into audio only.
    /// </summary>
    public partial class AdvancedEncodingProfilesDialog : Grid, ISkinnable
    {
        private CommonTabStatusHelper statusHelper;
        private EncodingProfilesMenu audioMenu;
        private EncodingProfilesMenu videoMenu;
        private string sdfName = "EncodingProfiles";
        private string cmpName = "EncodingProfiles";
        private CSkin localSkin;
        private EncodingProfiles.IEncodingProfilesDataModel epDataModel = null;

        public AdvancedEncodingProfilesDialog()
        {
            this.InitializeComponent();

            statusHelper = new CommonTabStatusHelper(this, sdfName, "dlg_advanced_profiles", cmpName);
            audioMenu = MakeMenu(this.buttonAudioProfiles);
            videoMenu = MakeMenu(this.buttonVideoProfiles);

            // Audio files get an audio profile; video files a video profile, or an audio one while
            // they are turned into audio only.
            this.buttonAudioProfiles.Click += delegate { OpenMenu(audioMenu, true, true); };
            this.buttonVideoProfiles.Click += delegate { OpenMenu(videoMenu, epDataModel != null && epDataModel.VideoProfilesToAudioOnly, false); };
        }

        private EncodingProfilesMenu MakeMenu(ToggleButton button)
        {
            EncodingProfilesMenu menu = new EncodingProfilesMenu();
            menu.PlacementTarget = button;
            menu.Placement = PlacementMode.Top;
            menu.StaysOpen = false;
            menu.Closed += delegate { button.IsChecked = false; };
            return menu;
        }

        private void OpenMenu(EncodingProfilesMenu menu, bool profilesTypeIsAudio, bool selectProfileForAudioFiles)
        {
            // The scroll bars are skinned on the first open, once the menu's lists exist.
            menu.OpenEncodingProfilesMenu(profilesTypeIsAudio, selectProfileForAudioFiles, (null == localSkin) || (null != menu.scrollCategories));
            ((ToggleButton)menu.PlacementTarget).IsChecked = menu.IsOpen;
        }

        #region ISkinnable Members

        void ISkinnable.LoadSkin(CSkin skin)
        {
            localSkin = skin;

            statusHelper.LoadSkin(skin);
            this.gridMetaProfiles.skinControls(skin, "cb_adv_meta_profiles", "btn_adv_switch_mode");

            skin.MakeToggleButton(this.buttonAudioProfiles, sdfName, cmpName, "btn_adv_audio_profiles", null);
            skin.MakeToggleButton(this.buttonVideoProfiles, sdfName, cmpName, "btn_adv_video_profiles", null);
            skin.MakeOnOffButton(this.checkBoxVideoToAudio, sdfName, cmpName, "btn_video_to_audio", null);
            skin.MakeTextBlock(this.textVideoToAudio, sdfName, cmpName, "lbl_video_to_audio_text", null, false);
            this.textVideoToAudio.SetResourceReference(TextBlock.TextProperty, "IDS_ADVENCODING_TEXT_VIDEO_TO_AUDIO");

            foreach (EncodingProfilesMenu menu in new EncodingProfilesMenu[] { audioMenu, videoMenu })
            {
                skin.SetSizeAndPosition(menu, sdfName, cmpName, "popup_profiles", null);
                menu.LoadSkin(skin);
                menu.SkinScrollBars(skin);
            }
        }

        #endregion

        /// <summary>
        /// Set the DataContext of the dialog and of its parts
        /// </summary>
        /// <param name="model">The data model</param>
        public void setDataModel(EncodingProfiles.IEncodingProfilesDataModel model)
        {
            this.epDataModel = model;
            this.DataContext = model;
            this.gridMetaProfiles.setDataModel(model);
            audioMenu.setDataModel(model);
            videoMenu.setDataModel(model);
        }

        /// <summary>
        /// Enables or disables the buttons of the dialog.
        /// </summary>
        public void enableProfileEditing(bool enable)
        {
            this.gridMetaProfiles.enableProfileEditing(enable);
            this.buttonAudioProfiles.IsEnabled = enable;
            this.buttonVideoProfiles.IsEnabled = enable;
            this.checkBoxVideoToAudio.IsEnabled = enable;
        }
    }
}
