/*
 * Deactivates a chosen object once the renderer's _TintColor alpha reaches zero or below. It then
 * restores the colour captured at Start, so the effect begins visible when reactivated.
 */
using UnityEngine;

public class alphaDisable : MonoBehaviour {
    public bool disableSelf=true;
    public bool disableThisObject=false;
    public GameObject objToDisable;

    private Color originalColor;

    private GameObject obj;
	// Use this for initialization
    void Start()
    {
        originalColor = renderer.material.GetColor("_TintColor");

        // disableSelf takes priority over disableThisObject. With neither set, obj stays null and
        // Update does nothing.
        if (disableSelf)
        {
            obj = gameObject;
        }
        else if (disableThisObject)
        {
            obj = objToDisable;
        }
    }
	// Update is called once per frame
	void Update () {
        if (obj == null)
        {
            return;
        }

        if(renderer.material.GetColor("_TintColor").a<=0)
        {
            obj.SetActive(false);
            renderer.material.SetColor("_TintColor" , originalColor);
        }
	}
}
