using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list whose indexes wrap around: -1 is the last item and Count is the first again.
/// </summary>
class EOWrapAroundList<T> : IEnumerable<T>
{
	List<T> _items;

	public EOWrapAroundList()
	{
		_items = new List<T>();
	}

	public EOWrapAroundList(int capacity)
	{
		_items = new List<T>(capacity);
	}

	public int Count
	{
		get { return _items.Count; }
	}

	public T this[int index]
	{
		get { return _items[Wrap(index)]; }
		set { _items[Wrap(index)] = value; }
	}

	public void Add(T item)
	{
		_items.Add(item);
	}

	public void Clear()
	{
		_items.Clear();
	}

	public void RemoveAt(int index)
	{
		_items.RemoveAt(Wrap(index));
	}

	public IEnumerator<T> GetEnumerator()
	{
		return _items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	int Wrap(int index)
	{
		int n = _items.Count;
		return ((index % n) + n) % n;
	}
}
