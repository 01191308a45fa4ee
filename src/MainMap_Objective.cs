/*
 * Drives an objective board of three task slots and the animations that play when a task is
 * rewarded or skipped. OnShowUI must run first: it stores the parent scene object, without which
 * Update does nothing, and loads the current tasks from TaskMng. Claiming a task, or paying to
 * skip one, starts a state machine in _animState that Update advances each frame. It runs from the
 * coin flow through a pause and the old task's exit animation to, when TaskMng supplies a
 * follow-on task, that task's entry animation. While the sequence runs, reward, skip and back
 * clicks are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts._SharedData.MissionSystem;
using Assets.Scripts.Frontend_Logic.MainMap;
using UnityEngine;

public class MainMap_Objective : MonoBehaviour
{
    public GameObject TaskItem1;
    public GameObject TaskItem2;
    public GameObject TaskItem3;
    /// <summary>
    /// Indexed in board order 0 to 2, matching TaskItem1 to TaskItem3 and the entries of
    /// _uiActiveTaskList.
    /// </summary>
    public TaskDisplayInfo[] TaskItemDetailedUI = new TaskDisplayInfo[3];

    public GameObject RewardAnimation;
    public Transform TransCoinPos;

    public FxInstanceLoader VfxGetReward;

    private List<TaskDecomposer> _uiActiveTaskList;

    private float _playAnimTimer;
    private bool _playTutorial;

    private GameObject _parentMainMap;

    public float SecondsAfterRemoveOldTaskAnim = 1.0f;
    public float SecondsAfterCoinFlowAnim;


    private bool _bRewardRed = true;

    private int _taskBoardIndex = -1;

    private int _counter;
    private bool getReward;

    private States _animState;
    private bool _newTaskAdded;
    private float _timer;

    private Transform _transReward;

    private enum States
    {
        None,
        GettingReward,
        PauseAfterReward,
        FadeOut,
        AddNewOne,
    }

    /// <param name="taskIndexInBoard">the index in the Objective Board</param>
    private void GetReward(int taskIndexInBoard, bool toGetReward = true)
    {
        if (_animState != States.None) return;

        getReward = toGetReward;

        _animState = States.GettingReward;

        // Any reward type other than _501_playerLevel gives CoinType.coin in the coin flow;
        // _501_playerLevel gives CoinType.LifeEssence.
        _bRewardRed = _uiActiveTaskList[taskIndexInBoard].Info.Reward.RewardType != ConsumeItemType._501_playerLevel;
        // A skipped task passes false, so the counter is 0. PlayRewardAnimation then spawns no
        // coins and goes straight to the pause.
        _counter = getReward ? _uiActiveTaskList[taskIndexInBoard].Info.Reward.Count : 0;

        _transReward = TaskItemDetailedUI[taskIndexInBoard].redGem.transform;

        _taskBoardIndex = taskIndexInBoard;

        PlayRewardVfx();
        PlayRewardAnimation();
    }


  private void PlayRewardVfx()
    {
        if (VfxGetReward)
        {
            VfxGetReward.FxActive = true;
            float screenWidth;
            if (GameConfiguration.UseCustomAnchorInNgui)
            {
                // Maps the pointer from pixels into a UI space 640 units high and centred on the
                // origin; with custom anchors the width follows the aspect ratio. On a 1136 by 640
                // screen the width is 1136, and a pointer at (1136, 320) lands at (568, 0).
                screenWidth = 640f * Screen.width / Screen.height;// iPad & iPhone
            }
            else
            {
                screenWidth = 960;
            }

            const float screenHeight = 640;

            Vector2 posPointer = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            posPointer.x = posPointer.x / Screen.width * screenWidth - screenWidth / 2; // zoom in 
            posPointer.y = posPointer.y / Screen.height * screenHeight - screenHeight / 2; // zoom in 

            VfxGetReward.transform.localPosition = new Vector3(posPointer.x, posPointer.y, VfxGetReward.transform.localPosition.z);
            SoundData.Play(SoundData.SoundType.UpgradeBuy);
        }
    }

    private void GotoShop()
    {
        _parentMainMap.SendMessage("OnUpgradeClickRealMoney");
    }

    private void PaySkip(int taskIndexInBoard)
    {
        if (_animState != States.None || taskIndexInBoard < 0 || taskIndexInBoard > 2 || _uiActiveTaskList[taskIndexInBoard] == null) 
            return;

        // The save info is fetched before the gem and task changes and passed to DoSave after
        // them.
        var save = GameConfiguration.GetGameSaveInfo(false);
        if (DataDictionary.Instance.GreenGem <= 0)
        {
            GotoShop();
        }
        else
        {
            getReward = false;
            // ForceDone is asked not to grant the reward. The single green gem is deducted only
            // when ForceDone reports success, and GetReward then runs the animation with no coins.
            if (TaskMng.Instance.ForceDone(_uiActiveTaskList[taskIndexInBoard].Info.TaskID, getReward))
            {
                DataDictionary.Instance.AddGreenGem(-1);
                GetReward(taskIndexInBoard, false);
                SaveAndLoad.DoSave(save);
            }
        }
    }
    
    public void OnClickObjReward3()
    {
        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut)) return;
        GetReward(2);
    }

    public void OnClickObjReward1()
    {
        // During the tutorial, only the first slot can be claimed, and only after Update has shown
        // the tutorial talk box.
        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut) && !_playTutorial) return;
        GetReward(0);
    }

    public void OnClickObjReward2()
    {
        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut)) return;
        GetReward(1);
    }

    public void OnClickObjPaySkip1()
    {
        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut)) return;
        PaySkip(0);
    }

    public void OnClickObjPaySkip2()
    {
        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut)) return;
        PaySkip(1);
    }

    public void OnClickObjPaySkip3()
    {
        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut)) return;
        PaySkip(2);
    }

    public void OnClickBack()
    {
        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut)) 
            return;

        if (_animState != States.None) 
            return;

        _parentMainMap.SendMessage("OnObjectiveClickBack");
    }

    private void Update()
    {
        if(_parentMainMap == null)
        {
            return;
        }

        switch (_animState)
        {
            case States.None:
                break;
            case States.GettingReward:
                UpdateRewardAnimation();
                break;
            case States.PauseAfterReward:
                PlayPauseAfterReward();
                break;
            case States.FadeOut:
                PlayPauseSinceReward();
                break;
            case States.AddNewOne:
                _timer -= Time.deltaTime;
                if (_timer < 0f)
                {
                    _animState = States.None;
                }
                break;
        }

        // One second after the board is shown, an incomplete ObjectiveStepOut tutorial sends
        // ShowTutorialTalkBox. _playTutorial limits this to once per OnShowUI.
        _playAnimTimer += Time.deltaTime;

        if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut) && _playAnimTimer > 1f && !_playTutorial)
        {
            _playTutorial = true;
            _parentMainMap.SendMessage("ShowTutorialTalkBox", TutorialInfoType.ObjectiveStepOut, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void UpdateRewardAnimation()
    {
        if (_animState != States.GettingReward)
            return;

        _timer -= Time.deltaTime;
        if (_timer > 0f)
            return;

        // The coin flow countdown has ended. SecondsAfterCoinFlowAnim sets the pause before the
        // old task is removed.
        _timer = SecondsAfterCoinFlowAnim;
        _animState = States.PauseAfterReward;
    }

    private void PlayRewardAnimation()
    {
        if (_animState != States.GettingReward)
            return;

        if (_counter > 0)
        {
            GameObject typeAnim = Instantiate(RewardAnimation, _transReward.position, Quaternion.identity) as GameObject;
            if (typeAnim != null)
            {
                coinFlowUI coinFlow = typeAnim.GetComponent<coinFlowUI>();
                coinFlow.coinModelType = (_bRewardRed ? CoinType.coin : CoinType.LifeEssence);
                coinFlow.startPosition = _transReward;
                coinFlow.coinIconPos = TransCoinPos;
                coinFlow.numberOfRealCoins = _counter;
                coinFlow.enabled = true;

                typeAnim.gameObject.SetActive(true);

                // The pause begins half a second before the coin flow ends. For example, a
                // 2-second flow moves on after 1.5 seconds.
                float paddingTime = -0.5f;
                _timer = coinFlow.GetTotalDurationTime() + paddingTime;
            }
            else
            {
                // On failure the state stays GettingReward with the timer unchanged, so
                // UpdateRewardAnimation still counts it down and the sequence continues.
                Debug.LogWarning("Task Rewarding Anim Error!");
            }
        }
        else
        {
            _timer = SecondsAfterCoinFlowAnim;
            _animState = States.PauseAfterReward;
        }
    }

    private void PlayPauseAfterReward()
    {
        _timer -= Time.deltaTime;
        if (_timer < 0f)
        {
            RemoveOldTaskAnimation(getReward);
            _timer = SecondsAfterRemoveOldTaskAnim;
            _animState = States.FadeOut;
        }
    }

    private void PlayPauseSinceReward()
    {
        _timer -= Time.deltaTime;
        if (_timer < 0f)
        {
            // A follow-on task reuses the same slot: its UI is reset and filled before the entry
            // animation plays. AddNewOne then waits SecondsAfterRemoveOldTaskAnim before clicks
            // are accepted again.
            if (_newTaskAdded)
            {
                TaskItemDetailedUI[_taskBoardIndex].Reset();
                TaskItemDetailedUI[_taskBoardIndex].SetStatus(_uiActiveTaskList[_taskBoardIndex]);

                PlayNewObjIn();
                _animState = States.AddNewOne;
                _timer = SecondsAfterRemoveOldTaskAnim;
            }
            else
            {
                _animState = States.None;
            }
        }
    }

    void PlayNewObjIn()
    {
        if (_taskBoardIndex == 0)
        {
            TaskItem1.animation.Play("obj1_in");
        }
        else if (_taskBoardIndex == 1)
        {
            TaskItem2.animation.Play("obj2_in");
        }
        else if (_taskBoardIndex == 2)
        {
            TaskItem3.animation.Play("obj3_in");
        }
    }

    private void RemoveOldTaskAnimation(bool getReward = true)
    {
        if (_taskBoardIndex == 0)
        {
            TaskItem1.animation.Play("obj1_out");
        }
        else if (_taskBoardIndex == 1)
        {
            TaskItem2.animation.Play("obj2_out");
        }
        else if (_taskBoardIndex == 2)
        {
            TaskItem3.animation.Play("obj3_out");
        }

        // CloseTask's return value decides whether a new task takes this slot. The replacement is
        // read from the same index of the refreshed task list.
        _newTaskAdded = TaskMng.Instance.CloseTask(_uiActiveTaskList[_taskBoardIndex].Info.TaskID, getReward); // Close the task and check for a sequential task
        if (_newTaskAdded)
        {
            _uiActiveTaskList[_taskBoardIndex] = TaskMng.Instance.GetCurrentTasks()[_taskBoardIndex];
        }
    }

    private void RefreshUI()
    {
        _uiActiveTaskList = TaskMng.Instance.GetCurrentTasks();

        for (int i = 0; i < 3; i++)
        {
            TaskItemDetailedUI[i].Reset();
            // Slots beyond the number of current tasks are only reset, so fewer than three tasks
            // leave those slots blank.
            if (i < _uiActiveTaskList.Count)
            {
                TaskItemDetailedUI[i].SetStatus(_uiActiveTaskList[i]);
            }
        }
    }

    public void OnShowUI(GameObject toSceneLogic)
    {
        _parentMainMap = toSceneLogic;

        RefreshUI();

        gameObject.animation.Play("objective_movein");

        _playAnimTimer = 0f;
        VfxGetReward.gameObject.SetActive(false);
        _playTutorial = false;
    }
}
