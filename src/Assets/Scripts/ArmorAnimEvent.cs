/*
 * Turns on the armor's left or right idle effect when called, skipping a missing armor or effect.
 */
using UnityEngine;

namespace Assets.Scripts{
	public class ArmorAnimEvent : MonoBehaviour {
		public ArmoScript armor;
		void FxPlayIdleL(){
			if(armor && armor.fxIdleL)
				armor.fxIdleL.FxActive = true;
		}
		void FxPlayIdleR(){
			if(armor && armor.fxIdleR)
				armor.fxIdleR.FxActive = true;
		}
	}
}
