/*
 * Groups a sprite and a label so both serialize as one inspector field.
 */
using System;

namespace Assets
{
	[Serializable]
	public class UIElementProperty
	{
		public UISprite ItemBackground;
		public UILabel ItemAnchorLable;
	}
}
