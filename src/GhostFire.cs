/*
 * Plays a flame flipbook from a 4x4 texture sheet and fades it through three states. It fades in
 * over fadeInOutTime, stays for existTime, fades out over fadeInOutTime, then destroys itself. The
 * fade scales toward the material's starting alpha, which Start captures. If a spawner cube was
 * set and the object has a parent, it sends GhostFireCallback to the parent with that cube before
 * being destroyed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class GhostFire : MonoBehaviour
{
	private Vector2[] flames;
	private int flameIndex = 0;
	private float frameTimer = 0;
	private float inTimer = 0;
	private float outTimer = 0;
	private float normalTimer = 0;
	private State state = State.In;
	private GameObject spawnerCube;
	private int texRow = 4;
	private int texColumn = 4;
	private float originAlpha = 1.0f;
	enum State
	{
		In,
		Normal,
		Out,
	}
	public float fadeInOutTime = 1f;
	public float existTime = 5f;
	public float frameInternal = 0.03f;

	// Use this for initialization
	void Start ()
	{
		float rowLen = 1f / texRow;
		float columnLen = 1f / texColumn;
		// Each tile is a quarter of the sheet in each direction.
		renderer.material.mainTextureScale = new Vector2(columnLen, rowLen);
		// SetAlpha returns the previous alpha. The material's own alpha becomes the fade target
		// while the flame starts fully transparent.
		originAlpha = SetAlpha(0f);
		flameIndex = 0;
		inTimer = 0;
		outTimer = 0;
		normalTimer = 0;
		state = State.In;
		flames = new Vector2[texRow * texColumn];
		for(int col = 0; col < texColumn; col++)
		{
			float colCenter = col * columnLen;
			for(int row = 0; row < texRow; row++)
			{
				float rowCenter = row *rowLen;
				// The index is col + texColumn*row. For example, col 1 and row 2 give index 9 with
				// offset (0.25, 0.5).
				flames[col + texColumn * row] = new Vector2(colCenter, rowCenter);
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		UpdateTex ();
		switch (state)
		{
			case State.In:
                inTimer += Time.deltaTime;
				// Skips the division when fadeInOutTime is zero; the state then switches at once
				// on the check below.
				if(fadeInOutTime > 0f)
				{
	                // For example, with originAlpha 1, fadeInOutTime 1 and inTimer 0.5, alpha is
	                // 0.5.
	                float alpha = Mathf.Clamp01(originAlpha * inTimer / fadeInOutTime);
	                SetAlpha(alpha);
				}
                if (inTimer >= fadeInOutTime)
                {
                    SetAlpha(originAlpha);
                    state = State.Normal;
                }
				break;
			case State.Normal:
                normalTimer += Time.deltaTime;
                if (normalTimer >= existTime)
                {
                    state = State.Out;
                }
				break;
			case State.Out:
                outTimer += Time.deltaTime;
				if(fadeInOutTime > 0f)
				{
	                float alpha = Mathf.Clamp01(originAlpha * (fadeInOutTime - outTimer) / fadeInOutTime);
	                SetAlpha(alpha);
				}
                if (outTimer >= fadeInOutTime)
                {
                    if (spawnerCube != null && transform.parent != null)
                    {
                        transform.parent.SendMessage("GhostFireCallback", spawnerCube);
                    }

                    Destroy(gameObject);
                }
				break;
		}
	}


	void UpdateTex ()
	{
		frameTimer += Time.deltaTime;
        if (frameTimer >= frameInternal)
        {
			frameTimer = 0;
			// The timer resets to zero rather than subtracting, so at most one tile advances per
			// Update. The modulo wraps index 16 back to 0.
			renderer.material.mainTextureOffset = flames[flameIndex++];
			flameIndex %= (texRow * texColumn);
		}
	}

	void UpdateAlpha()
	{
		float f = (Mathf.Sin (Time.time) + 1f) / 2f;
		SetAlpha(f);
	}

	private float SetAlpha(float a)
	{
		float origianl_alpha = renderer.material.color.a;
		renderer.material.color = new Color (renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, a);
		return origianl_alpha;
	}


	public void SetSpawnerCube(GameObject cubeObj)
	{
		spawnerCube = cubeObj;
	}
}
