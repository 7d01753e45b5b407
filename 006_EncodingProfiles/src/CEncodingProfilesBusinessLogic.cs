using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace EncodingProfiles
{
    /// <summary>
    /// The native profile provider. Its flags live in the managed store reached through the GCHandle in store.
    /// </summary>
    internal struct CProfileProvider
    {
        public IntPtr store;

        public bool IsSimpleProfiles
        {
            get { return EncodingProfilesStore.From(store).GetFlag("simpleView"); }
            set { EncodingProfilesStore.From(store).SetFlag("simpleView", value); }
        }

        public bool IsConvertVideoProfileToAudioOnly
        {
            get { return EncodingProfilesStore.From(store).GetFlag("videoToAudioOnly"); }
            set { EncodingProfilesStore.From(store).SetFlag("videoToAudioOnly", value); }
        }
    }

    /// <summary>
    /// The native settings of the convert feature, kept in the managed store.
    /// </summary>
    internal struct CSettingsData
    {
        public IntPtr store;

        public bool EnableConvert
        {
            get { return EncodingProfilesStore.From(store).GetFlag("enableConvert"); }
            set { EncodingProfilesStore.From(store).SetFlag("enableConvert", value); }
        }
    }

    /// <summary>
    /// The native business logic of the profile management that EncodingProfilesDataModel wraps.
    /// </summary>
    internal unsafe struct CEncodingProfilesBusinessLogic
    {
        public IntPtr store;
        public CProfileProvider* pProfileProvider;
        public CSettingsData* pSettingsData;

        internal EncodingProfilesStore Store
        {
            get { return EncodingProfilesStore.From(store); }
        }

        /// <summary>
        /// asks the user whether the unsaved quality is to be saved (true) or dropped (false).
        /// </summary>
        public bool AskToSaveTempMetaProfile()
        {
            return Store.askToSave();
        }

        /// <summary>
        /// removes the unsaved quality's profiles from the data store; the selection has already moved on.
        /// </summary>
        public void RemoveSelectedProfiles()
        {
            XmlNode temp = Store.Root.SelectSingleNode("Meta[@temp='1']");
            if (null != temp)
            {
                Store.Root.RemoveChild(temp);
                Store.Save();
            }
        }

        internal static CEncodingProfilesBusinessLogic* Create(EncodingProfilesStore profilesStore)
        {
            IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(profilesStore));
            CEncodingProfilesBusinessLogic* p = (CEncodingProfilesBusinessLogic*)NativeMemory.AllocZeroed((nuint)sizeof(CEncodingProfilesBusinessLogic));
            p->store = handle;
            p->pProfileProvider = (CProfileProvider*)NativeMemory.AllocZeroed((nuint)sizeof(CProfileProvider));
            p->pProfileProvider->store = handle;
            p->pSettingsData = (CSettingsData*)NativeMemory.AllocZeroed((nuint)sizeof(CSettingsData));
            p->pSettingsData->store = handle;
            return p;
        }
    }

    /// <summary>
    /// The data store of the business logic: the profiles data file (groups, categories, profiles, qualities,
    /// the current choices and options) and the questions to the user.
    /// </summary>
    internal class EncodingProfilesStore
    {
        private XmlDocument doc = new XmlDocument();
        private string userFile;
        internal Func<bool> askToSave;
        internal Func<string, string> askName;

        /// <summary>
        /// loads the user's data file when present, else the one shipped with the program; saving writes the user's.
        /// </summary>
        internal EncodingProfilesStore(string shippedFile, string userFile, Func<bool> askToSave, Func<string, string> askName)
        {
            this.userFile = userFile;
            this.askToSave = askToSave;
            this.askName = askName;
            doc.Load(File.Exists(userFile) ? userFile : shippedFile);
        }

        internal static EncodingProfilesStore From(IntPtr handle)
        {
            return (EncodingProfilesStore)GCHandle.FromIntPtr(handle).Target;
        }

        internal XmlElement Root
        {
            get { return doc.DocumentElement; }
        }

        internal bool GetFlag(string attribute)
        {
            return "1" == Root.GetAttribute(attribute);
        }

        internal void SetFlag(string attribute, bool value)
        {
            Set(attribute, value ? "1" : "0");
        }

        internal string Get(string attribute)
        {
            return Root.GetAttribute(attribute);
        }

        internal void Set(string attribute, string value)
        {
            Root.SetAttribute(attribute, value);
            Save();
        }

        /// <summary>
        /// the Audio or the Video part of the file.
        /// </summary>
        internal XmlElement Section(bool audio)
        {
            return Root[audio ? "Audio" : "Video"];
        }

        /// <summary>
        /// the profile element whose attribute (name or friendly) has the given value, or null.
        /// </summary>
        internal XmlElement FindProfile(bool audio, string attribute, string value)
        {
            foreach (XmlElement profile in Section(audio).GetElementsByTagName("Profile"))
            {
                if (profile.GetAttribute(attribute) == value)
                    return profile;
            }
            return null;
        }

        /// <summary>
        /// adds a user-defined profile: a copy of baseProfile beside it, or an empty one in the custom group.
        /// </summary>
        internal XmlElement AddCustomProfile(bool audio, XmlElement baseProfile, string name)
        {
            XmlElement profile;
            if (null != baseProfile)
            {
                profile = (XmlElement)baseProfile.CloneNode(false);
                baseProfile.ParentNode.InsertAfter(profile, baseProfile);
            }
            else
            {
                XmlElement group = (XmlElement)Section(audio).SelectSingleNode("Group[@custom='1']");
                if (null == group)
                {
                    group = doc.CreateElement("Group");
                    group.SetAttribute("name", "Custom profiles");
                    group.SetAttribute("custom", "1");
                    Section(audio).AppendChild(group);
                }
                profile = (XmlElement)group.AppendChild(doc.CreateElement("Profile"));
            }
            profile.SetAttribute("name", name);
            profile.SetAttribute("friendly", name);
            profile.SetAttribute("description", name);
            profile.SetAttribute("readOnly", "0");
            Save();
            return profile;
        }

        /// <summary>
        /// writes the qualities in their order; the unsaved one is marked temp.
        /// </summary>
        internal void WriteMetaProfiles(System.Collections.Generic.IList<IMetaProfile> metaProfiles, IMetaProfile temp)
        {
            XmlNodeList old = Root.SelectNodes("Meta");
            for (int i = old.Count - 1; i >= 0; i--)
                Root.RemoveChild(old[i]);

            foreach (IMetaProfile mp in metaProfiles)
            {
                XmlElement meta = (XmlElement)Root.AppendChild(doc.CreateElement("Meta"));
                meta.SetAttribute("name", mp.Name);
                meta.SetAttribute("description", mp.Description);
                meta.SetAttribute("userDefined", mp.IsUserDefined ? "1" : "0");
                meta.SetAttribute("audio", mp.AudioProfileName);
                meta.SetAttribute("video", mp.VideoProfileName);
                meta.SetAttribute("videoToAudioOnly", mp.IsVideoToAudioOnly ? "1" : "0");
                if (mp == temp)
                    meta.SetAttribute("temp", "1");
            }
            Save();
        }

        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(userFile));
            doc.Save(userFile);
        }
    }
}
