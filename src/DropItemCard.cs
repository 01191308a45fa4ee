/*
 * Runs the two-stage drop-item reveal. StartSlotRoll picks a texture for the rolled item and plays
 * a slot animation. StartCardRoll then shows the card with an explosion effect while slowing game
 * time. TriggerCardEvent, reached at the end of the card animation, restores time and applies the
 * item to Fang. selectTextureId and itemType carry the rolled item between these calls, so
 * StartSlotRoll must run first, and ReplayReset returns everything to the hidden start state.
 */
using UnityEngine;

public class DropItemCard : MonoBehaviour 
{
    public GameObject slotCamera;
    public GameObject              slotRollObj; // 一開始是 active 的, 用來展示骰子的物件
    public Texture[] slotItemTextures;
    public GameObject              cardBgFx;    // 一開始不是 active 的, 用來展示骰子的物件

    public Animation               cardAnim;

    public Material[]              itemMaterials;
    public MeshRenderer[]          cardRenders;

    public AudioClip                clipFlip;
    public AudioClip                clipShow;

    private Fang                    fangScript;
    private int                     selectTextureId;
    private string                  slotAnimName = "slot_halo_aim";
    private DropItem.DropItemType   itemType;
	// Use this for initialization
	void Start () 
    {
        if (null != GameService.DropItemSpawner)
        {
            if (null == slotCamera)
            {
                slotCamera = GameObject.Find("DropItemSpawner/DropItemSlotCamera");
            }
            // The slot camera is looked up by scene path only when a DropItemSpawner exists and
            // the field was left unassigned; it stays hidden until a roll starts.
            slotCamera.SetActiveRecursively(false);
        }


        fangScript = GameService.FangScript;


        // 初始化的設定
        gameObject.SetActiveRecursively(false);
        // Deactivating the whole hierarchy and then reactivating only this object hides the
        // children while keeping this component and its AudioSource usable.
        gameObject.active = true;
        cardBgFx.active = false;
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

    public void ReplayReset()
    {
        if (null != GameService.DropItemSpawner && null != slotCamera)
        {
            // Unlike Start, this re-enables the camera component before hiding the object, so the
            // next roll shows a working camera.
            slotCamera.GetComponent<Camera>().enabled = true;
            slotCamera.SetActiveRecursively(false);
        }


        // 初始化的設定
        gameObject.SetActiveRecursively(false);
        gameObject.active = true;
        cardBgFx.active = false;
    }

    public void StartSlotRoll(DropItem.DropItemType rollToType, bool playAnimation = true)
    {
        itemType = rollToType; // 記錄 type
        
        if(null != GameService.DropItemSpawner) // NGUI UI Page 場景
        {
            slotCamera.SetActiveRecursively(true);
        }
      
        // ScopeBomb maps to texture and material index 0 and SleepPotion to 1; any other type
        // returns here, so nothing is shown and selectTextureId keeps its earlier value.
        if (DropItem.DropItemType.ScopeBomb == rollToType)
        {
            selectTextureId = 0;
        }
        else if (DropItem.DropItemType.SleepPotion == rollToType)
        {
            selectTextureId = 1;
        }
        else
        {
            return;
        }
        slotRollObj.renderer.materials[0].SetTexture("_MainTex", slotItemTextures[selectTextureId]);
        slotRollObj.active = true;

        // Stopping first makes Play restart the clip from its beginning; with playAnimation false
        // the slot object is shown at rest, so StartCardRoll's isPlaying check passes at once.
        slotRollObj.animation.Stop(slotAnimName);
        if (true == playAnimation)
        {
            slotRollObj.animation[slotAnimName].wrapMode = WrapMode.Once;
            slotRollObj.animation[slotAnimName].speed = 1f;
            slotRollObj.animation.Play(slotAnimName);
            // panLevel 0 plays the clip as 2D sound, unaffected by listener position.
            audio.panLevel = 0f;
            audio.loop = false;
            audio.clip = clipFlip;
            audio.Play();
        }
    }


    public bool StartCardRoll()
    {
        // A press while the slot animation still runs only fast-forwards it at speed 99999 and
        // returns false, so the caller must call again to reveal the card.
        if (slotRollObj.animation.isPlaying)
        {
            slotRollObj.animation[slotAnimName].speed = 99999f;
            audio.Stop();
            return false;
        }

        cardBgFx.active = true;
        cardBgFx.animation["FX_cardExplosion_anim"].speed = 100f;
        cardBgFx.animation["FX_cardExplosion_anim"].wrapMode = WrapMode.Once;
        cardBgFx.animation.Stop();
        cardBgFx.animation.Play("FX_cardExplosion_anim");

        if (null != GameService.DropItemSpawner) // NGUI UI Page 場景
        {
            slotCamera.SetActiveRecursively(false);
        }

        gameObject.SetActiveRecursively(true);

        foreach (MeshRenderer mr in cardRenders)
        {
            // selectTextureId from StartSlotRoll picks the same index into itemMaterials as it did
            // into slotItemTextures.
            mr.material = itemMaterials[selectTextureId];
        }

        // Card and effect clips run at speed 100 because the time scale drops to 0.01 below: 100 ×
        // 0.01 gives roughly normal real-time speed while gameplay is slowed to 1%.
        cardAnim["PL_ Animation"].speed = 100f;
        cardAnim["PL_ Animation"].wrapMode = WrapMode.Once;
        cardAnim.Stop();
        cardAnim.Play("PL_ Animation");

        Time.timeScale = 0.01f;

        audio.panLevel = 0f;
        audio.loop = false;
        audio.clip = clipShow;
        audio.Play();
        return true;
    }

    // card animation 最後 需要 call 這個
    public void TriggerCardEvent()
    {
        // Restores normal time after the slowdown set in StartCardRoll, then hands the recorded
        // item type to Fang's item effects.
        Time.timeScale = 1f;
        fangScript.ItemFxOnFang.TriggerItem(itemType);
        gameObject.SetActiveRecursively(false);
        cardBgFx.active = false;
    }
}
