/*
 * Receives animation events for an enemy from a child of its BaseEnemy and turns them into sounds,
 * effects and attack calls on that enemy. Each sound handler picks a random clip from its array
 * and does nothing when the array is empty. Walk events also play a voice line, with limits on how
 * often. ResetState and OnDespawn hide the priest animations and stone effects; ResetState also
 * reschedules the voice line.
 */
using UnityEngine;

public class FarmerAnimEvent : MonoBehaviour {

    //sfx
    private AudioSource farmerWalkAudio;
    public AudioClip[] farmerWalkClip;
    public AudioClip[] farmerAtkSwishClip;
    public AudioClip[] farmerAtkClip;
    public AudioClip[] farmerFallClip;
    public AudioClip[] farmerVoxClip;
    public AudioClip[] farmerFedClip;
    public AudioClip[] VoxHurtClip;

    public AudioClip[] actFarmerImpFarmer;

    private BaseEnemy enemyScript;

    public Transform neckObj;

    public Animation priestJumpIntoGround;
    public Animation priestTombstoneRise;

    public GameObject stoneVFX01;
    public GameObject stoneVFX02;

    /// <summary>
    /// The earliest time for the next voice line, 10 to 16 s after each scheduling with these
    /// defaults.
    /// </summary>
    private float nextVoxTime;
    private float minVoxIntervalTime = 10f;
    private float randomVoxTime = 6f;

	// Use this for initialization
	void Awake () {
        AutoAddReverbFilter.AddThisComponent(this.gameObject);
        // Needs a BaseEnemy on the parent and an AudioSource on this object.
        enemyScript = transform.parent.GetComponent<BaseEnemy>();
        farmerWalkAudio = this.audio;

        ResetState();
	}

    public void ResetState() {

        if (priestJumpIntoGround) {
            priestJumpIntoGround.gameObject.SetActiveRecursively(false);
        }
        if (priestTombstoneRise) {
            priestTombstoneRise.gameObject.SetActiveRecursively(false);
        }
        if (stoneVFX01) {
            stoneVFX01.active = false;
        }
        if (stoneVFX02) {
            stoneVFX02.active = false;
        }

        nextVoxTime = Time.time + minVoxIntervalTime + Random.Range(0, randomVoxTime);
    }
	
	// event reservation start at 0.1s and should/could call per 0.1s
	void PlayWalkSound() {
		// A new step clip is set only when the source is idle, so steps never cut each other off.
		if(farmerWalkClip.Length > 0) {
			int voxID = Random.Range(0, farmerWalkClip.Length);
			if(!farmerWalkAudio.isPlaying) {
				farmerWalkAudio.clip = farmerWalkClip[voxID];
				farmerWalkAudio.Play();
			}
		}

        // Voice lines play through the enemy as one-shots, and each one pushes back the next
        // allowed time.
        if (farmerVoxClip.Length > 0 && Time.time > nextVoxTime) {
            enemyScript.PlaySoundOneShot(farmerVoxClip[Random.Range(0, farmerVoxClip.Length)]);
            nextVoxTime = Time.time + minVoxIntervalTime + Random.Range(0, randomVoxTime);
        }
	}

    void StartBleeding() {
        enemyScript.PlayBleedFx(true);
    }

    void EndBleeding() {
        enemyScript.PlayBleedFx(false);
    }

    void SoundCastAttackSwish() {

        if (farmerAtkSwishClip.Length > 0){ 
            enemyScript.PlaySoundOneShot(farmerAtkSwishClip[Random.Range(0, farmerAtkSwishClip.Length)]);
        }
    }

	void CastAttack () {
        // The attack sound plays only when damage is actually cast.
        if (enemyScript.CanCastDamage ()) {
            enemyScript.CastAttackDamage ();
            if(farmerAtkClip.Length > 0) {
                enemyScript.PlaySoundOneShot(farmerAtkClip[Random.Range(0, farmerAtkClip.Length)]);
            }
		}
	}
	
	void EventOnAttackBegin () {
        if (enemyScript.CanCastAttack ()) {
			enemyScript.CastAttackFx ();
		}
	}

	//attack anim has ended. decide what to do.
	void OnAttackAnimationEnd () {
		// If the enemy still faces Fang, the attack goes on; otherwise StopAttack ends it.
		if (enemyScript.CheckLookAtFang ()) {
			//no need change anything
		} else {
			//change back to chase state
			enemyScript.StopAttack ();
		}
	}

    void SoundOnFall() {
        if (farmerFallClip.Length > 0) {
            enemyScript.PlaySoundOneShot(farmerFallClip[Random.Range(0, farmerFallClip.Length)]);
        }
    }

    void SoundOnActFarmerImpFarmer() {
        if (actFarmerImpFarmer.Length > 0) {
            enemyScript.PlaySoundOneShot(actFarmerImpFarmer[Random.Range(0, actFarmerImpFarmer.Length)]);
        }
    }

    public void OnDespawn() {
        if (priestJumpIntoGround) {
            priestJumpIntoGround.gameObject.SetActiveRecursively(false);
        }
        if (priestTombstoneRise) {
            priestTombstoneRise.gameObject.SetActiveRecursively(false);
        }
        if (stoneVFX01) {
            stoneVFX01.active = false;
        }
        if (stoneVFX02) {
            stoneVFX02.active = false;
        }
    }

    public void ShowFeedBloodFx () {
        
        // Both the neck blood and the bleeding are skipped when DisableMoreVfx is set.
        if(BaseBuildDifferenceService.DisableMoreVfx)
            return;

        enemyScript.ShowFeedBloodFx (neckObj.gameObject);
        enemyScript.PlayBleedFx(true);
    }

    void SoundOnPlayBeFed () {
        if(farmerFedClip.Length > 0) {
            enemyScript.PlaySoundOneShot(farmerFedClip[Random.Range(0, farmerFedClip.Length)]);
        }
        // Fang's feed sound plays even when no fed clips are set.
        GameService.FangScript.PlayFeedSound();
    }

    // Update is called once per frame
    void Update () {
	}

    void PlayPriestJumpIntoGround() {
        if (priestJumpIntoGround) {
            priestJumpIntoGround.gameObject.SetActiveRecursively(true);
            // Set to Once, so the jump-in plays a single time; the tombstone keeps its own wrap
            // mode.
            priestJumpIntoGround.wrapMode = WrapMode.Once;
            priestJumpIntoGround.Play();
        }
    }

    void PlayPriestTomestoneRise() {
        if (priestTombstoneRise) {
            priestTombstoneRise.gameObject.SetActiveRecursively(true);
            priestTombstoneRise.Play();
        }
    }

    void PlayStoneVFX01() {
        if (stoneVFX01) {
            stoneVFX01.active = true;
        }
    }

    void PlayStoneVFX02() {
        if (stoneVFX02) {
            stoneVFX02.active = true;
        }
    }

    void SoundVoxBeHurt() {
        if(VoxHurtClip.Length > 0) {
            enemyScript.PlaySoundOneShot(VoxHurtClip[Random.Range(0, VoxHurtClip.Length)]);
        }
    }

    void AnimationStopDie() {
        // Stops every animation on this object's Animation component.
        this.animation.Stop();
    }

    void OnAnimationFidgetEnd(){
    }

    void SoundPlayKnockDoor () {
        // Uses FangSoundItem.GetARandomClip, so knockDoor needs at least one clip.
        enemyScript.PlaySoundOneShot(enemyScript.enemyClip.knockDoor.GetARandomClip());
    }

    void VfxPlayBeHit() {
        // Activates the effect only when one is assigned.
        if(enemyScript.argueBeHit) {
            enemyScript.argueBeHit.FxActive = true;
        }
    }
}
