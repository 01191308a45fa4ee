using System.Collections.Generic;

/// <summary>
/// The gem shop's packs (PurchaseDataConverter fills Info): the Purchase packs, bought with real
/// money, come first, then the Exchange packs, bought with green gems.
/// </summary>
public class PurchaseData : IData
{
	public List<PurchaseInfo> Info = new List<PurchaseInfo>();

	/// <summary>
	/// In the Apple store each pack gives what the column of this build's store says instead of
	/// the general Reward.
	/// </summary>
	public void ConfigAccordingToPlatform()
	{
		if (BasePaymentsService.CurIapPlatform != IapPlatform.Apple)
		{
			return;
		}
		foreach (PurchaseInfo info in Info)
		{
			switch ((ChannelSymbol)ChannelID.Get())
			{
				case ChannelSymbol.IOS_PELNORIA_ENTERPRISE:
					info.Reward = info.RewardAppleEnterprise;
					break;
				case ChannelSymbol.IOS_SOLTEBEX_DISTRIBUTION:
					info.Reward = info.RewardAppleAu;
					break;
				default:
					info.Reward = info.RewardAppleCn;
					break;
			}
		}
	}
}

public class PurchaseInfo
{
	public enum TransactionType
	{
		Purchase,
		Exchange,
	}

	public TransactionType TAType;
	public double Cost;
	public double Reward;
	public double RewardAppleCn;
	public double RewardAppleAu;
	public double RewardAppleEnterprise;
}
