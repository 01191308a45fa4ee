/*
 * Keeps the renderer material at materialIndex in mat from Awake on; the shown Start and Update
 * leave it and the other settings untouched.
 */
using UnityEngine;

public class UVSacleAnim : MonoBehaviour {

    public int materialIndex;
    private Material mat;

    public string colorChannel = "_TintColor";
    public float speed=1;

    public Vector2 scaleRange = new Vector2(0, 1);

    public AnimationCurve transparent = 
        new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
	// Use this for initialization
    void Awake()
    {
        // materialIndex must lie within the renderer's materials array.
        mat = renderer.materials[materialIndex];
    }

    void Start()
    {
        
    }
	// Update is called once per frame
	void Update () {
	}
}
