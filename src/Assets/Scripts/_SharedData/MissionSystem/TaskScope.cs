namespace Assets.Scripts._SharedData.MissionSystem
{
	/// <summary>What a task's progress counts up; TaskMng.ClearLvProgress restarts the first two.</summary>
	public enum TaskScope
	{
		/// <summary>The target is reached in one go: one dash, one multi-kill, one potion, ...</summary>
		Once,
		/// <summary>The target is reached within one night.</summary>
		Single,
		/// <summary>Progress adds up over all the nights played.</summary>
		InGame,
	}
}
