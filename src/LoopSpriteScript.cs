/*
 * Animates a UISprite by cycling its sprite name through numbered frames, built as a prefix plus a
 * two-digit index. It advances one frame each time more than Speed seconds have passed.
 */
using UnityEngine;

public class LoopSpriteScript : MonoBehaviour
{
    public string LoopTargetInitName;
    public UISprite LoopTarget;
    public int DefaultTargetNameIndex = 1;
    public int MaxSpriteCount = 4;
    public int NumberSize = 2;
    public float Speed = 0.02f;
    private float _timer;

    private int _currentSpriteIndex;

	// Use this for initialization
	void Start ()
    {
        _currentSpriteIndex = DefaultTargetNameIndex;
        // For example, a prefix of spin with index 3 gives spin03.
        LoopTarget.spriteName = string.Format("{0}{1:00}", LoopTargetInitName, _currentSpriteIndex);
	}
	
	// Update is called once per frame
	void Update () {
	    _timer += Time.deltaTime;
        if (_timer > Speed)
        {
            _currentSpriteIndex++;
            if (_currentSpriteIndex > MaxSpriteCount)
            {
                // Wraps to frame 1, not to DefaultTargetNameIndex.
                _currentSpriteIndex = 1;
            }
            LoopTarget.spriteName = string.Format("{0}{1:00}", LoopTargetInitName, _currentSpriteIndex);
            _timer = 0.0f;
        }
	}
}
