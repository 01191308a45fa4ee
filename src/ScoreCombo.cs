/*
 * Shows a combo label for a fixed time: ResetState fills in the multiplier text and restarts the
 * animation, and Update hides the object once duration seconds have passed.
 */
using UnityEngine;

public class ScoreCombo : MonoBehaviour {

    public UILabel multiNumSprite;
    public Vector3 defaultAngle = new Vector3(0, 0, 0);
    private float timer = 0.0f;
    public Animation comboAnim;
    public float duration = 2.0f;
    private bool isFinished = true;
    
	void Start () {
		
	}

    void OnEnable()
    {
    }
	
	void Update () 
    {
        if(!isFinished)
        {
            timer += Time.deltaTime;
            if(timer>duration)
            {
                isFinished = true;
                timer = 0.0f;
                this.gameObject.SetActiveRecursively(false);
            }
        }
	}

    public void ResetState(int multi=0)
    {
        if (multiNumSprite != null)
        {
            // A multiplier of 0 or 1 leaves the label empty; 3 shows "3".
            multiNumSprite.text = multi > 1 ? "" + multi : "";
        }
        isFinished = false;
        timer = 0.0f;
        comboAnim.Stop();
        // ClampForever holds the last frame until Update deactivates the object.
        comboAnim.wrapMode = WrapMode.ClampForever;
        comboAnim.Play();
    }
}
