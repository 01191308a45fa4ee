/*
 * Builds the area and scene level table and the per-night rating list from flat VitaeSettingParams
 * rows. ToComponent first counts rows per area, then creates one LevelInfo per distinct area, in
 * the order the areas first appear, with empty scene slots. It then walks the rows again, adding
 * one RatingDataNight per non-null row and calling SetSceneInfo to fill the matching scene slot.
 * Both levelInfo and ratingDatas are replaced with new objects, not merged into.
 */
using System.Collections.Generic;
using Assets.Services.Parameter;

namespace Assets.Services.Convertor{

	public static class VitaeSettingConverter {
		/// <summary>
		/// Fills the scene slot whose position, counted across all areas' scenes in order, equals
		/// the row index. idxModify starts at idxGlobal + 1 and drops by one per slot before the
		/// check. With areas of 2 and 3 scenes, row 3 starts at 4, goes 3, 2, 1, 0 and lands in the
		/// second scene of the second area. A row index past the last slot writes nothing.
		/// </summary>
		private static void SetSceneInfo (int idxGlobal, ref List<VitaeSettingParams> paramList, ref LevelData.LevelInfo[] levelInfo) {
			int idxModify = idxGlobal + 1;
			for (int idxArea=0; idxArea<levelInfo.Length; idxArea++) {
				for (int idxScene=0; idxScene<levelInfo[idxArea].scenes.Length; idxScene++) {
					idxModify --;
					if(idxModify <= 0) {
						levelInfo[idxArea].scenes[idxScene].mode = paramList[idxGlobal].Mode;
						levelInfo[idxArea].scenes[idxScene].name = paramList[idxGlobal].Scene;
						// WingType must be a WiningConditionType name; Enum.Parse throws
						// ArgumentException otherwise.
						levelInfo[idxArea].scenes[idxScene].winingCondition.type = (WiningConditionType)System.Enum.Parse(typeof(WiningConditionType), paramList[idxGlobal].WingType);
						levelInfo[idxArea].scenes[idxScene].winingCondition.timeLimit = paramList[idxGlobal].WingTimeLimit;
						levelInfo[idxArea].scenes[idxScene].winingCondition.float1 = paramList[idxGlobal].WingFloat1;
						levelInfo[idxArea].scenes[idxScene].winingCondition.float2 = paramList[idxGlobal].WingFloat2;
						levelInfo[idxArea].scenes[idxScene].winingCondition.float3 = paramList[idxGlobal].WingFloat3;
						levelInfo[idxArea].scenes[idxScene].winingCondition.float4 = paramList[idxGlobal].WingFloat4;
						levelInfo[idxArea].scenes[idxScene].winingCondition.string1 = paramList[idxGlobal].WingString1;
						levelInfo[idxArea].scenes[idxScene].payEssenceToUnlock = paramList[idxGlobal].PayEssenceToUnlock;
						return ;
					}
				}
			}
		}

		public static void ToComponent (List<VitaeSettingParams> paramList, ref List<RatingData.RatingDataNight> ratingDatas, ref LevelData.LevelInfo[] levelInfo) {
			Dictionary<string, int> areaCountMap = new Dictionary<string, int>();
			List<string> areaList = new List<string>();
			// Null rows and rows whose area is blank or whitespace are not counted, so they get no
			// scene slot.
			for (int idx=0; idx<paramList.Count; idx++) {
				if(paramList[idx] == null) continue;
				string area = paramList[idx].Area;
				if(area.Trim() == string.Empty) continue;
				// Keys match exactly, so areas that differ only in case count as separate areas.
				if(!areaCountMap.ContainsKey(area)) {
					areaCountMap.Add(area, 1);
					areaList.Add(area);
				}
				else {
					areaCountMap[area]++;
				}
			}
			levelInfo = new LevelData.LevelInfo[areaList.Count];

			for(int idxAreaList=0; idxAreaList < areaList.Count; idxAreaList++) {
				levelInfo[idxAreaList] = new LevelData.LevelInfo();

				string curArea = areaList[idxAreaList];
				levelInfo[idxAreaList].nameForDisplay = curArea;
				for(int idxParam=0; idxParam<paramList.Count; idxParam++) {
					// Area-level values come from the first row of the area, matched ignoring case
					// under the current culture.
					if(paramList[idxParam] != null && string.Compare(paramList[idxParam].Area, curArea, System.StringComparison.CurrentCultureIgnoreCase) == 0) {
						levelInfo[idxAreaList].Friendsneed = paramList[idxParam].Friendsneed;
						levelInfo[idxAreaList].TimetoWait = paramList[idxParam].TimetoWait;
						levelInfo[idxAreaList].Price = paramList[idxParam].Price;
						levelInfo[idxAreaList].smileUnlock = paramList[idxParam].SmileUnlock;
						break;
					}
				}
				
				int count = areaCountMap[curArea];
				levelInfo[idxAreaList].scenes = new LevelData.SCENEINFO[count];
				// Slots are created empty here; SetSceneInfo fills them below.
				for(int idxScene=0; idxScene<count; idxScene++) {
					levelInfo[idxAreaList].scenes[idxScene] = new LevelData.SCENEINFO();
					levelInfo[idxAreaList].scenes[idxScene].winingCondition = new WiningConditionData();
				}
			}

			ratingDatas = new List<RatingData.RatingDataNight>();
			// Rating entries follow row order and include rows with a blank area, since only null
			// rows are skipped here.
			for(int idxParam=0; idxParam<paramList.Count; idxParam++) {
				VitaeSettingParams param = paramList[idxParam];
				if(param == null) continue;
				RatingData.RatingDataNight ratingData = new RatingData.RatingDataNight();
				ratingData.reward = new RatingData.RatingDataReward();
				ratingData.specialNight = new RatingData.NightInfoEx();

				ratingData.awsomeKill = param.AwesomeKill;
				ratingData.killNumber = param.KillNumber;
				ratingData.hitTimes = param.HitTimes;
				ratingData.reward.oneYesVitae = param.OneYesVitae;
				ratingData.reward.twoYesVitae = param.TwoYesVitae;
				ratingData.reward.threeYesVitae = param.ThreeYesVitae;
				ratingData.reward.threeYesEssence = param.ThreeYesEssence;
				ratingData.specialNight.poisonDamage = param.PoisonDamage;
				ratingData.specialNight.poisonReward = param.PoisonReward;
				ratingData.specialNight.limitedHp = param.LimitedHp;
				ratingData.specialNight.limitedHpReward = param.LimitedHpReward;
				ratingData.specialNight.lighteningCD = param.LighteningCD;
				ratingData.specialNight.lighteningDamage = param.LighteningDamage;
				ratingData.specialNight.lighteningReward = param.LighteningReward;
				ratingData.specialNight.lighteningPrepareTime = param.LighteningPrepareTime;

				ratingData.reward.scoreForOneYes = param.firstSmileScore ;
				ratingData.reward.scoreForTwoYes = param.secondSmileScore;
				ratingData.reward.scoreForThreeYes = param.thirdSmileScore;
				ratingData.reward.scoreForBonus = param.ScoreForBonus;
				ratingData.reward.regularRewardVitae = param.RegularRewardVitae;
				ratingDatas.Add(ratingData);

				//set scene info
				SetSceneInfo(idxParam, ref paramList, ref levelInfo);
			}
		}
	}
}
