/*
 * Contract for showing, hiding or collapsing a dialog's PPQ button.
 */
using System.Windows;

namespace CytaRo
{
	interface ITabStatusDialog
	{
		void SetPPQButtonState(Visibility state);
	}
}
