using UnityEngine;

/// <summary>
/// Whenever nothing plays, it picks the random clip with chance (randomPercent-1)/99, so the
/// default 30 gives 29 in 99.
/// </summary>
public class RandomAnim_Looper : MonoBehaviour {

	public AnimationClip	animRandomPlay;
	public AnimationClip	animLoopPlay;
	public int	randomPercent = 30;
																			
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( !animation.isPlaying )
		{
			int percent = UnityEngine.Random.Range(1,100);
			if( percent < randomPercent )
				animation.Play(animRandomPlay.name);
			else
				animation.Play(animLoopPlay.name);
		}
	}
}
