namespace CytaRo {
	using ManagedInterfaces;

	public class MainTabDlg : IUnmanagedDialogWrapper
	{
		private unsafe global::ITormeraTabs* tormeraTabs;

		private MainTabDlg.EType tabType;

		/// <summary>
		/// This constructor leaves both fields unset, so tormeraTabs stays null.
		/// </summary>
		public MainTabDlg(MainTabDlg d)
		{
		}

		public unsafe MainTabDlg(global::ITormeraTabs* tabs, MainTabDlg.EType type)
		{
			this.tormeraTabs = tabs;
			this.tabType = type;
		}

		/// <summary>
		/// The values are explicit, so the numbers stay fixed even if the members are reordered.
		/// </summary>
		public enum EType
		{
			eStatusTab = 2,
			eMainTab = 1,
			eTabButtons = 0
		}
	}
}
