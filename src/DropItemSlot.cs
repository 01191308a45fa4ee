/*
 * Connects the HUD item slot to the DropItemCard under the main camera. ShowDropItem makes the
 * slot pressable, and a press drives StartCardRoll, keeping the slot pressable until the card is
 * actually revealed. ReplayReset and the game-over handler return both slot and card to their
 * hidden state.
 */
using UnityEngine;

public class DropItemSlot : MonoBehaviour
{
    public UISprite itemSprite;
    public UISprite slotSprite;
    
    private DropItemCard cardRoll;

    public DropItemCard GetCardRoll()
    {
        return cardRoll;
    }
	// Use this for initialization
	void Start () 
    {
        // The card is found by path under the main camera, so Start assumes a PickUpCard/Card
        // child with DropItemCard exists.
        cardRoll = Camera.mainCamera.transform.FindChild("PickUpCard/Card").GetComponent<DropItemCard>();
        ReplayReset();
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ReplayReset()
    {
        collider.enabled = false;
        itemSprite.enabled = false;
        slotSprite.enabled = false;
    }

    void msg_GameOver()
    {
        cardRoll.ReplayReset();
    }

    public void ShowDropItem(DropItem.DropItemType itemType)
    {
        if (DropItem.DropItemType.None == itemType)
        {
            return;
        }

        collider.enabled = true;
        IG_HUDPage.Instance.hudPanelScript.ShowItemSlot();

    }

    void OnPress(bool isPressed)
    {
        if (true == isPressed)
        {
            if (false == GameService.FangScript.CanUseItem())
            {
                return;
            }

            bool isOk = cardRoll.StartCardRoll();
            // A false result means the slot animation was only fast-forwarded, so the collider
            // stays on for a second press.
            collider.enabled = !isOk;
            GameService.CurrentUIManager.IsClickHudButton = true;
            if (true == isOk)
            {
                IG_HUDPage.Instance.hudPanelScript.HideItemSlot();
            }
        }
        else
        {
            // The flag is cleared on release even when the press was ignored above.
            GameService.CurrentUIManager.IsClickHudButton = false;
        }
    }
}
