/*
 * Sits on each trigger volume listed by a VisibleRoofControl, tracks whether a Player-layer
 * collider is inside, and forwards trigger events to that owner once InitParament has set it.
 * Before that, events only update the flag.
 */
using UnityEngine;

public class VisibleRoofControl_Collider : MonoBehaviour
{
    private VisibleRoofControl roofControl;
    private bool isPlayerIn;
    public bool IsPlayerIn
    {
        get
        {
            return isPlayerIn;
        }
    }

    public void InitParament(VisibleRoofControl toRoofControl)
    {
        roofControl = toRoofControl;
    }

    #region collider_trigger
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == (int)GameLayer.Player) {
            isPlayerIn = true;

            if (roofControl != null)
            {
                roofControl.EventOnTriggerEnter();
            }
        }
    }
    void OnTriggerStay(Collider other) {
        if (other.gameObject.layer == (int)GameLayer.Player) {
            isPlayerIn = true;

            if (roofControl != null)
            {
                roofControl.EventOnTriggerStay();
            }        
        }
    }

    /// <summary>
    /// The flag is cleared before notifying, because the owner's exit handler polls IsPlayerIn on
    /// every helper, this one included.
    /// </summary>
    void OnTriggerExit(Collider other) {
        if (other.gameObject.layer == (int)GameLayer.Player) {
            isPlayerIn = false;
            
            if (roofControl != null)
            {
                roofControl.EventOnTriggerExit();
            }          
        }
    }
    #endregion
}
