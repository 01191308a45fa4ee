using UnityEngine;

/// <summary>
/// Slide-in popup for a coin shortage; show and hide only play the move-in and move-out animations.
/// </summary>
public class GetCoinsPopupPage : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// ---------- ok, added for coin shortage --------------------

	public FE_LevelSelect			levelSelectLogic;

	public void SetLevelSelect(FE_LevelSelect levelSelect)
	{
		levelSelectLogic = levelSelect;
	}

	// ----------------------------

    //开一个界面
    public void Show()
    {
		animation.Play("resurrection_movein");
    }

    //隐藏界面
    //确定
	private bool bConfirm;

    /// <summary>
    /// bConfirm records which button closed the popup, for use once the move-out ends.
    /// </summary>
    private void HideOnConfirm()
    {
		bConfirm = true;
		animation.Play("resurrection_moveout");
    }

    //取消
    private void HideOnCancel()
    {
		bConfirm = false;
		animation.Play("resurrection_moveout");
    }

	private void ShowNextPanel()
	{
	}
}
