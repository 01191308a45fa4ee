/*
 * A single dialog component that shows either a localized message with up to two buttons or, after
 * a delay, a waiting panel. Show and Close switch the child objects on and off. EnableWaitingBox
 * schedules ShowWaitingBox with Invoke and sets _shouldDisplayWaiting; Show and Close clear that
 * flag, so a pending waiting panel does not appear over or after a dialog. Button handlers close
 * first and then run their stored action. Awake sets the static instance, which FindExisted and
 * Instantiate return instead of making a second copy.
 */
using System;

using UnityEngine;

public class MessageBox : MonoBehaviour
{
    #region Serialize Struct
    #region Main UI Struct
    /// <summary>
    /// Serializable so the child references can be assigned in the inspector.
    /// </summary>
    [ Serializable ]
    public class MainUIStruct
    {
        public NormalButton Button01;

        public NormalButton Button02;

        public GameObject DefaultCloseButton;

        public UILabel Description;

        public GameObject Target;

        public UILabel Title;
    }
    #endregion

    #region Normal Button
    [ Serializable ]
    public class NormalButton
    {
        public GameObject Target;

        public UILabel Text;
    }
    #endregion
    #endregion

    #region Variable
    /// <summary>
    /// 只能同时间存在在一个 game component 中
    /// </summary>
    public static MessageBox instance = null;

    public GameObject DefaultBackground;

    public GameObject DefaultCollision;

    public MainUIStruct MainUI;

    public GameObject WaitingUI;

    #region Delegate Function
    private Action _button1Action;

    /// <summary>
    /// Layout positions captured in Awake. Show restores them each time because a one-button dialog
    /// moves Button01 to their midpoint.
    /// </summary>
    private Vector3 _button1Postion;

    private Action _button2Action;

    private Vector3 _button2Postion;

    private bool _shouldDisplayWaiting;
    private Action _showWaitingAction;
    #endregion
    #endregion

    #region Properties
    /// <summary>
    /// 延遲顯示時間
    /// </summary>
    public float DelayShowTimer
    {
        // Delay in seconds that EnableWaitingBox uses when it gets a negative delay, as with its
        // default of -1.
        get
        {
            return 1.0f;
        }
    }

    /// <summary>
    /// 決定是否顯示預設的 close button( default close is using gameobject self active )
    /// </summary>
    public bool EnableDefaultCloseButton
    {
        set
        {
            MainUI.DefaultCloseButton.SetActive ( value );
        }
    }

    /// <summary>
    /// 決定是否顯示 collision
    /// </summary>
    public bool EnableDefaultCollision
    {
        set
        {
            DefaultCollision.SetActive ( value );
        }
    }
    #endregion

    #region Functions
    /// <summary>
    /// 打開等待遊戲服務器中
    /// </summary>
    public void EnableWaitingBox ( Action showAction = null, float delpayShowTimer = -1f )
    {
        // The flag is checked when the timer fires, so a Show or Close within the delay cancels
        // the waiting panel. Each call schedules its own Invoke, and only the last stored
        // showAction is used.
        _shouldDisplayWaiting = true;
        _showWaitingAction = showAction;

        Invoke ( "ShowWaitingBox", delpayShowTimer < 0f ? DelayShowTimer : delpayShowTimer );
    }

    /// <summary>
    /// RetryOrNot選项按钮（relaunch）
    /// </summary>
    public void ShowOnlineTimeOut ( bool relaunch = false, Action retryAction = null )
    {
        // With relaunch, OK restores the normal time scale and fixed step. It then relaunches
        // through the result page if one exists, or else loads the boot scene.
        if ( relaunch )
        {
            Show ( string.Empty, "LOC_LOGIN_TIMEOUT_TEXT", "LOC_UI_ERROR_BUTTON_OK", () =>
            {
                if ( IG_ResultPage2_MenuLogic.Instance != null )
                {
                    Time.timeScale = 1.0f;
                    Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime;
                    IG_ResultPage2_MenuLogic.Instance.OnClickRelaunch ();
                }
                else
                {
                    Time.timeScale = 1.0f;
                    Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime;
                    Application.LoadLevel ( "FE_BootUp" );
                }
            } );
        }
        else
        {
            Show ( string.Empty, "LOC_LOGIN_TIMEOUT_TEXT", "LOC_UI_ERROR_BUTTON_OK", retryAction );
        }
    }

    /// <summary>
    /// Two buttons: retry on the first and later on the second.
    /// </summary>
    public void ShowOnlineTimeOut ( Action retryAction, Action laterAction )
    {
        Show ( string.Empty, "LOC_LOGIN_TIMEOUT_TEXT", "LOC_UI_ERROR_BUTTON_OK", retryAction, "LOC_LOGIN_LATER_TEXT", laterAction );
    }

    public void ShowOnlineDataError ()
    {
        Show ( string.Empty, "LOC_UI_ERROR_MESSAGE_01", "LOC_UI_ERROR_BUTTON_OK", () =>
        {
            if ( IG_ResultPage2_MenuLogic.Instance != null )
            {
                Time.timeScale = 1.0f;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime;

                IG_ResultPage2_MenuLogic.Instance.OnClickRelaunch ();
            }
            else
            {
                Time.timeScale = 1.0f;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime;

                Application.LoadLevel ( "FE_BootUp" );
            }
        } );
    }

    public void ShowOnlineDataError ( Action laterAction )
    {
        Show ( string.Empty, "LOC_UI_ERROR_MESSAGE_01", "LOC_UI_ERROR_BUTTON_OK", laterAction );
    }

    public void ShowOnlineNewVersion ( Action retryAction = null )
    {
        if ( retryAction == null )
        {
            // With no action given, OK quits the application.
            Show ( string.Empty, "LOC_UI_NEW_VERSION_MESSAGE_01", "LOC_UI_ERROR_BUTTON_OK", () =>
            {
                gameObject.SetActive ( true );
                Application.Quit ();
            } );
        }
        else
        {
            Show ( string.Empty, "LOC_UI_NEW_VERSION_MESSAGE_01", "LOC_UI_ERROR_BUTTON_OK", retryAction );
        }
    }


    /// <summary>
    /// 打開有按鈕的對話框
    /// </summary>
    public void Show ( string title, string description, string button1Title = null, Action button1Action = null, string button2Title = null, Action button2Action = null )
    {
        // 強制清除
        _shouldDisplayWaiting = false;
        WaitingUI.SetActive ( false );

        // Title, description and button labels are localization keys looked up through
        // GameLocalization.
        EnableDefaultCollision = false;
        EnableDefaultCloseButton = false;
        DefaultBackground.SetActive ( true );
        MainUI.Target.SetActive ( true );

        MainUI.Title.text = GameLocalization.instance.Get ( title );
        MainUI.Description.text = GameLocalization.instance.Get ( description );

        // With no first button, both buttons hide even if button2Title is set. One button sits at
        // the midpoint of the two saved positions: x at -100 and 100 gives 0. Two buttons each
        // take their saved spot.
        if ( string.IsNullOrEmpty ( button1Title ) )
        {
            MainUI.Button01.Target.SetActive ( false );
            MainUI.Button02.Target.SetActive ( false );
        }
        else
        {
            MainUI.Button01.Target.transform.localPosition = _button1Postion;
            MainUI.Button01.Target.SetActive ( true );
            MainUI.Button01.Text.text = GameLocalization.instance.Get ( button1Title );

            if ( string.IsNullOrEmpty ( button2Title ) )
            {
                MainUI.Button01.Target.transform.localPosition = ( _button1Postion + _button2Postion ) / 2.0f;

                MainUI.Button02.Target.SetActive ( false );
            }
            else
            {
                MainUI.Button02.Target.transform.localPosition = _button2Postion;
                MainUI.Button02.Target.SetActive ( true );
                MainUI.Button02.Text.text = GameLocalization.instance.Get ( button2Title );
            }
        }

        // Stored after the layout, replacing any earlier actions; with a null action the button
        // only closes the dialog.
        _button1Action = button1Action;
        _button2Action = button2Action;
    }

    /// <summary>
    /// 収合对话框
    /// </summary>
    public void Close ()
    {
        // Also cancels a waiting panel that EnableWaitingBox still has pending.
        _shouldDisplayWaiting = false;

        EnableDefaultCloseButton = false;
        EnableDefaultCollision = false;
        DefaultBackground.SetActive ( false );
        MainUI.Target.SetActive ( false );
        WaitingUI.SetActive ( false );
    }
    #endregion

    #region Static Function
    /// <summary>
    /// 安全实例化 script static object. 首先从回收 pool 找, 如果找不到才会执行实例化
    /// </summary>
    public static MessageBox Instantiate ( GameObject realPrefab, Transform parent, float sizeRatio, Vector3 localPosition )
    {
        // An existing instance is returned unchanged, and the parent, size and position arguments
        // are ignored; only a new copy receives them.
        MessageBox tempComponent = FindExisted ();

        if ( tempComponent != null )
        {
            return tempComponent;
        }

        Vector3 instPosition = Vector3.zero;
        // For an active prefab, the new object's Awake runs during Instantiate and sets the static
        // instance.
        GameObject tempInstance = ( GameObject )Instantiate ( realPrefab, instPosition, Quaternion.identity );
        tempInstance.transform.parent = parent;
        tempInstance.name = typeof ( MessageBox ).ToString ();

        tempInstance.transform.localScale = Vector3.one * sizeRatio;

        tempInstance.transform.localPosition = localPosition;

        return tempInstance.GetComponent < MessageBox > ();
    }

    public static MessageBox FindExisted ()
    {
        if ( instance != null )
        {
            return instance;
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Hides every part and records the button positions before any Show call; Show depends on
    /// these saved positions.
    /// </summary>
    private void Awake ()
    {
        instance = this;

        EnableDefaultCollision = false;
        DefaultBackground.SetActive ( false );
        MainUI.Target.SetActive ( false );
        WaitingUI.SetActive ( false );

        _button1Postion = MainUI.Button01.Target.transform.localPosition;
        _button2Postion = MainUI.Button02.Target.transform.localPosition;
    }

    private void ShowWaitingBox ()
    {
        if ( _shouldDisplayWaiting )
        {
            if ( _showWaitingAction != null )
            {
                _showWaitingAction ();
            }

            // Waiting view: the background and blocking collision turn on and the dialog is
            // hidden. showAction runs before this.
            EnableDefaultCollision = true;
            DefaultBackground.SetActive ( true );
            MainUI.Target.SetActive ( false );
            WaitingUI.SetActive ( true );
        }
    }

    private void OnButton1Clicked ()
    {
        Close ();

        if ( _button1Action != null )
        {
            _button1Action ();
        }
    }

    private void OnButton2Clicked ()
    {
        Close ();

        if ( _button2Action != null )
        {
            _button2Action ();
        }
    }

    /// <summary>
    /// The default close acts like button 1 and runs its action after closing.
    /// </summary>
    private void OnDefaultClose ()
    {
        Close ();

        if ( _button1Action != null )
        {
            _button1Action ();
        }
    }
}
