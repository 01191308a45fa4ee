/*
 * Plays a one-shot frame animation on the attached UISprite. Frames are the atlas sprites whose
 * names start with namePrefix, sorted by name and shown at framesPerSecond; after the last one the
 * object is deactivated when hideAfterPlay is set. Enabling resets the index so the sequence
 * restarts.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UISprite))]
[AddComponentMenu("NGUI/UI/TouchMarker Animation")]
[ExecuteInEditMode]
public class UITouchMarkerAnimation : MonoBehaviour
{
	public bool	validType = false;

	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	public bool hideAfterPlay = true;

	UISprite mSprite;
	float mDelta = 0f;
	int mIndex = 0;
	List<string> mSpriteNames = new List<string>();

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

	void Awake () { RebuildSpriteList(); }

	void Start () { RebuildSpriteList(); }
	/// <summary>
	/// -1 makes the first advance show frame 0.
	/// </summary>
	void OnEnable () { mIndex = -1; }

	/// <summary>
	/// Advance the sprite animation process.
	/// </summary>

	void Update ()
	{
		if (mSpriteNames.Count >= 1 && Application.isPlaying)
		{
			mDelta += Time.deltaTime;
			// With an FPS of zero or less the rate is 0, so every frame advances one sprite and
			// leftover time is dropped.
			float rate = (mFPS > 0) ? 1f / mFPS : 0;

			if (rate < mDelta)
			{
				// Carrying the remainder holds the average rate: at 30 FPS (about 0.0333 s) a
				// mDelta of 0.05 advances one frame and keeps about 0.0167.
				mDelta = (rate > 0) ? mDelta - rate : 0;
				if (++mIndex >= mSpriteNames.Count)
				{
					if( hideAfterPlay )
						gameObject.SetActive(false);
					return;
				}
				mSprite.spriteName = mSpriteNames[mIndex];
				mSprite.MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Rebuild the sprite list first.
	/// </summary>
	void RebuildSpriteList ()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();

		if (mSprite != null && mSprite.atlas != null)
		{
			List<UIAtlas.Sprite> sprites = mSprite.atlas.spriteList;

			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UIAtlas.Sprite sp = sprites[i];

				if (string.IsNullOrEmpty(mPrefix) || sp.name.StartsWith(mPrefix))
				{
					mSpriteNames.Add(sp.name);
				}
			}
			// Order follows the names, so "fx10" sorts before "fx2".
			mSpriteNames.Sort();
		}
	}
	
	public void SetSprite0()
	{
		if (mSpriteNames.Count >= 1 && Application.isPlaying)
		{
			mSprite.spriteName = mSpriteNames[0];
			mSprite.MakePixelPerfect();
		}
	}
}
