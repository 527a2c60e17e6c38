using System;
using System.Collections;

namespace UnleashIt.Common.Collections
{
	/// <summary>
	/// The body that the typed collections share: an ArrayList whose members take and give T.
	/// Items are found by their own Equals, whatever the derived list does with IndexOf(object).
	/// </summary>
	public class TypedList<T> : ArrayList
	{
		public TypedList()
		{
		}

		public TypedList(int capacity) : base(capacity)
		{
		}

		public new T this[int index]
		{
			get { return (T)base[index]; }
			set { base[index] = value; }
		}

		public int Add(T value)
		{
			return base.Add(value);
		}

		public int IndexOf(T value)
		{
			for (int i = 0; i < Count; i++)
			{
				if (Equals(base[i], value))
					return i;
			}
			return -1;
		}

		public bool Contains(T value)
		{
			return IndexOf(value) >= 0;
		}

		public void Insert(int index, T value)
		{
			base.Insert(index, value);
		}

		public void Remove(T value)
		{
			int index = IndexOf(value);
			if (index >= 0)
				RemoveAt(index);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			base.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Walks the list as T; each collection hands it out as its own I*Enumerator.
		/// </summary>
		protected class TypedEnumerator
		{
			private IEnumerator m_inner;

			public TypedEnumerator(TypedList<T> list)
			{
				m_inner = list.GetEnumerator();
			}

			public T Current
			{
				get { return (T)m_inner.Current; }
			}

			public bool MoveNext()
			{
				return m_inner.MoveNext();
			}

			public void Reset()
			{
				m_inner.Reset();
			}
		}
	}
}
