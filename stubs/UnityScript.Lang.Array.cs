// Stand-in for UnityScript's Array, with the members that src/ calls.
namespace UnityScript.Lang {
	public class Array {
		object[] items;

		public Array(params object[] items) {
			this.items = items;
		}

		public static implicit operator Array(System.Array items) {
			object[] copy = new object[items.Length];
			items.CopyTo(copy, 0);
			return new Array(copy);
		}

		public int length {
			get { return items.Length; }
		}

		public object this[int index] {
			get { return items[index]; }
			set { items[index] = value; }
		}
	}
}
