/// <summary>A minion caught or used in the current game (see GameConfiguration).</summary>
public class MinionInfo
{
}
