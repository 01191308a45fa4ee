public static class NPCLayerDefinition
{
	/// <summary>The layers that block an enemy's way and sight: walls, doors and outside walls.</summary>
	public const int WALL_OBSTACLE_MASK = 1 << (int)PathfindingMap.UserLayer.Walls | 1 << (int)PathfindingMap.UserLayer.Door | 1 << (int)PathfindingMap.UserLayer.WallsOutside;
}
