using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MainMap_Upgrade : MonoBehaviour
{
    public GameObject PrefabFreeGems;
    public GameObject btnBack;

    public UILabel labelDescription;
    public UpdatePageLogic pageUpgrade;
    public UISprite spriteSelect;

    public FxInstanceLoader vfxUpgrade;

    public GameObject MessageBoxObject;

    private PanelFreegems _freeGems;
    private MessageBox    _messageBox;

    private GameObject _sceneLogic;

    private void Awake()
    {
        this.vfxUpgrade.FxActive       = false;
        this.spriteSelect.gameObject.SetActive(false);
    }

    public void OnShowUI(GameObject toSceneLogic)
    {
        this._sceneLogic = toSceneLogic;

        this.pageUpgrade.SceneManager = this;

        this._messageBox = MessageBox.Instantiate(this.MessageBoxObject, base.transform.parent, 1f, new Vector3(0f, 0f, -2500f));

        this.vfxUpgrade.FxActive       = false;
        this.pageUpgrade.gameObject.SetActive(true);

        this.labelDescription.text = "LOC_UPGRADE_TIPS";

        this.pageUpgrade.OnPageEnter(true);

#if !UNITY_EDITOR
        if (GameConfiguration.enableFlowChart &&
            !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Upgrade1))
        {
            if (IG_HUDPage.Instance)
            {
                IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.Upgrade1);
                this.btnBack.transform.localScale = Vector3.zero;
            }
            else
            {
                this._sceneLogic.SendMessage("ShowTutorialTalkBox", TutorialInfoType.Upgrade1,
                                   SendMessageOptions.DontRequireReceiver);
                this.btnBack.transform.localScale = Vector3.zero;
            }
        }
#endif
    }

    public void UpgradeAbility(FangAbilityType ability, MainMap_Shop.MoneyType moneyType, int moneyNumber, Action action = null)
    {
        if (moneyType == MainMap_Shop.MoneyType.GreenGem && moneyNumber > DataDictionary.Instance.GreenGem ||
            moneyType == MainMap_Shop.MoneyType.RedGem &&moneyNumber >DataDictionary.Instance.RedGem                                                                                                                                )
        {
            this.OnClickBuyRealMoney();
            if (action != null)
                action();
            return;
        }


        ObscuredInt temp = SharedDataBase.Instance.fangAbilitySettings.UpgradeCost(ability);

        if (moneyType == MainMap_Shop.MoneyType.GreenGem) DataDictionary.Instance.AddGreenGem(-moneyNumber);
        else DataDictionary.Instance.AddRedGem(-moneyNumber);

        if (DataDictionary.Instance.AbilityItemInfo.TryGetValue((int) ability, out temp))
        {
            DataDictionary.Instance.AbilityItemInfo[(int) ability] = temp + 1;
        }
        else
        {
            DataDictionary.Instance.AbilityItemInfo[(int) ability] = 1;
        }

        SaveAndLoad.DoSave();

        UpgradeAbilitySuccessfully();

        if (action != null)
            action.Invoke();

        string adname = "buy_an_item";
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("itemid", ((int) ability + 20).ToString());
        dict.Add("currency", MainMap_Shop.MoneyType.RedGem.ToString());
        MobClickAgentFangs.onEvent(adname, dict);
    }

    private  void UpgradeAbilitySuccessfully()

    {
        if (GameConfiguration.enableFlowChart)
        {
            this.btnBack.transform.localScale = Vector3.one;
        }
       
#if !UNITY_EDITOR
        if (GameConfiguration.enableFlowChart &&
            !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.CongratulateUpgrade))
        {
            if (IG_HUDPage.Instance)
            {
                IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.CongratulateUpgrade);
            }
            else
            {
                this._sceneLogic.SendMessage("ShowTutorialTalkBox", TutorialInfoType.CongratulateUpgrade,
                                   SendMessageOptions.DontRequireReceiver);
            }
        }
#endif

        SoundData.Play(SoundData.SoundType.UpgradeBuy);

        ShowVfxBuyUpgrade();


        GameConfiguration.highLightUpgradeIcon = false;
    }

    private void ShowVfxBuyUpgrade()
    {
        if (vfxUpgrade)
        {
            vfxUpgrade.FxActive = true;

            float widthLogic  = GameConfiguration.UseCustomAnchorInNgui ? 640f * Screen.width / Screen.height : 960f;
            float heightLogic = 640f;
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            pos.x = pos.x / Screen.width * widthLogic - widthLogic / 2;
            pos.y = pos.y / Screen.height * heightLogic - heightLogic / 2;
            vfxUpgrade.transform.localPosition = new Vector3(pos.x, pos.y, vfxUpgrade.transform.localPosition.z);
        }
    }

    public void ShowDescription(string txt)
    {
        if (this.labelDescription)
        {
            this.labelDescription.text = txt;
        }
    }

    public void ShowSelectFrame(Transform toTransform)
    {
        if (this.spriteSelect)
        {
            if (toTransform == null)
            {
                this.spriteSelect.transform.parent = base.transform;
                this.spriteSelect.gameObject.SetActive(false);
                this.spriteSelect.transform.localPosition = Vector3.zero;
            }
            else
            {
                this.spriteSelect.transform.parent = toTransform;
                this.spriteSelect.gameObject.SetActive(true);
                this.spriteSelect.transform.localPosition = Vector3.zero;
                (this.spriteSelect as UISlicedSprite).MarkAsChanged();
            }
        }
    }

    private void OnClickBack()
    {
        ObscuredString tutorialIsCompleteNumUpgradeExit = (1).ToString(CultureInfo.InvariantCulture);
        ObscuredString careerDoNotSavingTime            = DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.careerDoNotSavingTime];

        MainMap_TalkBox.ShowTutorialMarkSpecial("TutorialMark_Finger_UpgradeExit", false);

        this._sceneLogic.SendMessage("OnUpgradeClickBack",
                                   SendMessageOptions.RequireReceiver);
    }

    private void OnClickBuyRealMoney()
    {
        this._sceneLogic.SendMessage("OnUpgradeClickRealMoney",
                                   SendMessageOptions.RequireReceiver);
    }

    private void OnClickFreegems()
    {
        if (this._freeGems == null)
        {
            Transform panel = base.transform.parent.FindChild("Panel__FreeGems");
            if (panel != null)
            {
                this._freeGems = panel.GetComponent<PanelFreegems>();
                this._freeGems.gameObject.SetActive(true);
            }
            else
            {
                this.PrefabFreeGems = (GameObject) Instantiate(this.PrefabFreeGems, Vector3.zero, Quaternion.identity);
                this.PrefabFreeGems.transform.parent = base.transform.parent;
                this.PrefabFreeGems.name = "Panel__FreeGems";
                this.PrefabFreeGems.transform.localScale = Vector3.one;
                this.PrefabFreeGems.transform.localPosition = new Vector3(0f, 0f, -2000f);

                this._freeGems = this.PrefabFreeGems.GetComponent<PanelFreegems>();
            }
        }
        else
        {
            this._freeGems.gameObject.SetActive(true);
        }
    }
}
