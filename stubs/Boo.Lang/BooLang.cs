// Small working replacement of the Boo runtime (Boo.Lang): only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Boo.Lang
{
	// A hash table: Add, indexer (null for a missing key), collection initializer.
	public class Hash : Hashtable { }

	public class List<T> : System.Collections.Generic.List<T> { }

	public class List : List<object> { }

	public static class Builtins
	{
		public static IEnumerable<int> range(int n) => Enumerable.Range(0, n);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(object lhs, object rhs) => string.Concat(lhs, rhs);

		/// <summary>
		/// Boxed numbers of different types are never equal here (1 and 1.0 give false), while the
		/// Boo runtime compares numbers by value.
		/// </summary>
		public static bool EqualityOperator(object lhs, object rhs) => Equals(lhs, rhs);

		public static IEnumerable GetEnumerable(object value) => (IEnumerable) value;

		public static object MoveNext(IEnumerator enumerator)
		{
			if (!enumerator.MoveNext())
				throw new InvalidOperationException("Not enough items to unpack.");
			return enumerator.Current;
		}

		public static int UnboxInt32(object value) => Convert.ToInt32(value);

		public static object Coerce(object value, Type type) => type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);

		public static bool ToBool(object value) => value switch
		{
			null => false,
			bool b => b,
			int i => i != 0,
			string s => s.Length > 0,
			_ => true
		};

		public static bool op_Equality(Array lhs, Array rhs) =>
			lhs.Length == rhs.Length && lhs.Cast<object>().SequenceEqual(rhs.Cast<object>());
	}
}
