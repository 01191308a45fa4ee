/*
 * Keeps the object facing the main camera. While the character is invincible, it hides the child
 * objects during a dash and shows them again afterwards, fading their tint alpha back up. When the
 * character is not invincible, the children are left as they are.
 */
using UnityEngine;

public class Invincible_LookAt : MonoBehaviour
{
    public Vector3 target;
    public GameObject[] childObjs;
    private bool dashStart = false;

    public float afterDashRegenerateValue = 0.01f;

    // Use this for initialization
    void Start()
    {
        transform.LookAt(Camera.main.transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(Camera.main.transform.position);

        if (GameService.FangScript.IsInvincible && GameService.FangScript.IsDash())
        {
            for (int i = 0; i < childObjs.Length; i++)
            {
                childObjs[i].active = false;
				Color c = childObjs[i].renderer.material.GetColor("_TintColor");
                c.a = 0.1f;
				childObjs[i].renderer.material.SetColor("_TintColor", c);
            }
            dashStart = true;
        }
        else if (GameService.FangScript.IsInvincible && !GameService.FangScript.IsDash())
        {
            // no dash && InVincible
            for (int i = 0; i < childObjs.Length; i++)
            {
                childObjs[i].SetActiveRecursively(true);
                Color c = childObjs[i].renderer.material.GetColor("_TintColor");
                // Alpha was dropped to 0.1 during the dash. At the default 0.01 per frame it takes
                // about 40 frames to pass 0.5, after which dashStart clears.
                if (dashStart && c.a < 0.5f)
                {
                    c.a += afterDashRegenerateValue;
					childObjs[i].renderer.material.SetColor("_TintColor", c);
                }
                else if (c.a > 0.5f)
                {
                    dashStart = false;
                }
            }
        }
    }
}
