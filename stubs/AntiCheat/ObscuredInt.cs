// Stand-in for the Anti-Cheat Toolkit's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int that
// converts to and from int both ways, so arithmetic, ++/-- and comparisons work as on int. It keeps the
// plain value; nothing is obscured in memory.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		private readonly int value;

		private ObscuredInt(int value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt && ((ObscuredInt)obj).value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
