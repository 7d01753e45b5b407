using System.ComponentModel;

namespace EncodingProfiles
{
    /// <summary>
    /// Implements the IMetaProfile interface.
    /// </summary>
    internal class MetaProfile : IMetaProfile, INotifyPropertyChanged
    {
        /// <summary>
        /// Nothing in this class raises Notify, so setting these properties does not by itself
        /// update bound views.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected string name;
        protected string description;
        protected bool isUserDefined;
        private string audioProfileName = null;
        private bool isVideoToAudioOnly = false;
        private string videoProfileName = null;

        /// <summary>
        /// Name and IsUserDefined are fixed by the constructor; the audio and video profile names
        /// start null until assigned.
        /// </summary>
        public MetaProfile(string profileName, string profileDescription, bool userDefined)
        {
            this.name = profileName;
            this.description = profileDescription;
            this.isUserDefined = userDefined;
        }

        /// <summary>
        /// Name has no setter, so a rename needs a new MetaProfile.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Gets a boolean that indicates whether this quality is a user defined one or a standard one.
        /// </summary>
        public virtual bool IsUserDefined
        {
            get
            {
                return isUserDefined;
            }
        }

        public virtual string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// get or set the audio profile name for this meta profile.
        /// </summary>
        public virtual string AudioProfileName
        {
            get
            {
                return audioProfileName;
            }
            set
            {
                audioProfileName = value;
            }
        }

        /// <summary>
        /// get or set whether a video profile should be converted to audio only.
        /// </summary>
        public virtual bool IsVideoToAudioOnly
        {
            get
            {
                return isVideoToAudioOnly;
            }
            set
            {
                isVideoToAudioOnly = value;
            }
        }

        /// <summary>
        /// get or set the video profile name for this meta profile.
        /// </summary>
        public virtual string VideoProfileName
        {
            get
            {
                return videoProfileName;
            }
            set
            {
                videoProfileName = value;
            }
        }

        // Notify method so that the UI gets a proper Meta Profile description
        protected void Notify(string propName)
        {
            // The handler is checked for null because raising an event with no subscribers would
            // throw.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

    }

}
