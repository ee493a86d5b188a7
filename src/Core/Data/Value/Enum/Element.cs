/*
 * Enum-like values for element and race. Each stores an integer and shows the name from the
 * Enumerate table when one exists, or the number as text otherwise. Overwrite takes the integer
 * from any other value, and Clone returns an independent copy.
 */
namespace Core.Data.Value.Enum
{
	/// <summary>
	/// 属性。数値を持ち、文字列はEnumerateの名前になる。
	/// </summary>
	public class Element : Object
	{
		public int value;

		public Element(int value)
		{
			this.value = value;
		}

		public override string ValueToString()
		{
			string name;
			// A value of 3 with no entry in the table shows "3".
			return Utility.Singleton<Enumerate>.Instance.Element.TryGetValue(value, out name) ? name : value.ToString();
		}

		public override int ValueToInteger()
		{
			return value;
		}

		public override void Overwrite(Object src)
		{
			// Copies only the integer from src, whatever its concrete type.
			value = src.ValueToInteger();
		}

		public override Object Clone()
		{
			return new Element(value);
		}
	}

	/// <summary>
	/// 種族。数値を持ち、文字列はEnumerateの名前になる。
	/// </summary>
	public class Race : Object
	{
		public int value;

		public Race(int value)
		{
			this.value = value;
		}

		public override string ValueToString()
		{
			string name;
			// Same lookup as Element, but in the Race table.
			return Utility.Singleton<Enumerate>.Instance.Race.TryGetValue(value, out name) ? name : value.ToString();
		}

		public override int ValueToInteger()
		{
			return value;
		}

		public override void Overwrite(Object src)
		{
			value = src.ValueToInteger();
		}

		public override Object Clone()
		{
			return new Race(value);
		}
	}
}
