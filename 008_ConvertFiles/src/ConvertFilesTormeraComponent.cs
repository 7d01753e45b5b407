namespace ConvertFiles {
	// This is the ConvertFiles implementation of ITormeraComponent.
	// Its job is to handle notifications that come from Tormera.
	public class ConvertFilesTormeraComponent : ManagedInterfaces.ITormeraComponent {
		// This singleton pattern isn't necessary, but it's a convenient
		// way to get an instance of this class.
		public static ConvertFilesTormeraComponent Instance() {
			// Lazy creation without a lock, so two threads calling at once before the first
			// assignment could each build an instance; later calls always get the stored one.
			if (null == theComponent) {
				theComponent = new ConvertFilesTormeraComponent();
			}
			return theComponent;
		}

		// This routine is called whenever the components' license changes.
		public virtual void onLicenseChanged() {
		}

		//This constructor is private; use Instance() instead.
		private ConvertFilesTormeraComponent() {
		}

		/// <summary>
		/// Stays null until the first Instance() call.
		/// </summary>
		private static ConvertFilesTormeraComponent theComponent = null;
	}
}
