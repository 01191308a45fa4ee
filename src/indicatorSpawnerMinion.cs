/*
 * Each frame projects a point one unit above the minion to screen pixels; while that point lies
 * within the screen rectangle the sprite is shown there, otherwise it is hidden.
 */
using UnityEngine;

public class indicatorSpawnerMinion : MonoBehaviour {

    public UISprite sprite;

	public GameObject minion;

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        Vector3 camPos = Camera.mainCamera.WorldToScreenPoint(minion.transform.position + new Vector3(0,1,0));

        Debug.Log(camPos.ToString());
         
        if (new Rect(0, 0, Screen.width, Screen.height).Contains(camPos))
        {
            sprite.enabled = true;
            // Moves the origin from the bottom-left corner to the screen centre: on a 1280×720
            // screen, pixel (640, 360) becomes local (0, 0).
            camPos += new Vector3( -1 * Screen.width / 2f ,-1*Screen.height / 2f, 0);
            sprite.transform.localPosition = camPos;
        }
        else
        {
            sprite.enabled = false;
        }
    }
}
