using System;
using System.IO;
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
        /// The data model over the profiles business logic, created on the first call from the profiles data
        /// file shipped with the program (the user's saved copy when present), for the UI host.
        /// </summary>
        public IEncodingProfilesDataModel GetDataModel()
        {
            if (dataModel == null)
                dataModel = CreateDataModel(Path.Combine(AppContext.BaseDirectory, "EncodingProfiles.xml"),
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CytaRo", "EncodingProfiles.xml"),
                    EncodingProfilesPrompts.AskToSave, EncodingProfilesPrompts.AskName);
            return dataModel;
        }

        /// <summary>
        /// Builds the store, the business logic over it and the data model, and loads the profiles.
        /// </summary>
        unsafe internal static EncodingProfilesDataModel CreateDataModel(string shippedFile, string userFile,
            Func<bool> askToSave, Func<string, string> askName)
        {
            EncodingProfilesStore store = new EncodingProfilesStore(shippedFile, userFile, askToSave, askName);
            EncodingProfilesDataModel model = new EncodingProfilesDataModel(CEncodingProfilesBusinessLogic.Create(store));
            model.reloadProfiles();
            return model;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private EncodingProfilesComponent() { ; }

        // Data member
		private static EncodingProfilesComponent theComponent = null; // singleton instance
        private IEncodingProfilesDataModel dataModel = null;
    }
}
