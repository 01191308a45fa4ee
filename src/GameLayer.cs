/// <summary>
/// Layer numbers under the names the collision scripts use; the numbers are PathfindingMap.UserLayer's.
/// </summary>
public enum GameLayer
{
	wall = (int)PathfindingMap.UserLayer.Walls,
	ground = (int)PathfindingMap.UserLayer.Ground,
	Player = (int)PathfindingMap.UserLayer.Player,
	player = (int)PathfindingMap.UserLayer.Player,
	Enemy = (int)PathfindingMap.UserLayer.Enemies,
}
