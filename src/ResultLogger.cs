public static class ResultLogger
{
	/// <summary>The friends needed to unlock the level chosen on the map.</summary>
	public static int gInviteFriendsMax;
	public static bool bTestChallenge;
}
