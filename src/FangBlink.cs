/*
 * Shows low-health fire effects and switches heartbeat audio from the player's HP ratio. Update
 * passes HpRatio to ModifyFireState each frame, which maps it through two thresholds to a
 * FireState. ChangeToFireState acts only on a real change, enabling the particle object whose
 * index equals the state and switching the blink sound and ambient music.
 */
using UnityEngine;

public class FangBlink : MonoBehaviour
{
    /// <summary>
    /// The integer values double as indexes into fangOnFirFx: Small is 0, Big 1, BigBlink 2, and
    /// None (-1) matches no element, so it hides them all.
    /// </summary>
    public enum FireState
	{
        None = -1,
        Small,
		Big,
		BigBlink
	}
	
    public GameObject fangObj;
    public ParticleSystem[] fangOnFirFx;
    public float smallFireLowHP = 0.7f;
    public float bigFireLowHP = 0.4f;
    public float smallFire = 0.7f;
   public float bigFire = 1.5f;
	FireState playFireState = FireState.None;
    private ParticleSystem frontFFire;
    private ParticleSystem backLFFire;
    private ParticleSystem backRFFire;
    
	private AudioSource blinkAudio;
	public AudioClip[] blinkClip;

	private void Awake()
	{
		// playFireState starts as None, so this call disables every fire effect at start.
		blinkAudio = audio;
        ActiveOnFireFx((int)playFireState);
	}
	
	private void ChangeToFireState(FireState fireState)
	{
		// Returning on an unchanged state means the sound and music calls run only on transitions,
		// not every frame.
		if (fireState == playFireState) return;
		
		playFireState = fireState;
        ActiveOnFireFx((int)playFireState);
		switch (playFireState)
		{
			case FireState.None:
			case FireState.Small:
			case FireState.Big:
				if (blinkAudio.isPlaying)
				{
					blinkAudio.Stop();
				}
				GameService.SoundManager.SetHeartBeat(false);
				GameService.SoundManager.PlayNormalAmbientMusic(false, true);
				break;
			case FireState.BigBlink:
				if (!blinkAudio.isPlaying)
				{
					// The first clip loops until a lower state stops it; blinkClip needs at least
					// one entry.
					blinkAudio.clip = blinkClip[0];
					blinkAudio.loop = true;
					blinkAudio.Play();
				}
				GameService.SoundManager.SetHeartBeat(true);
				GameService.SoundManager.PlayHeartBeatAmbientMusic();
				break;
		}
	}

    /// <summary>
    /// Enables only the element at fxId and disables the rest; an id outside the array, such as -1,
    /// disables all of them.
    /// </summary>
    private void ActiveOnFireFx(int fxId)
    {
        for (int i = 0; i < fangOnFirFx.Length; i++)
        {
            if (i == fxId)
                fangOnFirFx[i].gameObject.active = true;
            else
                fangOnFirFx[i].gameObject.active = false;
        }

    }

	private void ModifyFireState(float nowHP)
	{
		
		// During a tutorial that should not show low health, the state is forced to None whatever
		// the HP.
		if (GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow && !GameService.InstanceTutorialFlow.ShouldShowLowHealth())
		{
			ChangeToFireState(FireState.None);
			return;
		}
		if (nowHP >= 1f)
		{
			ChangeToFireState(FireState.None);
			return;
		}
		// With the defaults 0.7 and 0.4, a ratio of 0.8 gives Small, 0.5 gives Big and 0.3 gives
		// BigBlink.
		if (nowHP >= smallFireLowHP && nowHP < 1f)
		{
			ChangeToFireState (FireState.Small);
			return;
		}
		if (nowHP >= bigFireLowHP && nowHP < smallFireLowHP)
		{
			ChangeToFireState(FireState.Big);
			return;
		}
		if (nowHP < bigFireLowHP)
		{
            // When dead, the fire effects are hidden without changing playFireState, so the blink
            // sound and music are not touched.
            if (!GameService.FangScript.IsDead(true))
                ChangeToFireState(FireState.BigBlink);
            else
                ActiveOnFireFx(-1);

            return;
		}
	}

	private void Update()
	{
		ModifyFireState(GameService.FangScript.HpRatio);
	}
	
}
