/*
 * Applies item effects to Fang: garlic poisoning, the sleeping bomb, immunity and a growing
 * multi-kill blast. Awake takes garlic damage and duration from the first Fang entry of the shared
 * special parameters. The TriggerItem overloads dispatch by item type. Update drains HP while the
 * garlic timer runs, and while the blast timer runs it widens a sphere that damages or kills each
 * layer-14 enemy once. ReceiveAItem stores an item for the parameterless TriggerItem, while
 * ReceiveAInstantUseItem fires one at once and keeps the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts._SharedData.SpecialParamData;

public class ItemFxOnFang : MonoBehaviour
{
    private Fang fangScript;
    private FangAnimationPlay animationPlayer;

    /// <summary>
    /// Indexes 1, 2 and 5 are used, so at least six clips are needed.
    /// </summary>
    public AudioClip[] itemClip;
    public AudioClip clipGainHp;
    public AudioClip clipImmunity;
    public AudioClip clipSleepingPotion;
    public AudioClip clipMultiKill;

    /// <summary>
    /// Index 0 plays one-shots and index 3 holds the looping garlic sound, so at least four
    /// AudioSources are needed on this object.
    /// </summary>
    private AudioSource[] fangAudio;

    public float timeForGarlicAffect = 5.0f;
    public float garlicDamage = 1.0f;
    [HideInInspector]
    public float timerForGarlicAffect = 0.0f;
    public GameObject bombController;
    public FxInstanceLoader FxGarlic;
    public FxInstanceLoader FxGarlicEat;

    public GameObject explodeFxOnFang;
    public float beginExplodeRadius = 10.0f;
    public float endExplodeRadius = 10.0f;
    public float timeForExplode = 3.0f;
    private float timerForExplode = 0.0f;
    /// <summary>
    /// Holds each enemy the current blast has touched, so it is processed only once. It is replaced
    /// on every TriggerItem call.
    /// </summary>
    private List<GameObject> effectedEnemyList = new List<GameObject>();
    /// <summary>
    /// Kills by the current blast, passed to the score when the blast ends.
    /// </summary>
    private int killCounter = 0;

    public enum ItemClipType
    {
        Good,
        Bad,
        Garlic,
        SleepPotion,
        ScopeBomb,
        OnionDizzy
    }

    private DropItem.DropItemType ownItemType;

    private void Awake()
    {
        //read garlic param from file
        var paramStrut = SharedDataBase.Instance.SpecialParam.Data.Where(paramStruct => paramStruct.InnerType == ParamType.Fang);
        // Only the first matching entry is read. If either value fails to convert, both keep their
        // inspector defaults.
        foreach ( var s in paramStrut )
        {
            float dmg, time;
            try
            {
                dmg = (float)Convert.ToDouble( s.Param1 );
                time = (float)Convert.ToDouble( s.Param2 );
            }
            catch
            {
                dmg = this.garlicDamage;
                time = this.timeForGarlicAffect;
            }

            this.garlicDamage = dmg;
            this.timeForGarlicAffect = time;
            break;
        }

        // Saved so each new blast can restore endExplodeRadius before it starts.
        originalEndExplodeRadius = this.endExplodeRadius;

        fangScript = GetComponent<Fang>();
        animationPlayer = GetComponent<FangAnimationPlay>();
        fangAudio = GetComponents<AudioSource>();

        StopAffectByGarlic();
    }

    // Use this for initialization
    private void Start()
    {
        // Also hides the blast and garlic-eat effects. ReplayReset reuses this method to reset a
        // retry.
        StopAffectByGarlic();
        explodeFxOnFang.SetActiveRecursively(false);
        this.FxGarlicEat.FxActive = false;
    }

    //for try again
    private void ReplayReset()
    {
        this.Start();
    }

    public void ForceStopFx()
    {
        StopAffectByGarlic();
    }

    // Update is called once per frame
    private void Update()
    {
        UpdateGarlicAffect();

        if (timerForExplode > 0.0f)
        {
            timerForExplode -= Time.deltaTime;
            // The score is added once, as the timer crosses zero. The rest of this frame still
            // checks the sphere at the full end radius.
            if (timerForExplode <= 0.0f)
            {
                GameService.FangScript.AddMultiKillScore(killCounter);
                GameService.CurrentScoreManager.ShowNewScore();
            }

            // Mask for physics layer 14 only.
            int enemyLayerValue = 1 << 14;
            // The blend factor falls from 1 to 0, so the radius grows from beginExplodeRadius to
            // endExplodeRadius. With begin 2, end 10 and 3 s total, 1.5 s remaining gives a radius
            // of 6.
            float currentRadius = Mathf.Lerp(endExplodeRadius, beginExplodeRadius, timerForExplode / timeForExplode);

            Collider[] colliders = Physics.OverlapSphere(this.explodeFxOnFang.transform.position, currentRadius, enemyLayerValue);
            foreach (Collider c in colliders)
            {
                if (!effectedEnemyList.Contains(c.gameObject))
                {
                    effectedEnemyList.Add(c.gameObject);
                }
                else
                {
                    continue;
                }

                BaseEnemy enemyBase = c.gameObject.GetComponent<BaseEnemy>();
                // Fed enemies stay in the list, so they are skipped for the rest of this blast.
                if (enemyBase.FSM.CurrentStateID == StateID.BE_FED)
                {
                    continue;
                }

                bool isDead = false;
                // Enemies with maxHp of 1 or less die outright. Others take explodeDamage and die
                // only when their HP reaches zero.
                if (enemyBase.maxHp > 1)
                {
                    enemyBase.BeHit(GameService.FangScript.explodeDamage, this.gameObject);
                    if (enemyBase.CurrentHp <= 0)
                    {
                        isDead = true;
                    }
                }
                else
                {
                    isDead = true;
                }

                // Add combo
                if (ComboSystem.Instance != null)
                {
                    // Every newly touched enemy that is not fed adds one combo, even if it
                    // survives.
                    ComboSystem.Instance.AddCombo(1);
                }
                

                if (isDead)
                {
                    if (enemyBase != null)
                    {
                        enemyBase.IsDieAfterMultiKill = true;
                        enemyBase.EnemyBeKilled(this.explodeFxOnFang.transform.position, true);
                        killCounter++;

                        if (enemyBase.prefabID == BaseEnemy.PrefabID.I)
                        {
                            TaskMng.Instance.MakeProgress(ETASKTYPE.UseMultikillToKill20Preist2);
                        }
                    }

                    // Progress is reported with the running killCounter after each kill.
                    TaskMng.Instance.MakeProgress(ETASKTYPE.End3EnemiesInOneMultiKill , killCounter );
                    TaskMng.Instance.MakeProgress(ETASKTYPE.KillNByOneMultikill, killCounter );
                }

            }
        }
    }

    public void TriggerItem( DropItem.DropItemType itemType )
    {
        //保存当前道具类型
        var saveType = this.ownItemType;
        //将要触发的道具类型暂存
        this.ownItemType = itemType;
        //触发道具
        this.TriggerItem();
        //恢复保存的道具类型
        this.ownItemType = saveType;
    }

    public void TriggerItem(ConsumeItemType itemType)
    {
        // A fresh list lets enemies hit by an earlier blast be hit again.
        effectedEnemyList = new List<GameObject>();
        Fang fang = GameService.FangScript;
        Vector3 itemPos = fang.transform.position;
        
        switch (itemType)
        {
            // Armor and Immunity share this branch: both end garlic and any dash stun.
            case ConsumeItemType.Armor:
            case ConsumeItemType.Immunity:
                StopAffectByGarlic();
                if (fang.IsInDashStun)
                {
                    fang.StopDashStun();
                }
                NGUITools.PlaySound(this.clipImmunity);
                
                break;
            case ConsumeItemType.SleepingBomb:
                // Cleared before the throw, so this task counts enemies slept by a single potion.
                TaskMng.Instance.ClearProgress(ETASKTYPE.SleepNEnemiesByUsingOneSleepingPotion);
                NGUITools.PlaySound(this.clipSleepingPotion);
                ThrowSleepingBomb();
                break;
            case ConsumeItemType.MultiKill:
                NGUITools.PlaySound(clipMultiKill);
                TriggerScopeExplode(itemPos);
                break;
            default:break;
        }
    }

    public void TriggerItem()
    {
        effectedEnemyList = new List<GameObject>();
        Fang fang = GameService.FangScript;
        Vector3 itemPos = fang.transform.position;

        switch (ownItemType)
        {
            case DropItem.DropItemType.Garlic:
                {
                    // While Fang is immune, garlic has no effect at all: no sound and no timer.
                    if ( fang.IsImmunity )
                        break;

                    fangAudio[0].PlayOneShot(itemClip[1]);
                    fangAudio[0].PlayOneShot(itemClip[2]);
                    StartAffectByGarlic();
                }
                break;
            case DropItem.DropItemType.SleepPotion:
                NGUITools.PlaySound(this.clipSleepingPotion);
                ThrowSleepingBomb();
                break;
            case DropItem.DropItemType.ScopeBomb:
                NGUITools.PlaySound(clipMultiKill);
                TriggerScopeExplode(itemPos);
                break;
            // Any other stored type, including one never set, is only logged.
            default:
                Debug.LogError("UnProcessed drop item type : " + ownItemType.ToString());
                break;
        }
    }

    public void ThrowSleepingBomb()
    {
        GameService.FangScript.OnThrowBombEnd();
        bombController.SendMessage("DoStart");
    }

    private void UpdateGarlicAffect()
    {
        if (timerForGarlicAffect <= 0.0f)
        {
            return;
        }

        timerForGarlicAffect -= Time.deltaTime;
        if (timerForGarlicAffect <= 0.0f)
        {
            StopAffectByGarlic();
        }
        else
        {
            // Damage scales with deltaTime, so garlicDamage is per second. With damage 1 over 5 s,
            // about 5 HP is drained.
            fangScript.DecreaseHP( BaseEnemy.PrefabID.UNKNOW, garlicDamage * Time.deltaTime, true, false, false, false, false, -1, false);
        }
    }

    private void StartAffectByGarlic()
    {
        // Max refills the timer to the full duration without stacking. With 2 s left and a 5 s
        // duration, it becomes 5 s, not 7.
        timerForGarlicAffect = Mathf.Max(timerForGarlicAffect, timeForGarlicAffect);
        FxGarlic.FxActive = true;
        if (GameService.FangScript)
            GameService.FangScript.ToggleGarlicLineVfx(true);
        FxGarlicEat.FxActive = true;        
        fangAudio[3].loop = true;
        fangAudio[3].clip = itemClip[5];
        fangAudio[3].Play();

        GameService.FangScript.IsGarlicOn = true;

        if (null != ComboSystem.Instance && false == GameService.FangScript.IsImmunity)
        {
            ComboSystem.Instance.ClearAll();
        }
		
        RatingSystem.Instance.OnHit();
    }

    // if force = true , use timeForGarlicAffect == 0 to make it stopped
    public void StopAffectByGarlic( bool force = true )
    {
        // With force false, the call does nothing when garlic is not active.
        if (!force && this.timerForGarlicAffect <= 0.0f)
        {
            return;
        }

        timerForGarlicAffect = 0.0f;
        this.FxGarlic.FxActive = false;
        if (GameService.FangScript)
            GameService.FangScript.ToggleGarlicLineVfx(false);
       

        // Stops the garlic loop that StartAffectByGarlic started on source 3.
        fangAudio[3].Stop();

        if (GameService.FangScript)
            GameService.FangScript.IsGarlicOn = false;
    }

    private float originalEndExplodeRadius;
    private void TriggerScopeExplode(Vector3 itemPos)
    {
        killCounter = 0;
        // A blast started while one is running resets the kill count and the timer.
        timerForExplode = timeForExplode;
        endExplodeRadius = originalEndExplodeRadius;
        explodeFxOnFang.transform.position = itemPos;
        explodeFxOnFang.SetActiveRecursively(true);
    }

    /// <summary>
    /// Stop any multikill that are still happening. Multikill is not stopped when preust or afs is caused before fang dies
    /// </summary>
    public void StopMultiKill()
    {
        // A negative timer fails Update's greater-than-zero check, so the blast stops without
        // adding its multi-kill score.
        timerForExplode = -1.0f;
    }

    public void ReceiveAItem(DropItem.DropItemType itemType)
    {
        // Replaces any item already held and shows it in the HUD slot until TriggerItem uses it.
        ownItemType = itemType;
        IG_HUDPage.Instance.hudPanelScript.dropItemSlot.ShowDropItem( itemType );
    }
    public void ReceiveAInstantUseItem(DropItem.DropItemType itemType)
    {
        TriggerItem( itemType );
    }
}
