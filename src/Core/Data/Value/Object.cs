/*
 * Defines the value nodes of the data tree. Every value can be read as text, and the base integer,
 * float and boolean readings parse that text, while Integer and Buff store an int and build their
 * text from it. Overwrite changes content in place, so everyone holding the reference sees the new
 * value. Increment and the minus operator are built on these readings, and Create builds a value
 * from a type name and default text.
 */
using System.Globalization;

namespace Core.Data.Value
{
	/// <summary>
	/// データツリーの値。文字列・整数などへ変換して読む。
	/// </summary>
	public abstract class Object
	{
		public abstract string ValueToString();

		/// <summary>
		/// Parses the text with the invariant culture; when parsing fails TryParse leaves 0, so
		/// "abc" or null text reads as 0.
		/// </summary>
		public virtual int ValueToInteger()
		{
			int v;
			int.TryParse(ValueToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
			return v;
		}

		public virtual float ValueToFloat()
		{
			float v;
			float.TryParse(ValueToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
			return v;
		}

		/// <summary>
		/// Accepts "true" or "false" in any case and otherwise falls back to the integer reading:
		/// "2" is true, while "0" and unparsable text are false.
		/// </summary>
		public virtual bool ValueToBoolean()
		{
			bool v;
			if (bool.TryParse(ValueToString(), out v))
			{
				return v;
			}
			return ValueToInteger() != 0;
		}

		/// <summary>
		/// 他の値の中身で上書きする（参照はそのまま）
		/// </summary>
		public abstract void Overwrite(Object src);

		public virtual void Increment()
		{
			// Goes through Overwrite so each type keeps its own rule: a Buff with master 5 and
			// offset 0 ends with master 5 and offset 1.
			Overwrite(new Integer(ValueToInteger() + 1));
		}

		/// <summary>
		/// 同じ型・同じ中身の新しい値
		/// </summary>
		public abstract Object Clone();

		public static Object operator -(Object a, Object b)
		{
			return new Integer(a.ValueToInteger() - b.ValueToInteger());
		}

		public override string ToString()
		{
			return ValueToString();
		}

		/// <summary>
		/// 型名と既定の文字列から値を作る
		/// </summary>
		public static Object Create(string typeName, string text)
		{
			switch (typeName)
			{
				case "int":
				case "Integer":
					return new Integer(new String(text).ValueToInteger());
				case "Buff":
					return new Buff { MasterValue = new String(text).ValueToInteger() };
				case "Element":
					return new Enum.Element(new String(text).ValueToInteger());
				case "Race":
					return new Enum.Race(new String(text).ValueToInteger());
				default:
					return new String(text ?? string.Empty);
			}
		}
	}

	public class String : Object
	{
		private string value;

		public String(string value)
		{
			this.value = value;
		}

		public override string ValueToString()
		{
			return value;
		}

		public override void Overwrite(Object src)
		{
			value = src.ValueToString();
		}

		public override Object Clone()
		{
			return new String(value);
		}
	}

	public class Integer : Object
	{
		protected int value;

		public Integer(int value)
		{
			this.value = value;
		}

		public override string ValueToString()
		{
			// Goes through the virtual ValueToInteger, so a Buff's text includes its offset.
			return ValueToInteger().ToString(CultureInfo.InvariantCulture);
		}

		public override int ValueToInteger()
		{
			return value;
		}

		public override float ValueToFloat()
		{
			return ValueToInteger();
		}

		public override void Overwrite(Object src)
		{
			value = src.ValueToInteger();
		}

		public override Object Clone()
		{
			return new Integer(value);
		}
	}

	/// <summary>
	/// マスターの値に増減（バフ）を重ねた整数。上書きは増減として残る。
	/// </summary>
	public class Buff : Integer
	{
		private int masterValue;

		public Buff() : base(0) { }

		public int MasterValue
		{
			set
			{
				masterValue = value;
				// Setting a master discards any offset already applied.
				this.value = 0;
			}
		}

		public override int ValueToInteger()
		{
			return masterValue + value;
		}

		public override void Overwrite(Object src)
		{
			// Stores the difference from the master: with master 5, overwriting with 8 keeps
			// offset 3, which reads back as 8.
			value = src.ValueToInteger() - masterValue;
		}

		public override Object Clone()
		{
			// The MasterValue setter clears the offset, so the offset is copied after it.
			var b = new Buff { MasterValue = masterValue };
			b.value = value;
			return b;
		}
	}
}
