/*
 * Holds the encoding profile tree as plain objects. A Profile carries a profile's names, texts,
 * icon name and read-only flag, all fixed when it is built. A ProfilesCategory collects profiles
 * under a display text and an optional icon. A ProfilesGroup collects categories, and also
 * profiles of its own, under a display text. Categories and groups start with empty lists that
 * grow through their Add methods or through the properties, which hand out the stored lists
 * themselves rather than copies.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace EncodingProfiles
{
    internal class Profile : IProfile
    {
        protected string name;
        protected string friendlyName;
        protected string description;
        protected string extendedDescription;
        protected string iconName;
        protected string profileSummary;
        /// <summary>
        /// The true default is always overwritten by the constructor's readOnly argument, so every
        /// Profile's flag comes from its caller.
        /// </summary>
        protected bool isReadOnly = true;

        /// <summary>
        /// Arguments are stored as given, nulls included; no property has a setter, so a Profile
        /// never changes after construction.
        /// </summary>
        public Profile(string profileName, string friendlyName, string profileDescription,
                        string profileExtendedDescription, bool readOnly,
                        string icon, string profileSummary)
        {
            this.name = profileName;
            this.friendlyName = friendlyName;
            this.description = profileDescription;
            this.extendedDescription = profileExtendedDescription;
            this.isReadOnly = readOnly;
            this.iconName = icon;
            this.profileSummary = profileSummary;
        }

        public virtual string Name
        {
            get
            {
                return name;
            }
        }

        public virtual string FriendlyName
        {
            get
            {
                return friendlyName;
            }
        }

        public virtual string Description
        {
            get
            {
                return description;
            }
        }

        public virtual string ExtendedDescription
        {
            get
            {
                return extendedDescription;
            }
        }

        public virtual string IconName
        {
            get
            {
                return iconName;
            }
        }

        public virtual string ProfileSummary
        {
            get
            {
                return profileSummary;
            }
        }


        public virtual bool IsReadOnly
        {
            get
            {
                return isReadOnly;   
            }
        }
    }

    internal class ProfilesCategory : ICategory
    {
        public ProfilesCategory(string displayValue,string icon)
        {
            profiles = new List<IProfile>();
            description = displayValue;
            sIcon = icon;
        }

        /// <summary>
        /// Leaves sIcon null; the IconName setter can fill it in later.
        /// </summary>
        public ProfilesCategory(string displayValue)
        {
            profiles = new List<IProfile>();
            description = displayValue;
        }

        public virtual string Description
        {
            get { return description; }
        }

        public virtual string IconName
        {
            get { return sIcon; }
            set { sIcon = value; }
        }

        /// <summary>
        /// Returns the stored list itself, so a caller that adds to or removes from it changes this
        /// category directly.
        /// </summary>
        public virtual IList<IProfile> Profiles
        {
            get { return profiles; }
        }


        /// <summary>
        /// There is no null or duplicate check, so adding the same profile twice lists it twice.
        /// </summary>
        public void AddProfile(IProfile profile)
        {
            profiles.Add(profile);
        }

        protected string description;
        protected string sIcon;
        protected IList<IProfile> profiles;

    }

    /// <summary>
    /// Each group keeps two separate lists: its categories, and profiles placed directly in the
    /// group beside them.
    /// </summary>
    internal class ProfilesGroup : IGroup
    {
        public ProfilesGroup(string displayValue)
        {
            categories = new List<ICategory>();
            profiles = new List<IProfile>();
            description = displayValue;
        }

        public virtual string Description
        {
            get { return description; }
        }

        public virtual IList<ICategory> Categories
        {
            get { return categories; }
        }

        public virtual IList<IProfile> Profiles
        {
            get { return profiles; }
        }


        public void AddCategory(ICategory category)
        {
            categories.Add(category);
        }

        /// <summary>
        /// Adds the profile to the group's own list only, not to any of its categories.
        /// </summary>
        public void AddProfile(IProfile profile)
        {
            profiles.Add(profile);
        }

        protected string description;
        protected IList<ICategory> categories;
        protected IList<IProfile> profiles;
    }
}
