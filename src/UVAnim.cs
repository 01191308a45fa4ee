/*
 * Scrolls a material texture offset along X and/or Y. Each frame a linear counter advances by
 * speed times frame time, an AnimationCurve maps it to the offset, and the result is capped at the
 * range end. Awake fixes the starting offset, OnEnable rewinds to it on every enable, and
 * setOffset writes the offset to the material. With loop set, both axes rewind together once per,
 * the shared progress fraction, reaches 1.
 */
using UnityEngine;

public class UVAnim : MonoBehaviour {
    public string mapName = "_MainTex";
    public bool animX = true;
    public Vector2 xRange = new Vector2(0, 1);
    public float xSpeed = 1;
    public AnimationCurve xCurve = new AnimationCurve(new Keyframe(0, 0) , new Keyframe(1,1));
    public string _= "------------------------------------------------------";

    public bool animY = true;
    public Vector2 yRange = new Vector2(0, 1);
    public float ySpeed = 1;
    public AnimationCurve yCurve = new AnimationCurve(new Keyframe(0 , 0), new Keyframe(1, 1));

    public bool loop = false;

    private Vector2 originalOffset;
    private Vector2 currentOffset;
    private Vector2 linearOffset;

    private float per;
	
    void Awake()
    {
        // Animated axes start at their range start, replacing the material's value; an axis that
        // is not animated keeps the material's own offset.
        originalOffset = renderer.material.GetTextureOffset(mapName);
        if (animX)
        {
            linearOffset.x = xRange.x;
            originalOffset.x = xRange.x;
        }
        if (animY)
        {
            linearOffset.y = yRange.x;
            originalOffset.y = yRange.x;
        }
    }

	// Use this for initialization 
	void OnEnable () {
        linearOffset = originalOffset;
        currentOffset = originalOffset;
        setOffset();
	}

    void Start()
    { }
	
	// Update is called once per frame
	void Update () {

        if (animX )
        {
            // Once the capped offset equals xRange.y this axis stops advancing. With xSpeed 1,
            // 0.02 s frames and the default linear curve over 0..1, the counter gains 0.02 per
            // frame and reaches the end after 50 frames.
            if (currentOffset.x < xRange.y)
            {
                linearOffset.x += xSpeed * Time.deltaTime;


                currentOffset.x = xCurve.Evaluate(linearOffset.x);

                currentOffset.x = Mathf.Min(currentOffset.x, xRange.y);
                // per is the fraction of the range covered, so it reaches 1 when this axis
                // reaches its range end.
                per = Mathf.InverseLerp(xRange.x, xRange.y, currentOffset.x);
            }
        }

        if (animY )
        {
            if (currentOffset.y < yRange.y)
            {
                linearOffset.y += ySpeed * Time.deltaTime;


                currentOffset.y = yCurve.Evaluate(linearOffset.y);
                currentOffset.y = Mathf.Min(currentOffset.y, yRange.y);
                // When both axes advance in the same frame, this Y fraction replaces the X one.
                per = Mathf.InverseLerp(yRange.x, yRange.y, currentOffset.y);
            }

        }
        if (loop)
        {
            if (per >= 1)
            {
                // Rewinds both axes at once, including one that has not reached its end.
                linearOffset = originalOffset;
                currentOffset = originalOffset;
            }
        }

        setOffset();
        
	}

    void setOffset()
    {
        renderer.material.SetTextureOffset(mapName, currentOffset);
    }
}
