using System;
using System.Collections.Generic;
using System.Xml;

namespace EncodingProfiles
{
    /// <summary>
    /// The second half of the data model: the profile trees and the qualities loaded from the data store,
    /// the temp meta profile, and the profile and quality changes the menus ask for.
    /// </summary>
    internal partial class EncodingProfilesDataModel
    {
        /// <summary>
        /// name and description of the temp meta profile, which holds the user's unsaved choice.
        /// </summary>
        private const string TempMetaProfileName = "Unsaved quality";
        private const string NewMetaProfileName = "My quality";
        private const string NewProfileName = "My profile";

        unsafe private EncodingProfilesStore Store
        {
            get { return m_pBussinessLogic->Store; }
        }

        /// <summary>
        /// the FriendlyName of the profile chosen for audio files.
        /// </summary>
        public virtual string SelectedAudioProfile
        {
            get { return FriendlyNameOf(Store.Get("audio"), audioProfiles); }
        }

        /// <summary>
        /// the FriendlyName of the profile chosen for video files (an audio profile while they go to audio only).
        /// </summary>
        public virtual string SelectedVideoProfile
        {
            get { return FriendlyNameOf(Store.Get("video"), videoProfiles); }
        }

        private string FriendlyNameOf(string name, Dictionary<string, IProfile> profiles)
        {
            IProfile profile;
            if (profiles.TryGetValue(name, out profile) || audioProfiles.TryGetValue(name, out profile))
                return profile.FriendlyName;
            return null;
        }

        /// <summary>
        /// selects a meta profile: its profiles and option become the current ones and the choice is stored.
        /// </summary>
        unsafe private void SetSelectedMetaProfile(IMetaProfile value)
        {
            selectedMetaProfile = value;
            IsTempMetaProfileSelected = (null != value && value == tempMetaProfile);
            if (null != value)
            {
                Store.Root.SetAttribute("audio", value.AudioProfileName);
                Store.Root.SetAttribute("video", value.VideoProfileName);
                m_pBussinessLogic->pProfileProvider->IsConvertVideoProfileToAudioOnly = value.IsVideoToAudioOnly;
            }
            Store.Set("selectedMeta", (null != value) ? value.Name : "");
            Notify("SelectedMetaProfile");
            Notify("SelectedAudioProfile");
            Notify("SelectedVideoProfile");
            Notify("VideoProfilesToAudioOnly");
        }

        /// <summary>
        /// called when the current profiles or the video-to-audio option changed: a saved meta profile holding
        /// exactly these values gets selected, else the temp meta profile (created once) takes them.
        /// </summary>
        /// <param name="forceTemp">put the values into the temp meta profile even when a saved one holds them</param>
        protected void OnProfileWasChanged(bool forceTemp)
        {
            string audio = Store.Get("audio");
            string video = Store.Get("video");
            bool toAudioOnly = VideoProfilesToAudioOnly;
            foreach (IMetaProfile mp in metaProfilesList)
            {
                if (!forceTemp && mp != tempMetaProfile && mp.AudioProfileName == audio
                    && mp.VideoProfileName == video && mp.IsVideoToAudioOnly == toAudioOnly)
                {
                    SelectedMetaProfile = mp;
                    return;
                }
            }

            if (null == tempMetaProfile)
            {
                string name = UniqueName(TempMetaProfileName, IsMetaProfileNameTaken);
                tempMetaProfile = new MetaProfile(name, name, true);
                metaProfilesList.Add(tempMetaProfile);
            }
            if (null != selectedMetaProfile && selectedMetaProfile != tempMetaProfile)
                previousMetaProfile = selectedMetaProfile;

            tempMetaProfile.AudioProfileName = audio;
            tempMetaProfile.VideoProfileName = video;
            tempMetaProfile.IsVideoToAudioOnly = toAudioOnly;
            Store.WriteMetaProfiles(metaProfilesList, tempMetaProfile);
            SelectedMetaProfile = tempMetaProfile;
        }

        /// <summary>
        /// saves the temp meta profile as a user-defined one under a name; cancelling the name keeps the temp.
        /// </summary>
        /// <param name="askForName">ask the user for the name; else a free default name is taken</param>
        public virtual void saveCurrentTempMetaProfile(bool askForName)
        {
            if (null == tempMetaProfile)
                return;

            string name = UniqueName(NewMetaProfileName, IsMetaProfileNameTaken);
            if (askForName)
                name = Store.askName(name);
            if (!string.IsNullOrWhiteSpace(name))
                ReplaceMetaProfile(tempMetaProfile, UniqueName(name.Trim(), IsMetaProfileNameTaken));
        }

        /// <summary>
        /// renames a user-defined meta profile to a name the user gives.
        /// </summary>
        public virtual void renameUserDefinedMetaProfile(IMetaProfile profile)
        {
            if (null == profile || !profile.IsUserDefined)
                return;

            string name = Store.askName(profile.Name);
            if (!string.IsNullOrWhiteSpace(name) && name.Trim() != profile.Name)
                ReplaceMetaProfile(profile, UniqueName(name.Trim(), IsMetaProfileNameTaken));
        }

        /// <summary>
        /// deletes a user-defined meta profile; if it was selected, the fallback meta profile is selected first.
        /// </summary>
        public virtual void deleteUserDefinedMetaProfile(IMetaProfile profile)
        {
            if (null == profile || !profile.IsUserDefined)
                return;

            if (SelectedMetaProfile == profile)
                SelectedMetaProfile = fallbackMetaProfile;
            RemoveMetaProfile(profile);
            if (tempMetaProfile == profile)
                tempMetaProfile = null;
            Store.WriteMetaProfiles(metaProfilesList, tempMetaProfile);
        }

        /// <summary>
        /// MetaProfile.Name has no setter: a user-defined meta profile with the new name and the same values
        /// takes the old one's place in the list and in the selection. A temp one is saved by this.
        /// </summary>
        private void ReplaceMetaProfile(IMetaProfile oldProfile, string newName)
        {
            MetaProfile mp = new MetaProfile(newName, newName, true);
            mp.AudioProfileName = oldProfile.AudioProfileName;
            mp.VideoProfileName = oldProfile.VideoProfileName;
            mp.IsVideoToAudioOnly = oldProfile.IsVideoToAudioOnly;
            metaProfilesList[metaProfilesList.IndexOf(oldProfile)] = mp;

            if (previousMetaProfile == oldProfile)
                previousMetaProfile = mp;
            if (tempMetaProfile == oldProfile)
                tempMetaProfile = null;
            Store.WriteMetaProfiles(metaProfilesList, tempMetaProfile);
            if (selectedMetaProfile == oldProfile)
                SelectedMetaProfile = mp;
        }

        private bool IsMetaProfileNameTaken(string name)
        {
            return metaProfilesList.Exists(mp => mp.Name == name);
        }

        /// <summary>
        /// the name itself when it is free, else the name with the first free number appended.
        /// </summary>
        private static string UniqueName(string name, Predicate<string> isTaken)
        {
            string unique = name;
            for (int i = 2; isTaken(unique); i++)
                unique = name + " " + i;
            return unique;
        }

        /// <summary>
        /// chooses a profile for audio files or for video files.
        /// </summary>
        public virtual void selectProfile(bool forAudioFiles, IProfile profile)
        {
            Store.Set(forAudioFiles ? "audio" : "video", profile.Name);
            Notify(forAudioFiles ? "SelectedAudioProfile" : "SelectedVideoProfile");
            OnProfileWasChanged(false);
        }

        /// <summary>
        /// creates a user-defined profile as a copy of the profile baseName (an empty one when null) under a name
        /// the user gives, and chooses it for video files (forVideoFiles) or audio files.
        /// </summary>
        public virtual void createNewCustomProfile(bool isAudio, bool forVideoFiles, string baseName)
        {
            XmlElement baseProfile = (null != baseName) ? Store.FindProfile(isAudio, "name", baseName) : null;
            string name = Store.askName((null != baseProfile) ? baseProfile.GetAttribute("friendly") : NewProfileName);
            if (string.IsNullOrWhiteSpace(name))
                return;

            name = UniqueName(name.Trim(), n => null != Store.FindProfile(isAudio, "name", n) || null != Store.FindProfile(isAudio, "friendly", n));
            Store.AddCustomProfile(isAudio, baseProfile, name);
            ReloadProfiles(isAudio);
            selectProfile(!forVideoFiles, (isAudio ? audioProfiles : videoProfiles)[name]);
        }

        /// <summary>
        /// edits a user-defined profile: the user gives its new description. No encoder settings are kept.
        /// </summary>
        public virtual void editProfile(bool isAudio, bool forVideoFiles, string name)
        {
            XmlElement profile = Store.FindProfile(isAudio, "name", name);
            if (null == profile || "1" == profile.GetAttribute("readOnly"))
                return;

            string description = Store.askName(profile.GetAttribute("description"));
            if (!string.IsNullOrEmpty(description))
            {
                profile.SetAttribute("description", description.Trim());
                Store.Save();
                ReloadProfiles(isAudio);
            }
        }

        /// <summary>
        /// deletes a user-defined profile; read-only ones stay.
        /// </summary>
        public virtual void deleteProfile(bool isAudio, string name)
        {
            XmlElement profile = Store.FindProfile(isAudio, "name", name);
            if (null == profile || "1" == profile.GetAttribute("readOnly"))
                return;

            // a slot holding it first gets the fallback quality's profile of its kind, as deleteUserDefinedMetaProfile does for a quality
            Func<IProfile> fallback = () => isAudio ? audioProfiles[fallbackMetaProfile.AudioProfileName] : videoProfiles[fallbackMetaProfile.VideoProfileName];
            if (isAudio && Store.Get("audio") == name)
                selectProfile(true, fallback());
            if (Store.Get("video") == name && (!isAudio || !videoProfiles.ContainsKey(name)))
                selectProfile(false, fallback());
            profile.ParentNode.RemoveChild(profile);
            Store.Save();
            ReloadProfiles(isAudio);
        }

        private void ReloadProfiles(bool isAudio)
        {
            if (isAudio)
                reloadAudioProfiles();
            else
                reloadVideoProfiles();
        }

        protected void reloadAudioProfiles()
        {
            LoadProfiles(Store.Section(true), audioProfilesGroupsList, audioProfiles);
        }

        protected void reloadVideoProfiles()
        {
            LoadProfiles(Store.Section(false), videoProfilesGroupsList, videoProfiles);
        }

        /// <summary>
        /// rebuilds a profile tree (groups, their categories and profiles) and its dictionary keyed by Name.
        /// </summary>
        private static void LoadProfiles(XmlElement section, IList<IGroup> groups, Dictionary<string, IProfile> profiles)
        {
            groups.Clear();
            profiles.Clear();
            foreach (XmlElement g in section.SelectNodes("Group"))
            {
                ProfilesGroup group = new ProfilesGroup(g.GetAttribute("name"));
                foreach (XmlElement c in g.SelectNodes("Category"))
                {
                    ProfilesCategory category = new ProfilesCategory(c.GetAttribute("name"), c.GetAttribute("icon"));
                    foreach (XmlElement p in c.SelectNodes("Profile"))
                        category.AddProfile(MakeProfile(p, profiles));
                    group.AddCategory(category);
                }
                foreach (XmlElement p in g.SelectNodes("Profile"))
                    group.AddProfile(MakeProfile(p, profiles));
                groups.Add(group);
            }
        }

        private static IProfile MakeProfile(XmlElement p, Dictionary<string, IProfile> profiles)
        {
            Profile profile = new Profile(p.GetAttribute("name"), p.GetAttribute("friendly"), p.GetAttribute("description"),
                p.GetAttribute("extended"), "1" == p.GetAttribute("readOnly"), p.GetAttribute("icon"), p.GetAttribute("summary"));
            profiles[profile.Name] = profile;
            return profile;
        }

        /// <summary>
        /// loads the meta profiles; the first built-in one is the fallback, the stored choice (else the fallback)
        /// is selected, and an unsaved one left from the last run is the temp meta profile again.
        /// </summary>
        protected void LoadMetaProfiles()
        {
            metaProfilesList.Clear();
            tempMetaProfile = null;
            fallbackMetaProfile = null;
            IMetaProfile stored = null;
            string storedName = Store.Get("selectedMeta");
            foreach (XmlElement e in Store.Root.SelectNodes("Meta"))
            {
                bool isTemp = "1" == e.GetAttribute("temp");
                MetaProfile mp = new MetaProfile(e.GetAttribute("name"), e.GetAttribute("description"), isTemp || "1" == e.GetAttribute("userDefined"));
                mp.AudioProfileName = e.GetAttribute("audio");
                mp.VideoProfileName = e.GetAttribute("video");
                mp.IsVideoToAudioOnly = "1" == e.GetAttribute("videoToAudioOnly");
                metaProfilesList.Add(mp);

                if (isTemp)
                    tempMetaProfile = mp;
                if (null == fallbackMetaProfile && !mp.IsUserDefined)
                    fallbackMetaProfile = mp;
                if (mp.Name == storedName)
                    stored = mp;
            }
            previousMetaProfile = fallbackMetaProfile;
            SelectedMetaProfile = stored ?? fallbackMetaProfile;
        }
    }
}
