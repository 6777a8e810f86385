/// <summary>
/// A fixed number of booleans packed one per bit.
/// </summary>
public class EOBooleanBitArray
{
	int[] _bits;
	int _trueCount;

	public EOBooleanBitArray(int size)
	{
		_bits = new int[(size + 31) >> 5];
	}

	public bool this[int index]
	{
		get { return (_bits[index >> 5] & (1 << index)) != 0; }
		set
		{
			if (value)
				_bits[index >> 5] |= 1 << index;
			else
				_bits[index >> 5] &= ~(1 << index);
		}
	}

	/// <summary>
	/// Sets a bit and keeps the count of true bits that GetTrueCount returns up to date.
	/// </summary>
	public void SetWithCount(int index, bool value)
	{
		if (this[index] != value)
			_trueCount += value ? 1 : -1;
		this[index] = value;
	}

	/// <summary>
	/// Number of true bits set through SetWithCount.
	/// </summary>
	public int GetTrueCount()
	{
		return _trueCount;
	}
}
