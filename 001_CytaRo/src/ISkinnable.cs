/*
 * Contract for objects that restyle themselves from a CSkin via LoadSkin.
 */
using BelsaTra.SkinParser;

namespace CytaRo
{
	interface ISkinnable
	{
		void LoadSkin(CSkin skin);

	}
}
