/*
 * Shows the current night's score bar on the revive screen, with an encouragement text key chosen
 * from the smile and bonus indexes.
 */
#region Using Directives
using UnityEngine;
#endregion

public class ReviveScoreInfoBar : MonoBehaviour
{
	#region Fields

	public Prepartion_LevelSmileBar scoreBar;
	public UILabel infoLabel;

	#endregion

	#region Public Functions

	public void InitScoreBar(int myScore)
	{
		scoreBar.InitLevelBar(GameConfiguration.nightIndexGlobal, true, myScore);
	}

	/// <summary>
	/// smileIndex 2 wins over 1, which wins over any bonusIndex of 0 or more; when none match, the
	/// label keeps its previous text.
	/// </summary>
	public void ShowUI(int smileIndex = -1, int bonusIndex = -1)
	{
		gameObject.SetActive(true);
		scoreBar.ShowStoryLevelProgressFinal();

		if (smileIndex == 2)
		{
			infoLabel.text = "LOC_UI_REVIE_ENCOURAGE_TEXT_01";
		}
		else if (smileIndex == 1)
		{
			infoLabel.text = "LOC_UI_REVIE_ENCOURAGE_TEXT_07";
		}
		else if (bonusIndex >= 0)
		{
			infoLabel.text = "LOC_UI_REVIE_ENCOURAGE_TEXT_03";
		}
	}

	#endregion
}
