/*
 * Fades the material alpha of every child renderer in and out with a dash flag. Start records each
 * material's default alpha and hides them. Setting Dash makes the next Update act at once. On a
 * 0.2 s tick, Update either jumps to full alpha or steps it down. UpdateAlpha writes default alpha
 * times alphaPercent into _TintColor or, failing that, _Color.
 */
using UnityEngine;

public class batVfxNew : MonoBehaviour {
    public bool Dash
    {
        set
        {
            isDash = value;
            // A negative timer makes the next Update act immediately instead of waiting out the
            // current interval.
            updateTimer = -1;
            
        }
    }

    private bool isDash;


    private Material[] materialList = new Material[0];

    private float alphaPercent;
    private float[] defaultAlpha;
    
    public float disappearTime = 0.5f;
    private float updateInterval = 0.2f;
    private float updateTimer;

	// Use this for initialization
    void Start()
    {
        Renderer[] components = gameObject.GetComponentsInChildren<Renderer>();
        // With no renderers, materialList stays empty and UpdateAlpha loops over nothing.
        if (components.Length > 0)
        {
            defaultAlpha = new float[components.Length];

            materialList = new Material[components.Length];
            for (int i = 0; i < components.Length; i++)
            {
                materialList[i] = components[i].material;

                if (materialList[i].HasProperty("_TintColor"))
                {
                    defaultAlpha[i] = materialList[i].GetColor("_TintColor").a;
                }
                else if (materialList[i].HasProperty("_Color"))
                {
                    defaultAlpha[i] = materialList[i].GetColor("_Color").a;
                }
                else
                {
                    // A material with neither colour keeps a default alpha of 0, and UpdateAlpha
                    // skips it.
                    Debug.Log("error ,no color");
                }
            }
        }

        Dash = false;
        alphaPercent = 0;
        UpdateAlpha();
    }

    void ReplayReset()
    {
        Dash = false;
        alphaPercent = 0;
        UpdateAlpha();
    }
	// Update is called once per frame
	void Update () {
        updateTimer -= Time.deltaTime;
        if (updateTimer < 0)
        {
            updateTimer = updateInterval;

            if (isDash)
            {
                if (alphaPercent < 0.9999f)
                {
                    alphaPercent = 1;
                    UpdateAlpha();
                }
            }
            else
            {
                if (alphaPercent > 0.0001f)
                {
                    // With the defaults each tick removes 0.2/0.5 = 0.4. Alpha goes 1, 0.6, 0.2,
                    // then -0.2, which UpdateAlpha clamps to 0, so a fade takes three ticks.
                    alphaPercent -=updateInterval/disappearTime;
                    UpdateAlpha();
                }
            }
        }
	}
    void UpdateAlpha()
    {
        // Clamping stops the step-down from going negative and keeps the written alpha at or below
        // each material's default.
        alphaPercent = Mathf.Clamp(alphaPercent, 0, 1);
        for (int i = 0; i < materialList.Length; i++)
        {
            if (materialList[i].HasProperty("_TintColor"))
            {
                Color colorTemp = materialList[i].GetColor("_TintColor");
                colorTemp.a = defaultAlpha[i] * alphaPercent;
                materialList[i].SetColor("_TintColor", colorTemp);
            }
            else if (materialList[i].HasProperty("_Color"))
            {
                Color colorTemp = materialList[i].GetColor("_Color");
                colorTemp.a = defaultAlpha[i] * alphaPercent;
                materialList[i].SetColor("_Color", colorTemp);
            }
        }
    }
}
