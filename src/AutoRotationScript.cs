/*
 * Sweeps a filled sprite back and forth as a looping spinner: the fill drops by 0.01 each frame
 * from 1 to 0, then climbs back with invert set, and turns again at 1.
 */
using UnityEngine;

public class AutoRotationScript : MonoBehaviour
{
    private const float FixedStep = 0.01f;

    public UIFilledSprite Target;
    private int _increaseStep = 1;

    void OnEnable()
    {
        Target.fillAmount = 1f;
    }

    private void Update()
    {
        if (Mathf.Approximately(0, Target.fillAmount))
        {
            Target.invert = true;
            _increaseStep = -1;
        }

        if (Mathf.Approximately(1, Target.fillAmount))
        {
            Target.invert = false;
            _increaseStep = 1;
        }

        Target.fillAmount -= _increaseStep* FixedStep;
    }
}
