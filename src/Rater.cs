/*
 * Tracks one rating category's score during a night and decides whether the player earned it.
 * Reset takes the target from RatingData or shared score data and picks a judgment rule for the
 * category. AddScore then folds in each new value and reports whether the goal is met and whether
 * the one-time UI notice should fire. In tutorial mode IsGetYES always returns true.
 */
using UnityEngine;

///////////////////////////////////////////////////////////
///                        Rater                        ///
///////////////////////////////////////////////////////////


// Helper class for rater
public class Rater {
	
	public enum JudgmentType{
		MoreToWin,
		MoreToLose,
		LowestToLose,
	};
	
	public RatingSystem.RatingType type;
	public JudgmentType judgmentType;
	public float currentScore;
	public float scoreForYES;
	public float scoreForUI;
	public bool hasShowUI;
	
	public Rater(RatingSystem.RatingType toType){
		this.type = toType;
	}
	public void Reset(RatingData.RatingDataNight data){
		
		// currentScore starts at 1 for TimeCost, for LowestHp, and for VipHealth under the new
		// score, so LowestToLose keeps the lowest fraction seen from there.
		this.currentScore = 0f;
		this.hasShowUI = false;
		
		if (this.type == RatingSystem.RatingType.killNumber) {
			scoreForYES = (float)data.killNumber;
			judgmentType = JudgmentType.MoreToWin;
		} else if (type == RatingSystem.RatingType.TimeCost) {
			currentScore = 1.0f;
			judgmentType = JudgmentType.MoreToLose;
		} else if (type == RatingSystem.RatingType.AwsomeKill) {
			this.scoreForYES = (float)data.awsomeKill;
			judgmentType = JudgmentType.MoreToWin;
		} else if (type == RatingSystem.RatingType.HitNum) {
			this.scoreForYES = (float)data.hitTimes;
            
            if(GameConfiguration.useNewLLLScore)
            {
                scoreForYES = 0;
            }
			judgmentType = JudgmentType.MoreToLose;
		} else if (type == RatingSystem.RatingType.VipHealth) {
            
            if(GameConfiguration.useNewLLLScore)
            {
                currentScore = 1.0f;
			    scoreForYES = SharedDataBase.Instance.scoreData.hpPercentOfVipHp;
                
                judgmentType = Rater.JudgmentType.LowestToLose;
            }else{
                this.scoreForYES = (float)data.awsomeKill;
                judgmentType = JudgmentType.MoreToWin;
            }
		} else if (type == RatingSystem.RatingType.LowestHp) {
            currentScore = 1f;
			scoreForYES = SharedDataBase.Instance.scoreData.hpPercentOfLowestHp;
			judgmentType = JudgmentType.LowestToLose;
		} else if (type == RatingSystem.RatingType.HitByFire) {
			scoreForYES = 0f;
			judgmentType = JudgmentType.MoreToLose;
		} else if (type == RatingSystem.RatingType.KillInLight) {
			scoreForYES = SharedDataBase.Instance.scoreData.killPercentOfKillInLight;
			judgmentType = JudgmentType.MoreToWin;
		} else {
			this.scoreForYES = 9999999f;
			judgmentType = JudgmentType.MoreToWin;
		}
	}
	public void AddScore(float score, out bool getYES, out bool showUI){
		
		// LowestToLose keeps the minimum seen, VipHealth and KillInLight take the latest value,
		// and every other type accumulates. For example, LowestHp scores of 0.8 then 0.5 leave
		// 0.5.
		if (this.judgmentType == JudgmentType.LowestToLose) {
			this.currentScore = Mathf.Min (this.currentScore, score);
		} else if (this.type == RatingSystem.RatingType.VipHealth || this.type == RatingSystem.RatingType.KillInLight){
			this.currentScore = score;
		}else {
			this.currentScore += score;
		}
		// IsGetYES gets inGame true here, so outside tutorial mode only MoreToWin can report YES
		// during play. The other rules need a call with false.
		getYES = this.IsGetYES (true);
		showUI = this.IsShowUI ();
        if(showUI){
            
        }
        if(getYES){
            
        }
    }

	public bool IsGetYES(bool inGame){
		bool hasGetYES = false;
        if(this.judgmentType == JudgmentType.MoreToWin){
            // The 0.00001 slack absorbs float rounding, e.g. a target of 3 is met by 2.999995.
            if(this.currentScore + 0.00001f >= this.scoreForYES){
                hasGetYES = true;
            }
        }else if(this.judgmentType == JudgmentType.MoreToLose){
            if(this.currentScore <= this.scoreForYES + 0.00001f && !inGame){
                hasGetYES = true;
            }
        }else if(this.judgmentType == JudgmentType.LowestToLose){        
            if(this.currentScore+ 0.00001f >= this.scoreForYES && !inGame){
                hasGetYES = true;
            }
        }
        
        if(GameConfiguration.isTutorialMode){
            return true;
        }

		return hasGetYES;
	}

	/// <summary>
	/// Fires at most once per Reset through hasShowUI. scoreForUI is not set in this class, so it
	/// stays 0 unless assigned from outside.
	/// </summary>
	public bool IsShowUI(){
		bool ifShowUI = false;
        if(this.judgmentType == JudgmentType.MoreToWin){
            
                if(this.currentScore+ 0.00001f >= this.scoreForUI && !this.hasShowUI) {
				ifShowUI = true;
				this.hasShowUI = true;
			}
        }else if(this.judgmentType == JudgmentType.MoreToLose){
            if(this.currentScore+ 0.00001f >= this.scoreForUI && !this.hasShowUI) {
				ifShowUI = true;
				this.hasShowUI = true;
			}
        }else if(judgmentType == JudgmentType.LowestToLose){
            // For LowestToLose the notice fires once the running minimum falls to scoreForUI or
            // below.
            if(this.currentScore <= this.scoreForUI + 0.00001f && !this.hasShowUI) {
				ifShowUI = true;
				this.hasShowUI = true;
			}
        }
		return ifShowUI;
	}
	
}
