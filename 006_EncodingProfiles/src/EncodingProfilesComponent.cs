using System.Text;
using ManagedInterfaces;


namespace EncodingProfiles
{
    /// <summary>
    /// This class adds functionality for Encoding profiles UI component.
    /// </summary>
    public class EncodingProfilesComponent : ITormeraComponent
    {
        /// <summary>
        /// Implements singleton pattern.
        /// </summary>
        /// <returns></returns>
        public static EncodingProfilesComponent Instance()
        {
            // The instance is created lazily on first call and reused afterwards; the null check
            // has no lock, so two threads calling this at once could each create an instance.
            if (theComponent == null)
                theComponent = new EncodingProfilesComponent();

            return theComponent;
        }

        /// <summary>
        /// Called by UI host when a new licnese was loaded.
        /// </summary>
        public virtual void onLicenseChanged()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private EncodingProfilesComponent() { ; }

        // Data member
		private static EncodingProfilesComponent theComponent = null; // singleton instance
    }
}
