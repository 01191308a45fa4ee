/*
 * Maps the snapped rotation of a level globe to one of six fixed level slots. When a drag ends, or
 * at Start if showLevelOnStart is set, it announces the snap and asks SnapToAngle for the closest
 * slot. It then tells the main menu that slot's level type and whether it can be entered.
 */
using UnityEngine;
public class WorldBall : MonoBehaviour {
    public FE_MainmenuPlay mainmenu;
    private LevelInfoOld[] levelInfos;
    public bool showLevelOnStart = true;
    public struct LevelInfoOld {
        public FE_MainmenuPlay.LevelsOld levelType;
        public bool enable;
        public LevelInfoOld(FE_MainmenuPlay.LevelsOld v1, bool v2) {
            levelType = v1;
            enable = v2;
        }
    }
	void Awake () {
        // Only slot 0 is enabled, and GetClosest must return 0 to 5 for the lookup below to stay
        // in range.
        levelInfos = new LevelInfoOld[6];
        levelInfos[0] = new LevelInfoOld(FE_MainmenuPlay.LevelsOld.GRAVEYARD, true);
        levelInfos[1] = new LevelInfoOld(FE_MainmenuPlay.LevelsOld.THEMEPARK, false);
        levelInfos[2] = new LevelInfoOld(FE_MainmenuPlay.LevelsOld.FOOTBALLFIELD, false);
        levelInfos[3] = new LevelInfoOld(FE_MainmenuPlay.LevelsOld.UNKNOWN, false);
        levelInfos[4] = new LevelInfoOld(FE_MainmenuPlay.LevelsOld.UNKNOWN, false);
        levelInfos[5] = new LevelInfoOld(FE_MainmenuPlay.LevelsOld.UNKNOWN, false);
    }
	void Start () {
        if (showLevelOnStart) {
            // Awake has already filled levelInfos, so the lookup is valid here.
            OnDragRotationEnd();
        }
	}
	void Update () {
	}
    void OnDragRotationEnd() {
        gameObject.SendMessage("OnSnapBegin", (object)gameObject, SendMessageOptions.DontRequireReceiver);
        // 检测离哪个最近
        int index = GetComponent<SnapToAngle>().GetClosest();
        // 通知MainmenuPlay地图名字
        mainmenu.SendMessage("OnShowLevelName", levelInfos[index].levelType, SendMessageOptions.DontRequireReceiver);
        // A disabled slot still shows its name but is reported through OnClickNonRegion.
        if (levelInfos[index].enable) {
            mainmenu.SendMessage("OnClickRegion", (object)gameObject, SendMessageOptions.DontRequireReceiver);
        } else {
            mainmenu.SendMessage("OnClickNonRegion", (object)gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
