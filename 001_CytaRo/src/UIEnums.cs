namespace CytaRo
{
    /// <summary>
    /// The visibility states of the main window. <c>mvsTabsAndMP</c> used by default.
    /// </summary>
	public enum enumMainVisibilityStates
	{
		/// <summary>
		/// mvsTabsAndMP is the default state.
		/// </summary>
		mvsTabsAndMP,
		mvsTabsOnly,
		mvsMPOnly,
		mvsMO
	};

	/// <summary>
	/// htNone is 0, so a default value means no hit.
	/// </summary>
	enum enumHitTest { htNone = 0, htTop = 1, htBottom = 2 };
}
