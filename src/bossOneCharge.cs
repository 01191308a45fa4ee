/*
 * On Start, scales the first charge group uniformly to scaleRange.x and the second to
 * scaleRange.y. With the default range the first starts at zero size. Update does nothing.
 */
using UnityEngine;

public class bossOneCharge : MonoBehaviour {

    public GameObject[] chargeGroup = new GameObject[2];
    public GameObject[] charges = new GameObject[2];
    private Color[] tintColors = new Color[2];

    public Vector2 scaleRange = new Vector2(0, 1);
    public float speed = 1;

	// Use this for initialization
	void Start () {
        chargeGroup[0].transform.localScale = Vector3.one * scaleRange.x;
        chargeGroup[1].transform.localScale = Vector3.one * scaleRange.y;
    }
	// Update is called once per frame
	void Update () {
	}
}
