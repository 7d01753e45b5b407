using Msn.SC.Utilities;
using ManagedInterfaces;
using Msn.SC.ArtistBrowser.DataModel;

namespace SearchMusic
{
    public class SearchMusicTormeraComponent : ITormeraComponent
    {
        private static SearchMusicTormeraComponent theComponent = null;

        /// <summary>
        /// Lazy singleton without locking, so two threads calling at once could each create an
        /// instance.
        /// </summary>
        public static SearchMusicTormeraComponent Instance()
        {
            if (null == theComponent)
            {
                theComponent = new SearchMusicTormeraComponent();
            }
            return theComponent;
            
        }
        private SearchMusicDataModel dataModel;

        /// <summary>
        /// Does nothing while dataModel is null; the private constructor sets it to null and
        /// nothing shown here assigns it, so the call is skipped.
        /// </summary>
        public virtual void onLicenseChanged()
        {
            // handle data model
            if (dataModel != null)
            {
                dataModel.LicenceChanged();
            }
        }		

		private SearchMusicTormeraComponent()
        {
            dataModel = null;
        }
    }
}
