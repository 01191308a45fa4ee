/*
 * Scene-level settings component whose Awake registers itself as the shared instance and copies
 * its level type into global game configuration and state.
 */
using UnityEngine;
/// <summary>
/// This component configures the rectangle of camera and the level settings of the scene
/// </summary>
public class SceneConfigure : MonoBehaviour
{
	public enum CameraVfx
	{
		None,
		Snow
	};
	public Rect cameraRect;
	public bool enableCameraRect = false;
	public Rect gameAreaRect=new Rect(0.6f,0.6f,41f,31f);
	
	public int sceneSizeX;
	public int sceneSizeZ;
	public LevelSetting.LevelType levelType;
	public CameraVfx cameraVfx=CameraVfx.None;

	private static SceneConfigure instance=null;
	public static SceneConfigure Instance
	{
		get
		{
			// Falls back to a GameObject named "SceneConfigure" when read before Awake has run.
			if(instance==null)
				instance=GameObject.Find("SceneConfigure").GetComponent<SceneConfigure>();
			return instance;
		}
	}

	private  void Awake()
	{		
		instance=this;
		GameConfiguration.levelType=levelType;
        GameConfiguration.isSurvivalMode = (levelType == LevelSetting.LevelType.Survival) ? true : false;
		// Survival levels calculate score and suppress vitae drops on kills; useNewLLLScore turns
		// score calculation on for every level type.
		GlobalGameState.Instance.IsCalculateScore = (levelType == LevelSetting.LevelType.Survival) ? true : false;
        if (GameConfiguration.useNewLLLScore)
        {
            GlobalGameState.Instance.IsCalculateScore = true;
        }
		GlobalGameState.Instance.IsDropVitaeOnKill = (levelType == LevelSetting.LevelType.Survival) ? false : true;		
        GameConfiguration.reviveTimes = 1;
	}
	
	void ReplayReset()
	{
        // A replay starts again with one revive, as Awake sets.
        GameConfiguration.reviveTimes = 1;
	}
}
