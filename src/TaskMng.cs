using System;
using System.Collections.Generic;
using Assets.Scripts._SharedData.MissionSystem;

/// <summary>
/// Plays the mission table (SharedDataBase's tasks). Each TaskInfo.Categories is a sequence: its
/// open task is its first task not closed yet, shown once the level progress reaches the task's
/// unlock level. Game events count toward the open tasks of their type; closing a done task pays
/// its reward and opens the next task of its sequence.
/// </summary>
public class TaskMng
{
	private static TaskMng instance;

	public static TaskMng Instance
	{
		get { return instance ?? (instance = new TaskMng()); }
	}

	private readonly List<TaskDecomposer> tasks = new List<TaskDecomposer>();

	/// <summary>Tasks done in play whose tip the HUD has not shown yet.</summary>
	private readonly List<int> completedTaskIDsToShow = new List<int>();

	public void Init()
	{
		tasks.Clear();
		foreach (TaskInfo info in SharedDataBase.Instance.tasks.Objectives)
		{
			tasks.Add(new TaskDecomposer(info));
		}
		completedTaskIDsToShow.Clear();
	}

	/// <summary>
	/// The open task of each category in category order, null for a category with none open; with
	/// withoutEmptySlots the nulls are left out.
	/// </summary>
	public List<TaskDecomposer> GetCurrentTasks(bool withoutEmptySlots = false)
	{
		List<TaskDecomposer> currentTasks = new List<TaskDecomposer>();
		foreach (TaskInfo.Categories category in Enum.GetValues(typeof(TaskInfo.Categories)))
		{
			TaskDecomposer task = GetOpenTask(category);
			if (task != null || !withoutEmptySlots)
			{
				currentTasks.Add(task);
			}
		}
		return currentTasks;
	}

	public TaskDecomposer GetTaskInfo(int taskID)
	{
		return tasks.Find(task => task.Info.TaskID == taskID);
	}

	public bool IsAnyCompletedTask()
	{
		return GetCurrentTasks(true).Exists(task => task.IsCompleted());
	}

	/// <summary>Counts value toward the open, unfinished tasks of this type; the HUD shows the tasks this finishes.</summary>
	public void MakeProgress(ETASKTYPE type, int value = 1)
	{
		foreach (TaskDecomposer task in GetCurrentTasks(true))
		{
			if (task.Info.TaskType == type && !task.IsCompleted())
			{
				task.MakeProgress(value);
				if (task.IsCompleted())
				{
					completedTaskIDsToShow.Add(task.Info.TaskID);
				}
			}
		}
		if (completedTaskIDsToShow.Count > 0 && IG_HUDPage.Instance != null)
		{
			IG_HUDPage.Instance.hudPanelScript.ShowTaskCompletedTips(completedTaskIDsToShow);
			completedTaskIDsToShow.Clear();
		}
	}

	/// <summary>Starts the unfinished open tasks of this type from 0 again.</summary>
	public void ClearProgress(ETASKTYPE type)
	{
		foreach (TaskDecomposer task in GetCurrentTasks(true))
		{
			if (task.Info.TaskType == type && !task.IsCompleted())
			{
				task.SetProgress(0);
			}
		}
	}

	/// <summary>Starts the unfinished open tasks that count within one go or one night from 0 again.</summary>
	public void ClearLvProgress()
	{
		foreach (TaskDecomposer task in GetCurrentTasks(true))
		{
			if (task.Info.TaskScope < TaskScope.InGame && !task.IsCompleted())
			{
				task.SetProgress(0);
			}
		}
	}

	/// <summary>Counts every done task as shown, so no tip for it comes up later.</summary>
	public void SetAllCompletedTaskToBeShowed()
	{
		completedTaskIDsToShow.Clear();
	}

	/// <summary>
	/// Marks an open task done without playing it (a paid skip); false when it is not open or is
	/// done already. Whether the reward is paid is decided when the task is closed (CloseTask).
	/// </summary>
	public bool ForceDone(int taskID, bool getReward)
	{
		TaskDecomposer task = GetCurrentTasks(true).Find(openTask => openTask.Info.TaskID == taskID);
		if (task == null || task.IsCompleted())
		{
			return false;
		}
		task.SetProgress(task.Info.ThresholdValueForFinish);
		return true;
	}

	/// <summary>
	/// Closes the task, paying its reward when getReward is set (green gems for a Green reward, red
	/// gems for the rest, as the board shows them), and saves. True when its sequence has a next
	/// task open now.
	/// </summary>
	public bool CloseTask(int taskID, bool getReward)
	{
		TaskDecomposer task = GetTaskInfo(taskID);
		if (getReward)
		{
			if (task.Info.Reward.RewardType == ConsumeItemType.Green)
			{
				DataDictionary.Instance.AddGreenGem(task.Info.Reward.Count);
			}
			else
			{
				DataDictionary.Instance.AddRedGem(task.Info.Reward.Count);
			}
		}
		DataDictionary.Instance.ActiveMissionInfo.Remove(taskID);
		DataDictionary.Instance.FinishedMissionID.Add(taskID);
		SaveAndLoad.DoSave();
		return GetOpenTask(task.Info.TaskCategory) != null;
	}

	private TaskDecomposer GetOpenTask(TaskInfo.Categories category)
	{
		TaskDecomposer task = tasks.Find(candidate => candidate.Info.TaskCategory == category && !DataDictionary.Instance.FinishedMissionID.Contains(candidate.Info.TaskID));
		return task != null && task.Info.MinimumLevelForUnLockTask <= DataDictionary.Instance.GlobleLevelProgress ? task : null;
	}
}
