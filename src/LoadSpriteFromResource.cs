/*
 * Gives the UISprite on the same object an atlas loaded from Resources, plus the sprite name set
 * in spriteName, when LoadSprite is called. An unmapped atlas type, a missing UISprite, a missing
 * prefab or a prefab without a UIAtlas each make it return with nothing changed.
 */
using UnityEngine;

public class LoadSpriteFromResource : MonoBehaviour
{
    public enum AtlasType
    {
        HUD,

    }
    public AtlasType atlasType;

    public string spriteName = string.Empty;

    public void LoadSprite()
    {
        string atlasName = string.Empty;

        // HUD is the only type mapped to a Resources prefab name; any other value returns early.
        if (atlasType == AtlasType.HUD)
        {
            atlasName = "HUD_atlas";
        }else{
			return;
		}

        UISprite sp = GetComponent<UISprite>();
        if (null == sp)
        {
            return;
        }

        GameObject uiAtlasPreafab = Resources.Load(atlasName, typeof(GameObject)) as GameObject;
        if (null == uiAtlasPreafab)
        {
            return;
        }

        UIAtlas atlas = uiAtlasPreafab.GetComponent<UIAtlas>();
        if (null == atlas)
        {
            return;
        }

        sp.atlas = atlas;
        sp.spriteName = spriteName;
    }

    public void LoadSpriteInfoInEditor()
    {

    }
}
