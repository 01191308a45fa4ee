/*
 * Plays, fast-forwards or measures the NGUI tweeners on a target object, filtered to one tween
 * group. Each public method collects UITweener components from the target alone, or from its
 * children too when includeChildren or the per-call flag is set. It then acts only on tweeners
 * whose tweenGroup equals the private group field, which stays zero here.
 */
using UnityEngine;

public class PlayNGUI_Action : MonoBehaviour
{
	int tweenGroup = 0;

	AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
	AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
	AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

	public bool includeChildren;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Play (bool forward, GameObject tweenTarget, bool forceIncludeChildren = false, bool needReset = true) {
		if (tweenTarget) {
			if (!tweenTarget.activeSelf)
			{
				// ifDisabledOnPlay is only ever DoNothing in this class, so an inactive target
				// ends the call before any tweener is touched.
				if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay)
					return;
				tweenTarget.SetActive(true);
			}

			UITweener[] current = (this.includeChildren || forceIncludeChildren) ? tweenTarget.GetComponentsInChildren<UITweener>() : tweenTarget.GetComponents<UITweener>();

			if (current.Length == 0){
				// No tweeners found -- should we disable the object?
				if (this.disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable)
					tweenTarget.SetActive(false);
			} else {
				bool activated = false;

				if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;

				foreach (UITweener tw in current) {
					if (tw.tweenGroup == tweenGroup) {
						// If this is the first activated tween, tell the target to go active on the first frame
						if (!activated && !tweenTarget.activeSelf) {
							activated = true;
							tweenTarget.SetActive(true);
						}
						
						if (playDirection == AnimationOrTween.Direction.Toggle) {
							tw.Toggle();
						} else {
							tw.Play(forward);

							if (needReset)
							{
								tw.Reset();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Snaps every matching tweener to its end state; unlike Play, it does not check whether the
	/// target is active first.
	/// </summary>
	public void GotoEnd (GameObject tweenTarget, bool forceIncludeChildren = false) {
		if (tweenTarget) {
			UITweener[] current = (this.includeChildren || forceIncludeChildren) ? tweenTarget.GetComponentsInChildren<UITweener>() : tweenTarget.GetComponents<UITweener>();

			if (current.Length == 0){
				// No tweeners found -- should we disable the object?
				if (this.disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable)
					tweenTarget.SetActive(false);
			} else {
				foreach (UITweener tw in current) {
					if (tw.tweenGroup == tweenGroup) {
						tw.GotoEnd();
					}
				}
			}
		}
	}



	/// <summary>
	/// Returns the longest delay plus duration among matching tweeners, e.g. tweeners with 0.2 +
	/// 0.5 and 0 + 0.6 give 0.7. The result is 0 for a null target or when no tweener matches.
	/// </summary>
	public float GetTotalTime (GameObject tweenTarget, bool forceIncludeChildren = false) {
		

		float totalTime = 0f;

		if (tweenTarget) {
			UITweener[] current = (this.includeChildren || forceIncludeChildren) ? tweenTarget.GetComponentsInChildren<UITweener>() : tweenTarget.GetComponents<UITweener>();
			
			if (current.Length != 0){
				foreach (UITweener tw in current) {
					if (tw.tweenGroup == tweenGroup) {
						totalTime = Mathf.Max(totalTime, tw.delay + tw.duration);
					}
				}
			}
		}

		return totalTime;
	}
}
