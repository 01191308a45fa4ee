/*
 * Cycles through a list of effect loaders, switching on one picked at random. It moves to another
 * when that one finishes or after maxTime seconds. lastId records the active entry, so the next
 * pick differs from it whenever the list has two or more entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomPlayVfx : MonoBehaviour {

	public enum PlayType{
		PARTICLESYSTEM,
		ANIMATION,
		All
	};

	public PlayType playType = PlayType.PARTICLESYSTEM;


	public List<FxInstanceLoader> listVfx;
	int lastId = -1;
	public float maxTime = 5;
	float timerOfPlay = 0;

	// Use this for initialization
	void Awake () {
		foreach (FxInstanceLoader vfx in listVfx) {
			if (vfx) {
				vfx.FxActive = false;
			}
		}
	}

	void OnEnable () {
		PickARandomVfxAndPlay ();
	}

	// Update is called once per frame
	void Update () {	
		// With All as playType, or when the entry lacks the checked component, finishing is never
		// detected and only the maxTime timer moves playback on.
		if (CheckVfxPlayFinished ()) {
			PickARandomVfxAndPlay ();
		} else {
			timerOfPlay -= Time.deltaTime;
			if(timerOfPlay < 0){
				StopCurrentVfx();
				PickARandomVfxAndPlay();
			}
		}
	}
	void StopCurrentVfx(){
		if (lastId >= 0 && lastId < listVfx.Count
		    && listVfx[lastId]) {
			listVfx[lastId].FxActive = false;
	   }

	}
	void PickARandomVfxAndPlay(){
		if (listVfx.Count >= 1) {
			int toPlayId = Random.Range(0, listVfx.Count);
			while(toPlayId == lastId && listVfx.Count >= 2){
				toPlayId = Random.Range(0, listVfx.Count);
			}
			timerOfPlay = maxTime;
			// A null entry is skipped without updating lastId, so nothing new plays until the
			// timer runs out again.
			if(listVfx[toPlayId]){
				listVfx[toPlayId].FxActive = true;
				lastId = toPlayId;
			}
        }
	}
	bool CheckVfxPlayFinished(){
		if (lastId >= 0 && lastId < listVfx.Count
		    && listVfx [lastId]) {
						switch (playType) {
						case PlayType.PARTICLESYSTEM:
							if (listVfx [lastId].InstantParticleSystem
								    && !listVfx [lastId].IsPlayingParticle ()) {
									return true;
							}
								
								break;
						case PlayType.ANIMATION:
							if (listVfx [lastId].InstantAnimation
				    && !listVfx [lastId].IsPlayingAnimation ()) {
								return true;
							}
							break;
						}
		}
		return false;
	}
}
