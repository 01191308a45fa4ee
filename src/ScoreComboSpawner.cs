/*
 * Places pre-made combo, stealth-kill and friendly-kill labels above a world position, and skips
 * them in tutorial mode or when extra effects are disabled. ShowCombo picks a label by combo count
 * and fires a matching effect. ShowStealthKill only queues its label. Update shows a queued label
 * once the current combo label's duration has passed, so the two do not overlap.
 */
using UnityEngine;

public class ScoreComboSpawner : MonoBehaviour 
{
	public ScoreCombo[] Combos;
	public Vector3 comboHeight = new Vector3(0,3,0);
	private int multiNum = 0;
	public ScoreCombo stealthKill;
	public ScoreCombo FriendliesKill;
	public FxInstanceLoader FxCombo;
	public FxInstanceLoader FxAwesome;
	
	private int insertStealthKill =0;
	/// <summary>
	/// Time.time after which a queued stealth-kill label may appear; ShowCombo pushes it forward.
	/// </summary>
	private float timeToInsertStealthKill = 0.0f;
	private Vector3 insertStealthKillPos = Vector3.zero;
	
	void Start () 
	{
		for(int i=0; i<Combos.Length; ++i)
		{
			Combos[i].gameObject.SetActiveRecursively(false);
		}
		if(stealthKill)
			stealthKill.gameObject.SetActiveRecursively(false);
		if(FriendliesKill)
			FriendliesKill.gameObject.SetActiveRecursively(false);
		
		timeToInsertStealthKill =0.0f;
		insertStealthKill = 0;
	}
	
	////////////////////////////////////////////////////////////////////////
	// work as start, Re-play start
	void ReplayReset()
	{
		// On replay every label is hidden again and any queued stealth kill is dropped.
		Start();
	}
		
	void Update () 
	{
		if(insertStealthKill>0 && Time.time>timeToInsertStealthKill)
		{
			stealthKill.transform.position = insertStealthKillPos;
			stealthKill.gameObject.SetActiveRecursively(true);
			stealthKill.ResetState(insertStealthKill);
			insertStealthKill = 0;
		}
	}
	
	public void ShowFriendlies(Vector3 worldPosition)
	{
        if (BaseBuildDifferenceService.DisableMoreVfx)
            return;
        if (GameConfiguration.isTutorialMode)
            return;


		Vector3 labelPos = worldPosition+comboHeight;
		if(FriendliesKill!=null)
		{
			FriendliesKill.transform.position = labelPos;
			FriendliesKill.gameObject.SetActiveRecursively(true);
			FriendliesKill.ResetState(0);
		}
	}
	
	public void ShowCombo(Vector3 worldPosition, int num)
	{
        if (BaseBuildDifferenceService.DisableMoreVfx)
            return;
        if (GameConfiguration.isTutorialMode)
            return;

		Vector3 labelPos = worldPosition+comboHeight;
		// A count of 2 uses the first label and higher counts use later ones, clamped: with four
		// labels, counts up to 2 give index 0 and counts of 5 or more give index 3.
		multiNum = (int)(num-2);
		multiNum = Mathf.Clamp(multiNum, 0,Combos.Length-1);
		Combos[multiNum].transform.position = labelPos;
		Combos[multiNum].gameObject.SetActiveRecursively(true);
		Combos[multiNum].ResetState(num);
		timeToInsertStealthKill = Time.time + Combos[multiNum].duration;
		// Only the last label gets the awesome effect; every other index gets the normal combo
		// effect.
		if(multiNum == Combos.Length-1)
		{
			FxAwesome.transform.position=labelPos;
			FxAwesome.FxActive = true;
		}
		else
		{
			FxCombo.transform.position=labelPos;
			FxCombo.FxActive = true;
		}
	}
	
	public void ShowStealthKill(Vector3 worldPosition, int num)
	{
        if (BaseBuildDifferenceService.DisableMoreVfx)
            return;
        if (GameConfiguration.isTutorialMode)
            return;

		Vector3 labelPos = worldPosition+comboHeight;
		insertStealthKillPos = labelPos;
		// If no combo is showing, timeToInsertStealthKill is already past and the label appears on
		// the next Update.
		insertStealthKill = num;
	}
}
