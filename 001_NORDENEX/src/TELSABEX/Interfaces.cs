/*
 * Declares an enumerable, cloneable collection contract with add, remove, membership and indexed
 * reads, and a contract for 3D regions that test point containment.
 */
using System;
using System.Collections.Generic;

namespace TELSABEX
{
	#region Interfaces

	public interface IUniqueList<T> : IEnumerable<T>, ICloneable
	{
		// put constant time member signatures here
		void Add(T item);
		void Clear();
		bool Contains(T item);
		int Count { get; }
		bool Remove(T item);

		T this[int i] { get; }
	}

	interface IPointRegion3D
	{
		bool Contains(Vector3D point);
	}

	#endregion
}
