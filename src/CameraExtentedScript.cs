/*
 * Sets the attached camera's orthographic size to the screen width in pixels, then activates
 * Childs.
 */
using UnityEngine;

public class CameraExtentedScript : MonoBehaviour 
{
    public GameObject Childs;

    private void Awake()
    {        
        GetComponent<Camera>().orthographicSize = Screen.width;
        Childs.SetActive(true);
    }
}
