/*
 * Hands out integers from one static clock-seeded System.Random, upper bound exclusive, through
 * whichever component woke last.
 */
using UnityEngine;

public class GlobalRandom : MonoBehaviour {

	private static GlobalRandom instance;
	public static GlobalRandom Instance{
		get{return instance;}
	}

	private static readonly System.Random rand = new System.Random((int)System.DateTime.Now.Ticks);

	void Awake () {
		instance = this;
	}
	
	public int	Range( int minValue, int maxValue ){
		return rand.Next( minValue, maxValue );
	}
}
