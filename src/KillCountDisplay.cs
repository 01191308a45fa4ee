/*
 * Copies the score manager's kill count into a label, rewriting the text only when the count
 * changes. ReplayReset reruns Start, which shows zero.
 */
using UnityEngine;

public class KillCountDisplay : MonoBehaviour {
	
	public UILabel labelCount;

	private ScoreManager scoreManager;
	private int killCount;
	
	// Use this for initialization
	void Start () 
	{
		scoreManager = GameService.CurrentScoreManager;
		
		killCount = 0;		
		
		labelCount.text = killCount.ToString();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(killCount != scoreManager.killCount)
		{
			killCount = scoreManager.killCount;
			
			labelCount.text = killCount.ToString();
		}
	}
	
	void ReplayReset()
	{
		Start();
	}
}
