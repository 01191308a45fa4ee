using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts._SharedData.MissionSystem
{
	/// <summary>
	/// A task of the mission table with its progress, which is kept in
	/// DataDictionary.ActiveMissionInfo, so it is saved and sent with the level results. The
	/// progress never goes past the target; a task that reached it is done.
	/// </summary>
	public class TaskDecomposer
	{
		public TaskInfo Info { get; private set; }

		public TaskDecomposer(TaskInfo info)
		{
			Info = info;
		}

		public int CurrentProgress()
		{
			ObscuredInt progress;
			DataDictionary.Instance.ActiveMissionInfo.TryGetValue(Info.TaskID, out progress);
			return progress;
		}

		public bool IsCompleted()
		{
			return CurrentProgress() >= Info.ThresholdValueForFinish;
		}

		/// <summary>
		/// The "in one ..." tasks that report their running count keep the best count; UseHpWhenHpIsN
		/// is reached by a value (the HP the potion was drunk at) at or below its target; other
		/// values add up.
		/// </summary>
		public void MakeProgress(int value)
		{
			int progress = CurrentProgress();
			switch (Info.TaskType)
			{
				case ETASKTYPE.KillNInOneDash:
				case ETASKTYPE.KillNByOneMultikill:
				case ETASKTYPE.End3EnemiesInOneMultiKill:
				case ETASKTYPE.Scare8Civlian1AtOneTime:
					progress = Math.Max(progress, value);
					break;
				case ETASKTYPE.UseHpWhenHpIsN:
					progress = value <= Info.ThresholdValueForFinish ? Info.ThresholdValueForFinish : progress;
					break;
				default:
					progress += value;
					break;
			}
			SetProgress(Math.Min(progress, Info.ThresholdValueForFinish));
		}

		public void SetProgress(int progress)
		{
			DataDictionary.Instance.ActiveMissionInfo[Info.TaskID] = progress;
		}
	}
}
