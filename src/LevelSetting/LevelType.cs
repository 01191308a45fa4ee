namespace LevelSetting
{
	public enum LevelType
	{
		/// <summary>The story nights of the main map: LevelData calls them MainMap, the screens Story.</summary>
		Story,
		MainMap = Story,
		Survival,
	}
}
