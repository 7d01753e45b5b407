using System.Collections.Generic;
using System.ComponentModel;

using ManagedInterfaces;

namespace EncodingProfiles
{
    /// <summary>
    /// A data model by which the UI will communicate profiles related data to the underlying native component for profiles mangement.
    /// This class is a thin wrapper around the underlying native CEncodingProfilesBusinessLogic class
    /// </summary>
    internal partial class EncodingProfilesDataModel: IEncodingProfilesDataModel
    {
        /// <summary>
        /// PropertyChanged event declaration - needed for MVVM
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// the unmanaged component implementing the profile mangement logic.
        /// </summary>
        unsafe private CEncodingProfilesBusinessLogic* m_pBussinessLogic;

        /// <summary>
        /// profile list of type IMetaProfile.
        /// </summary>
        private List<IMetaProfile> metaProfilesList;

        /// <summary>
        /// audio profile categories of type IGroup.
        /// </summary>
        private IList<IGroup> audioProfilesGroupsList;

        /// <summary>
        /// video profile categories of type IGroup.
        /// </summary>
        private IList<IGroup> videoProfilesGroupsList;

        /// <summary>
        /// audio profile list of type IProfile.
        /// </summary>
        private Dictionary<string, IProfile> audioProfiles;

        /// <summary>
        /// video profile list of type IProfile.
        /// </summary>
        private Dictionary<string, IProfile> videoProfiles;

        /// <summary>
        /// a temp MetaProfile that will be populated with the user selected profiles
        /// </summary>
        private IMetaProfile tempMetaProfile;

        /// <summary>
        /// Indecates whether a temp meta profile (not yet saved) is selected or not.
        /// </summary>
        private bool isTempMetaProfileSelected;

        /// <summary>
        /// the currently selected MetaProfile.
        /// </summary>
        private IMetaProfile selectedMetaProfile;

        /// <summary>
        /// the meta profile which was selecteded before the temp meta profile.
        /// </summary>
        private IMetaProfile previousMetaProfile;

        /// <summary>
        /// a fallback meta profile when a temp meta profile is already selected and the user deletes a MetaProfile.
        /// </summary>
        private IMetaProfile fallbackMetaProfile;

        /// <summary>
        /// Default constructor
        /// </summary>
        unsafe public EncodingProfilesDataModel(CEncodingProfilesBusinessLogic* pBussinessLogic)
        {
            // The pointer is stored as given and never checked, so every property and method below
            // dereferences it and requires a valid native object for this model's whole lifetime.
            m_pBussinessLogic = pBussinessLogic;

            // instantiate members.
            metaProfilesList = new List<IMetaProfile>();
            audioProfilesGroupsList = new List<IGroup>();
            videoProfilesGroupsList = new List<IGroup>();
            audioProfiles = new Dictionary<string, IProfile>();
            videoProfiles = new Dictionary<string, IProfile>();
            // The model starts with no temp, selected, previous or fallback meta profile, so the
            // delete logic can fall back to null until these are assigned.
            tempMetaProfile = null;
            isTempMetaProfileSelected = false;
            selectedMetaProfile = null;
            previousMetaProfile = null;
            fallbackMetaProfile = null;
            
        }

        /// <summary>
        /// get or set whether a profile should be the advanced or simple view of the profile manager.
        /// </summary>
        unsafe public virtual bool IsAdvancedView
        {
            get
            {
                // The native provider stores the inverse flag, so the advanced view is true
                // exactly when simple profiles is false.
                return ( !this.m_pBussinessLogic->pProfileProvider->IsSimpleProfiles ) ;
            }
            set
            {
                // No change notification is raised here, unlike the other setters, so bound views
                // are not told when this value changes.
                this.m_pBussinessLogic->pProfileProvider->IsSimpleProfiles  = !value;
            }
        }

        /// <summary>
        /// get or set whether the convert feature is enabled.
        /// </summary>
        unsafe public virtual bool EnableConvert
        {

            get
            {
                return this.m_pBussinessLogic->pSettingsData->EnableConvert;
            }
            set 
            {
                // Writing and notifying only on a real change keeps bindings from receiving
                // PropertyChanged when the same value is set again.
                if (this.m_pBussinessLogic->pSettingsData->EnableConvert != value)
                {
                    this.m_pBussinessLogic->pSettingsData->EnableConvert = value;
                    Notify("EnableConvert");// fire property change event for MVVM to work
                }
            }
        }

        /// <summary>
        /// get or set whether Video Profiles should be converted to audio only.
        /// </summary>
        unsafe public virtual bool VideoProfilesToAudioOnly
        {
            get
            {
                return this.m_pBussinessLogic->pProfileProvider->IsConvertVideoProfileToAudioOnly;
            }
            set
            {
                CProfileProvider* pProvider = this.m_pBussinessLogic->pProfileProvider;
                // Only a real change notifies and calls OnProfileWasChanged, so setting the
                // current value again does no work.
                if (pProvider->IsConvertVideoProfileToAudioOnly != value)
                {
                    pProvider->IsConvertVideoProfileToAudioOnly = value;
                    Notify("VideoProfilesToAudioOnly");// fire property change event for MVVM to work
                    // The false argument is passed on every change of this flag; its meaning lies
                    // in OnProfileWasChanged.
                    OnProfileWasChanged(false);
                }
            }
        }

        /// <summary>
        /// Indecates whether a temp meta profile (not yet saved) is selected or not.
        /// </summary>
        public virtual bool IsTempMetaProfileSelected
        {
            get
            {
                return isTempMetaProfileSelected;
            }
            set // should be called only externally so that we can know about whether the meta profile has already been temped or has been saved
            {

                    // The setter only records the flag and notifies on change; it does not create,
                    // save or delete the temp meta profile itself.
                    if (this.isTempMetaProfileSelected != value)
                    {
                        this.isTempMetaProfileSelected = value;
                        Notify("IsTempMetaProfileSelected");
                    }
                
            }
        }

        /// <summary>
        /// list of meta profiles to be presented in the meta profiles combobox
        /// </summary>
        public virtual IList<IMetaProfile> MetaProfilesList
        {
            get
            {
                // The live list is returned, so callers see and can alter the same instance that
                // RemoveMetaProfile edits.
                return metaProfilesList;
            }
        }

        /// <summary>
        /// the currently selected MetaProfile.
        /// </summary>
        public virtual IMetaProfile SelectedMetaProfile
        {
            get
            {
                return selectedMetaProfile;
            }
            set { SetSelectedMetaProfile(value); }
        }

        /// <summary>
        /// promptUserToSaveCurrentTempMetaProfileIfNeeded - if the current temp meta profile is not null, 
        /// the user will be asked whether to save the current temp meta profile (yes) or to delete it (no).
        /// </summary>
        unsafe public virtual void promptUserToSaveCurrentTempMetaProfileIfNeeded()
        {
            // With no temp meta profile there is nothing to keep or discard, so the user is not
            // asked.
            if (null != tempMetaProfile)
            {
                // A yes answer saves the temp meta profile and returns; a no answer deletes it and
                // its selection.
                if (m_pBussinessLogic->AskToSaveTempMetaProfile())
                {
                    saveCurrentTempMetaProfile(true);
                    return;
                }
                else
                {
                    DeleteTempMetaProfile();
                }
            }
        }

        /// <summary>
        /// getAudioProfiles() returns a list of audio profiles represented by group nodes which in turn holds category nodes which finally hold profile nodes
        /// </summary>
        public virtual IList<IGroup> getAudioProfiles() { return audioProfilesGroupsList; }

        /// <summary>
        /// getVideoProfiles() returns a list of video profiles represented by group nodes which in turn holds category nodes which finally hold profile nodes
        /// </summary>
        public virtual IList<IGroup> getVideoProfiles() { return videoProfilesGroupsList; }

        /// <summary>
        ///  called when profiles were loaded and to reload them from the data store in case of modifications
        /// </summary>
        unsafe public virtual void reloadProfiles()
        {
            // The provider pointer is read but not used by the reload calls that follow.
            CProfileProvider* pProvider = this.m_pBussinessLogic->pProfileProvider;

            // Meta profiles are loaded last, after both the audio and video profile lists have
            // been reloaded.
            reloadAudioProfiles();
            reloadVideoProfiles();
            LoadMetaProfiles();
        }

        /// <summary>
        /// Helper method to notify observors of property change events (binding in MVVM)
        /// </summary>
        /// <param name="propName"></param>
        protected void Notify(string propName)
        {
            // The handler is checked for null because raising an event with no subscribers would
            // throw.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }

        }

        /// <summary>
        /// deletes the tempMetaProfile which represents the user selected profiles from the Audio and Video profile lists but not yet saved to the data store.
        /// </summary>
        unsafe protected void DeleteTempMetaProfile()
        {
            // if the selected is passed to be the tempMetaProfile, pick another one that is different
            if (SelectedMetaProfile == tempMetaProfile)
            {
                // Selection moves to the previous meta profile only if it exists and differs from
                // the temp one; otherwise it moves to the fallback, which may itself be null.
                if ((null != previousMetaProfile) && (tempMetaProfile != previousMetaProfile))
                    SelectedMetaProfile = previousMetaProfile;
                else
                    SelectedMetaProfile = fallbackMetaProfile;
            }

            // remove it from the profiles list
            m_pBussinessLogic->RemoveSelectedProfiles();
            // Removal must come after the selection change above, because RemoveMetaProfile can
            // reset previousMetaProfile to the fallback.
            RemoveMetaProfile(tempMetaProfile);
            // Clearing the field means a later prompt call finds no temp meta profile and does
            // nothing.
            tempMetaProfile = null;
        }

        /// <summary>
        /// removes a given meta profile from the profiles list so the user won't be able to see it
        /// If this profile represented the "previous" meta profile make it point to the fallback meta profile
        /// </summary>
        /// <param name="profile">profile to be removed</param>
        protected void RemoveMetaProfile(IMetaProfile profile)
        {
            // A removed profile must not stay as previousMetaProfile, or a later temp delete could
            // select a profile no longer in the list.
            if (previousMetaProfile == profile)
            {
                previousMetaProfile = fallbackMetaProfile;
            }
            // Removing a profile not in the list, or null, just returns false and leaves the list
            // unchanged.
            metaProfilesList.Remove(profile);
        }

    }
}
