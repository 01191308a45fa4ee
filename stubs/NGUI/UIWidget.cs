// Stand-in for NGUI (the UI library): the widgets (UIWidget, UILabel, UISprite and its sliced/filled kinds,
// UITexture) with the font and atlas they name. They keep what the game sets and reads; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth = 0;

	// Asks for the widget to be drawn again; nothing is drawn here, so there is nothing to redo.
	public void MarkAsChanged()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
	public bool multiLine = true;

	public void SetText(string newText)
	{
		text = newText;
	}

	// The game's variant for text made up at run time (inserted strings); it is kept as given.
	public void SetSpecText(string newText)
	{
		text = newText;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	// Sizes the sprite to its atlas rectangle, one unit a pixel.
	public void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = (atlas != null) ? atlas.GetSprite(spriteName) : null;
		if (sp != null) transform.localScale = new Vector3(Mathf.Round(sp.outer.width), Mathf.Round(sp.outer.height), 1f);
	}
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
	public bool invert = false;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIFont : MonoBehaviour
{
}

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}
