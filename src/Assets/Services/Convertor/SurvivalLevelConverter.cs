/*
 * Builds the survival arena level table from SurvivalLevelParams rows, one ArenaLevelInfo per row
 * in list order, filling its scene, special-mode values, unlock level and display name.
 */
using UnityEngine;
using Assets.Services.Parameter;
using System.Collections.Generic;

namespace Assets.Services.Convertor{
	public static class SurvivalLevelConverter {

		public static void ToComponent (List<SurvivalLevelParams> listParams, ref LevelData.ArenaLevelInfo[] arenaLevels) {

			// The caller's array is replaced outright, so its old entries are discarded; an empty
			// list yields a zero-length array.
			arenaLevels = new LevelData.ArenaLevelInfo[listParams.Count];

			for (int i = 0; i<listParams.Count; i++) {

				arenaLevels[i] = new LevelData.ArenaLevelInfo();
				arenaLevels[i].scene.name = listParams[i].scene;
				arenaLevels[i].scene.mode = listParams[i].Mode;
				// Each scene gets a new default WiningConditionData; no winning-condition values
				// come from the row.
				arenaLevels[i].scene.winingCondition = new WiningConditionData();
				
				arenaLevels[i].modeInfo.poisonDamage = listParams[i].PoisonDamage;
				arenaLevels[i].modeInfo.poisonReward = listParams[i].PoisonReward;
				arenaLevels[i].modeInfo.limitedHpReward = listParams[i].LimitedHpReward;
				arenaLevels[i].modeInfo.limitedHp = listParams[i].LimitedHp;
				arenaLevels[i].modeInfo.lighteningCD = listParams[i].LighteningCD;
				arenaLevels[i].modeInfo.lighteningDamage = listParams[i].LighteningDamage;
				arenaLevels[i].modeInfo.lighteningReward = listParams[i].LighteningReward;
				arenaLevels[i].modeInfo.lighteningPrepareTime = listParams[i].LighteningPrepareTime;
				arenaLevels[i].modeInfo.lighteningLifeTime = listParams[i].LighteningLifeTime;
				arenaLevels[i].unlockAfterLevel = listParams[i].unlockAfterLv;
				arenaLevels[i].nameDisplayForUI = listParams[i].name;
			}
		}
	}
}
