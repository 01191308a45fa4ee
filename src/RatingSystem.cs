/*
 * Tracks per-night combat statistics and feeds them into one Rater per RatingType, turning game
 * events into scores and a star result. Event methods such as OnKillEnemy or OnHit update the
 * shared RatingNumerical counters and pass a score to a Rater through RaterAddScore, which queues
 * raters that ask for an encouragement banner; Update then shows queued banners through the HUD.
 * Start must run before events arrive, since it loads the night's RatingData into each rater, and
 * GetResultRating reads the same data.
 */
using UnityEngine;
using System.Collections.Generic;

public class RatingSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so whichever instance awakes last is the one other code reaches.
    /// </summary>
    public static RatingSystem Instance;

    private RatingData.RatingDataNight currentNightData;


    private Rater raterKillNumber = new Rater(RatingType.killNumber);
    private Rater raterTimeCost = new Rater(RatingType.TimeCost);
    private Rater raterAwsomeKill = new Rater(RatingType.AwsomeKill);
    private Rater raterVipHealth = new Rater(RatingType.VipHealth);
    private Rater raterHitNum = new Rater(RatingType.HitNum);
    private Rater raterLowestHp = new Rater(RatingType.LowestHp);
    private Rater raterHitByFire = new Rater(RatingType.HitByFire);
    private Rater raterKillInLight = new Rater(RatingType.KillInLight);
    private RatingNumerical ratingNumerical = new RatingNumerical();

    public Rater IRaterKillNumber { get { return raterKillNumber; } }
    public Rater IRaterAwsomeKill { get { return raterAwsomeKill; } }
    public Rater IRaterVipHealth { get { return raterVipHealth; } }
    public Rater IRaterTimeCost { get { return raterTimeCost; } }
    public Rater IRaterHitNum { get { return raterHitNum; } }
    public Rater IRaterLowestHp { get { return raterLowestHp; } }
    public Rater IRaterHitByFire { get { return raterHitByFire; } }
    public Rater IRaterKillInLight { get { return raterKillInLight; } }
    public RatingNumerical IRatingNumerical { get { return ratingNumerical; } }


    /// <summary>
    /// The three raters whose YES result each adds one star when the score-threshold mode is off.
    /// </summary>
    public Rater[] raterList { get; set; }


    #region for UI
    /// <summary>
    /// First-in, first-out queue of raters waiting to show their banner; a rater appears at most
    /// once at a time.
    /// </summary>
    private List<Rater> listForUI = new List<Rater>();
    private float timerForUI;
    private float intervalForUI = 5.0f;
    #endregion


    public enum RatingType
    {
        killNumber=0,
        TimeCost,
        AwsomeKill,
        HitNum,
        VipHealth,
        LowestHp,
        HitByFire,
        KillInLight,
        /// <summary>
        /// Count of the real rating types, kept last so it equals their number.
        /// </summary>
        MAXCOUNT
    }


    public class RatingNumerical
    {
        public int killNumber;
        public int killNumberInLight;
        public int doubleKill;
        public int tripleKill;
        public int awesomeKill;
        public int stealthKill;
        public int timeCost;
        public int hitNum;



        public void Reset()
        {
            killNumber = 0;
            killNumberInLight = 0;
            doubleKill = 0;
            tripleKill = 0;
            awesomeKill = 0;
            timeCost = 0;
            hitNum = 0;
            stealthKill = 0;
        }

        /// <summary>
        /// Double kills are counted separately but do not add to this total.
        /// </summary>
        public int comboKills { get { return tripleKill + awesomeKill; } }
    }


 
    void Awake()
    {
        Instance = this;
        // Filled with placeholders so the array is never null; Start assigns the real choice.
        raterList = new Rater[3];
        raterList[0] = raterKillNumber;
        raterList[1] = raterKillNumber;
        raterList[2] = raterKillNumber;
    }


    void Start()
    {
        currentNightData = GameConfiguration.ratingDataNight;
        raterKillNumber.Reset(currentNightData);
        raterTimeCost.Reset(currentNightData);
        raterAwsomeKill.Reset(currentNightData);
        raterVipHealth.Reset(currentNightData);
        raterHitNum.Reset(currentNightData);
        raterLowestHp.Reset(currentNightData);
        raterHitByFire.Reset(currentNightData);
        raterKillInLight.Reset(currentNightData);
        ratingNumerical.Reset();

        //for UI
        listForUI.Clear();
        timerForUI = -1.0f;

        raterList[0] = raterKillNumber;
        raterList[1] = raterAwsomeKill;
        raterList[2] = raterHitNum;
        // In VIP-defence levels the second star comes from VIP health instead of awesome kills.
        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip) ||
            WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2))
        {
            raterList[1] = raterVipHealth;
        }
    }
    /// <summary>
    /// Replaying re-runs Start, so all raters, counters and the banner queue return to their
    /// night-start state.
    /// </summary>
    private void ReplayReset()
    {
        Start();
    }


    void Update()
    {
        timerForUI -= Time.deltaTime;
        // The timer starts at -1, so a queued banner is shown on the next frame, one rater per
        // frame.
        if (timerForUI < 0 && listForUI.Count > 0)
        {
            Rater rater = listForUI[0];
            DisplayUI(rater);
            listForUI.RemoveAt(0);
        }
    }

    public int GetResultRating(float score)
    {
        int result = 0;

        // Score mode picks the highest threshold reached, e.g. with thresholds 100, 200, 300 a
        // score of 250 gives 2; below the lowest it stays 0.
        if (GameConfiguration.useNewLLLScore)
        {
            if (score >= currentNightData.reward.scoreForThreeYes)
                result = 3;
            else if (score >= currentNightData.reward.scoreForTwoYes)
                result = 2;
            else if (score >= currentNightData.reward.scoreForOneYes)
                result = 1;
        }
        else
        {
            if (raterList[0].IsGetYES(false)) result++;
            if (raterList[1].IsGetYES(false)) result++;
            if (raterList[2].IsGetYES(false)) result++;
        }
        return result;
    }

    private void RaterAddScore(Rater rater, float score)
    {
        bool isDisplayUIBegin = false;
        bool isDisplayUI = false;
        rater.AddScore(score, out isDisplayUIBegin, out isDisplayUI);
        // Only raters that report a display request are queued, and a rater already waiting is not
        // added twice.
        if (isDisplayUI && !listForUI.Contains(rater))
        {
            listForUI.Add(rater);
        }
    }


    /// <summary>
    /// Clears only hit-related ratings; kill and time ratings keep their progress.
    /// </summary>
    public void ResetHitTimes()
    {
        ratingNumerical.hitNum = 0;
        raterVipHealth.Reset(currentNightData);
        raterHitNum.Reset(currentNightData);
        raterHitByFire.Reset(currentNightData);
    }


    public void OnHit()
    {
        ratingNumerical.hitNum++;
        RaterAddScore(raterHitNum, 1.0f);
    }
    public void OnKillEnemy(int num)
    {
        ratingNumerical.killNumber++;
        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.Fog) 
            || WiningConditionManager.IsInLevelEndType(WiningConditionType.LimitVisiblity))
        {
            if (LimitVisiblity2Fog.IsInLight)
            {
                ratingNumerical.killNumberInLight++;
            }
        }
        // killNumber was just incremented, so the divisor is at least 1; e.g. 2 of 4 kills in
        // light gives 0.5. Outside fog levels the ratio stays 0.
        RaterAddScore(raterKillInLight, 1.0f * ratingNumerical.killNumberInLight / ratingNumerical.killNumber);
        RaterAddScore(raterKillNumber, num);
    }

    public void OnAddAwsomeKill(int killCounter)
    {
        float awesomeKillRatio = 0;
        // Four or more kills and three kills both score 1.0, two kills only count a double kill
        // and score 0, and a single kill is ignored but still passes 0 to the rater.
        if (killCounter >= 4)
        {
            awesomeKillRatio = 1.0f;
            ratingNumerical.awesomeKill++;
        }
        else if (killCounter == 3)
        {
            awesomeKillRatio = 1.0f;
            ratingNumerical.tripleKill++;
        }
        else if (killCounter == 2)
        {
            ratingNumerical.doubleKill++;
        }
        RaterAddScore(raterAwsomeKill, awesomeKillRatio);
    }

    public void OnVipHealthChange(float health)
    {
        RaterAddScore(raterVipHealth, health);
    }

    public void OnLostHealth(float hpRatio)
    {
        RaterAddScore(raterLowestHp, hpRatio);
    }

    public void OnHitByFire(float amount)
    {
        RaterAddScore(raterHitByFire, amount);
    }




    private void DisplayUI(Rater rater)
    {
        RatingType type = rater.type;
        // Shows the banner chosen by the rater's type on the HUD panel.
        IG_HUDPage.Instance.hudPanelScript.ShowRatingEncourageUI(type);
    }
}
