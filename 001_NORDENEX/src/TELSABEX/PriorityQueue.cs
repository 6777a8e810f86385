/*
 * Max-heap stored in a flat list where the children of index i sit at 2i+1 and 2i+2; Add sifts the
 * new item up past smaller parents, and Remove moves the last item to the root and sifts it down
 * toward the larger child.
 */
using System;
using System.Collections.Generic;

namespace TELSABEX
{
	/// <summary>
	/// Binary heap; Remove takes out the greatest item by its CompareTo.
	/// </summary>
	internal class PriorityQueue<T> where T : IComparable<T>
	{
		private List<T> m_heap = new List<T>();

		public int Count
		{
			get { return m_heap.Count; }
		}

		public void Add(T item)
		{
			m_heap.Add(item);
			int i = m_heap.Count - 1;
			while (i > 0 && m_heap[(i - 1) / 2].CompareTo(m_heap[i]) < 0)
			{
				Swap(i, (i - 1) / 2);
				i = (i - 1) / 2;
			}
		}

		public T Remove()
		{
			// On an empty queue this indexer throws ArgumentOutOfRangeException.
			T top = m_heap[0];
			int last = m_heap.Count - 1;
			m_heap[0] = m_heap[last];
			m_heap.RemoveAt(last);

			int i = 0;
			while (true)
			{
				int big = i, l = 2 * i + 1, r = l + 1;
				if (l < last && m_heap[l].CompareTo(m_heap[big]) > 0)
					big = l;
				if (r < last && m_heap[r].CompareTo(m_heap[big]) > 0)
					big = r;
				if (big == i)
					return top;
				Swap(i, big);
				i = big;
			}
		}

		private void Swap(int a, int b)
		{
			T t = m_heap[a];
			m_heap[a] = m_heap[b];
			m_heap[b] = t;
		}
	}
}
