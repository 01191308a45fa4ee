// Stand-in for the Tapjoy SDK's plugin: ShowOffers opens the offer wall, whose offers the player completes
// for a reward that the SDK then reports through the callback given. No offer is ever completed here: the
// callback is never called.
using System;

public static class TapjoyPlugin
{
	public static void ShowOffers(Action offerCompleted)
	{
	}
}
