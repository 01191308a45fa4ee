/*
 * Drives the options panel. Each frame, Update shows or hides on/off object pairs to match the
 * current language, login state, sound and music flags and the owned start mode. The handler
 * methods only change that shared state, and the next Update shows the change. Sound and music
 * handlers set both the runtime flag and the save info before saving. The mode handlers set only
 * the current style before saving. OnGUI draws the player ID and version in the top right corner.
 */
using UnityEngine;
using System.Linq;

public class GameOptionBehvr : MonoBehaviour {
    public GameObject FacebookLogOff; // facebook登出按钮
    public GameObject FacebookLogOn; // facebook登录按钮
    public GameObject Englishlan; //英文语言
    public GameObject Chineselan; //中文语言
    public GameObject soundOn; // 开启声音按钮
    public GameObject soundOff; // 关闭声音按钮
    public GameObject musicOn;// 打开背景音乐
    public GameObject musicOff;// 关闭背景音乐
    public GameObject modelOn;//开启模式
    public GameObject modelOff;//关闭模式

    public GUIStyle PlayIDStyle; 

    void Update() {
        // Only "chinese" and "english" are handled; any other language value leaves both language
        // objects as they were.
        if (GameLocalization.instance.currentLanguage == "chinese") {
            if (null != Chineselan)
                Chineselan.SetActive(true);
            if (null != Englishlan)
                Englishlan.SetActive(false);
        }
        else if (GameLocalization.instance.currentLanguage == "english") {
            if (null != Chineselan)
                Chineselan.SetActive(false);
            if (null != Englishlan)
                Englishlan.SetActive(true);
        }


        // 判断用户是否登录
        if(FacebooklLogin.Instance.IsLogin){
            if(null != FacebookLogOn)
                FacebookLogOn.SetActive(true);
            if(null != FacebookLogOff)
                FacebookLogOff.SetActive(false);
        } else {
            if(null != FacebookLogOn)
                FacebookLogOn.SetActive(false);
            if(null != FacebookLogOff)
                FacebookLogOff.SetActive(true);
        }
            

        // Unlike the language and login objects, these six are used without null checks, so each
        // must be assigned or Update throws every frame.
        soundOn.SetActive(GameConfiguration.enableAudioEffect);
        soundOff.SetActive(!GameConfiguration.enableAudioEffect);
        musicOn.SetActive(GameConfiguration.enableAudioBgm);
        musicOff.SetActive(!GameConfiguration.enableAudioBgm);
        // Both mode objects stay hidden unless style 1 is in the owned list. When it is owned,
        // modelOn shows if the current style is 1 and modelOff shows for any other value.
        modelOn.SetActive(DataDictionary.Instance.OwnedFangModelStyleLise.Contains(1)&&DataDictionary.Instance.CurFangModelStyle==1);
        modelOff.SetActive(DataDictionary.Instance.OwnedFangModelStyleLise.Contains(1)&&!(DataDictionary.Instance.CurFangModelStyle==1));
    }

    // 切换语言为英文
    void ChangeToEnglish() {
        GameLocalization.instance.currentLanguage = "english";
    }

    // 切换语言为中文
    void changToChinese() {
        GameLocalization.instance.currentLanguage = "chinese";
    }

    // facebook登出
    void FaceBookLogOff() {
        FacebooklLogin.Instance.Logoff();
    }

    // facebook登录
    void FaceBookLogIn() {
        FacebooklLogin.Instance.Run(null);
    }

    // 关闭游戏选项
    void ClickGameOptionClose() {
        // Hiding this object also stops its Update and OnGUI until it is shown again.
        gameObject.SetActive(false);
        SoundData.Play(SoundData.SoundType.Popdown);
    }

    // 开启声音
    void SoundOn() {
        GameConfiguration.enableAudioEffect = true;
        // Setting the save-info field as well as the runtime flag lets the choice persist through
        // DoSave.
        GameConfiguration.GetGameSaveInfo(false).enableSoundEffect = true;
        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
    }

    // 关闭声音
    void SoundOff() {
        GameConfiguration.enableAudioEffect = false;
        GameConfiguration.GetGameSaveInfo(false).enableSoundEffect = false;
        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
    }

    // 打开背景音乐
    void MusicOn() {
        GameConfiguration.enableAudioBgm = true;
        GameConfiguration.GetGameSaveInfo(false).enableSoundBgm = true;
        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
		}

    // 关闭背景音乐
    void MusicOff() {
        GameConfiguration.enableAudioBgm = false;
        GameConfiguration.GetGameSaveInfo(false).enableSoundBgm = false;
        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
    }
	
	//开启游戏开始EVH模式
	 void ModelOn() {
	    // Unlike the sound handlers, no save-info field is set before DoSave; only the current
	    // style changes.
	    DataDictionary.Instance.CurFangModelStyle=1;
	    SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
	 }
	//关闭游戏开始EVH模式
	 void ModelOff() {
	    DataDictionary.Instance.CurFangModelStyle=0;
	    SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
	 }

    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 180, 0, 150, 50), "ID:" + DataDictionary.Instance.PlayerID, PlayIDStyle);
        // The version is packed as decimal digits. For example, 10203 gives 10203/10000=1,
        // 10203%10000/100=2 and 10203%100=3, so the label reads "v1.2.3". It sits 30 px below the
        // ID label.
        GUI.Label(new Rect(Screen.width - 180, 30, 150, 50), "v" + XmlWrapper.ApplicationVersion / 10000 + "." + XmlWrapper.ApplicationVersion % 10000 / 100 + "." + XmlWrapper.ApplicationVersion % 100,PlayIDStyle);
    }
}
