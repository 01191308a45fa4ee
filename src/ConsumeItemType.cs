/// <summary>
/// Item and reward ids, as the item table, the payments and the saves number them. Several names
/// stand for one id: the older in-game names share the id of the item they became, and the slot
/// purchases share the ids their payments are verified under.
/// </summary>
public enum ConsumeItemType
{
	SLOT_INFO_NOT_AVAILABLE = -2,
	SLOT_INFO_NONE = -1,

	// the consumable items of the item table, below Max
	ConsumeItem_Gain = 0,
	ITEM_TYPE_HP_UP = ConsumeItem_Gain,
	ConsumeItem_Immunity1 = 1,
	Armor = ConsumeItem_Immunity1,
	BoostFree = 2,
	BackOneStepOnce = 3,
	ConsumeItem_Immunity2 = 4,
	Immunity = ConsumeItem_Immunity2,
	ConsumeItem_AttackRange1 = 5,
	MultiKill = ConsumeItem_AttackRange1,
	MultiplierKill = ConsumeItem_AttackRange1,
	ConsumeItem_AttackRange2 = 6,
	SleepingBomb = ConsumeItem_AttackRange2,
	ConsumeItem_Sandglass = 7,
	ConsumeItem_Regeneration = 8,
	EnergyOnce = 9,
	ItemLanSlot1 = EnergyOnce,
	InvincibleOnce = 10,
	ItemLanSlot2 = InvincibleOnce,
	MagnetOnce = 11,
	ITEM_DASH = 12,
	ITEM_EXTRALIFE = 13,
	ITEM_DOUBLE_SCORE = MultiplierKill,
	AddTime = 15,
	CallThunder = 16,
	Invincibility = 17,
	SpeedItem = 18,
	UnLimitBullet = 19,
	Max = 20,

	// rewards that are not items
	Red = 21,
	Green = 22,
	_501_playerLevel = 501,
	PayEssence_BridgeMap_13_UnlockOnce = 505,
	PayEssence_LevelMap_1_UnlockOnce = 506,
	Card_Monthly_New = 601,
	Card_Monthly_New_AG218055 = 602,
	CrystalRewardNew_BaseValue = 1000,
	CrystalRewardNew_Add_10 = 1001,
	CrystalRewardNew_Add_20 = 1002,
	CrystalRewardNew_Add_30 = 1003,
	CrystalRewardNew_Add_50 = 1004,
}
