/*
 * Shows the remaining lives and the recovery text from SharedDataBase on two labels, setting them
 * in Start and refreshing them about once per second.
 */
using UnityEngine;
using System.Globalization;

public class UpdateLifeValueScript : MonoBehaviour
{
	public UILabel LeftLives;
	public UILabel LifeRecoverTime;
	private float _timer;
	
	// Use this for initialization
	void Start ()
	{
		LeftLives.text = SharedDataBase.Instance.lives.GetCurrentLives().ToString(CultureInfo.InvariantCulture);
		LifeRecoverTime.text = SharedDataBase.Instance.lives.ToString();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Adds frame time so the refresh runs once just over a second has passed.
		_timer += Time.deltaTime;
		if (_timer > 1)
		{
			_timer = 0;
			LeftLives.text = SharedDataBase.Instance.lives.GetCurrentLives().ToString(CultureInfo.InvariantCulture);
			LifeRecoverTime.text = SharedDataBase.Instance.lives.ToString();
		}
	}
}
