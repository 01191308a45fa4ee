// Stand-in for the Anti-Cheat Toolkit's ObscuredString (CodeStage.AntiCheat.ObscuredTypes): a string that
// converts to and from string both ways (null stays null) and compares by value. It keeps the plain
// text; nothing is obscured in memory.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		private readonly string value;

		private ObscuredString(string value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredString(string value)
		{
			return value == null ? null : new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString value)
		{
			return ReferenceEquals(value, null) ? null : value.value;
		}

		public static bool operator ==(ObscuredString a, ObscuredString b)
		{
			return (string)a == (string)b;
		}

		public static bool operator !=(ObscuredString a, ObscuredString b)
		{
			return (string)a != (string)b;
		}

		public override bool Equals(object obj)
		{
			ObscuredString other = obj as ObscuredString;
			return !ReferenceEquals(other, null) && other.value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public override string ToString()
		{
			return value;
		}
	}
}
