using ManagedInterfaces;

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
        /// The search tab's data model, made on first use (from the UI thread, whose
        /// synchronization context it keeps); the kernel hands it to MainWnd.AddDataModel.
        /// </summary>
        public ISearchMusicDataModel DataModel
        {
            get
            {
                if (dataModel == null)
                {
                    dataModel = new SearchMusicDataModel();
                }
                return dataModel;
            }
        }

        /// <summary>
        /// Does nothing while dataModel is null, before DataModel was first asked for.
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
