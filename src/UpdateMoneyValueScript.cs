/*
 * Shows the red and green gem counts from DataDictionary on two labels, refreshing them about once
 * per second.
 */
using UnityEngine;

public class UpdateMoneyValueScript : MonoBehaviour
{
	public UILabel GreenGem;
	public UILabel RedGem;
	private float _timer;
	private float _startTime;

	// Use this for initialization
	void Start ()
	{
		RedGem.text = DataDictionary.Instance.RedGem.ToString();
		GreenGem.text = DataDictionary.Instance.GreenGem.ToString();
		_startTime = Time.realtimeSinceStartup;
	}

	// Update is called once per frame
	void Update () 
	{
		// Uses real time since startup, so refreshes continue even when the game's time scale
		// changes.
		if(Time.realtimeSinceStartup > _startTime + 1)
		{
			_startTime = Time.realtimeSinceStartup;
			RedGem.text = DataDictionary.Instance.RedGem.ToString();
			GreenGem.text = DataDictionary.Instance.GreenGem.ToString();
		}
	}
}
