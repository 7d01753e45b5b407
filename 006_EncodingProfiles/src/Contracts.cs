using System.Collections.Generic;
using System.ComponentModel;

namespace EncodingProfiles
{
    /// <summary>
    /// An audio or video encoding profile. Name is its key; the trees highlight the current choice by FriendlyName.
    /// </summary>
    public interface IProfile
    {
        string Name { get; }
        string FriendlyName { get; }
        string Description { get; }
        string ExtendedDescription { get; }
        string IconName { get; }
        string ProfileSummary { get; }
        bool IsReadOnly { get; }
    }

    /// <summary>
    /// A category of profiles inside a group.
    /// </summary>
    public interface ICategory
    {
        string Description { get; }
        string IconName { get; }
        IList<IProfile> Profiles { get; }
    }

    /// <summary>
    /// A group of the profile tree: categories, and profiles outside any category.
    /// </summary>
    public interface IGroup
    {
        string Description { get; }
        IList<ICategory> Categories { get; }
        IList<IProfile> Profiles { get; }
    }

    /// <summary>
    /// A quality: the audio profile, the video profile and whether video files are turned into audio only.
    /// </summary>
    public interface IMetaProfile
    {
        string Name { get; }
        bool IsUserDefined { get; }
        string Description { get; set; }
        string AudioProfileName { get; set; }
        string VideoProfileName { get; set; }
        bool IsVideoToAudioOnly { get; set; }
    }

    /// <summary>
    /// The data model the profile views bind to.
    /// </summary>
    public interface IEncodingProfilesDataModel : INotifyPropertyChanged
    {
        bool IsAdvancedView { get; set; }
        bool EnableConvert { get; set; }
        bool VideoProfilesToAudioOnly { get; set; }
        bool IsTempMetaProfileSelected { get; set; }
        IList<IMetaProfile> MetaProfilesList { get; }
        IMetaProfile SelectedMetaProfile { get; set; }
        string SelectedAudioProfile { get; }
        string SelectedVideoProfile { get; }
        void promptUserToSaveCurrentTempMetaProfileIfNeeded();
        IList<IGroup> getAudioProfiles();
        IList<IGroup> getVideoProfiles();
        void reloadProfiles();
        void selectProfile(bool forAudioFiles, IProfile profile);
        void createNewCustomProfile(bool isAudio, bool forVideoFiles, string baseName);
        void editProfile(bool isAudio, bool forVideoFiles, string name);
        void deleteProfile(bool isAudio, string name);
        void renameUserDefinedMetaProfile(IMetaProfile profile);
        void deleteUserDefinedMetaProfile(IMetaProfile profile);
    }
}
