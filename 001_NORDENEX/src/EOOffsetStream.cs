/*
 * Wraps a stream so that the position it had at construction becomes offset zero. Length,
 * Position, Seek and SetLength are shifted by that base position, while Read, Write and Flush pass
 * straight through.
 */
using System.IO;

sealed class EOOffsetStream : Stream
{
	Stream _base;
	long _pos;

	public EOOffsetStream(Stream underlyingStream)
	{
		_base = underlyingStream;
		_pos = underlyingStream.Position;
	}

	public override bool CanRead
	{
		get { return _base.CanRead; }
	}

	public override bool CanSeek
	{
		get { return _base.CanSeek; }
	}

	public override bool CanWrite
	{
		get { return _base.CanWrite; }
	}

	public override void Flush()
	{
		_base.Flush();
	}

	public override long Length
	{
		get { return _base.Length - _pos; }
	}

	public override long Position
	{
		get 
		{
			return _base.Position - _pos; 
		}
		set 
		{ 
			_base.Position = _pos + value; 
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return _base.Read(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (SeekOrigin.Begin == origin)
			offset += _pos;
		// Only Begin offsets need shifting, and the result is converted back. E.g. with base 100,
		// Seek(5, Begin) moves the inner stream to 105 and returns 5.
		return _base.Seek(offset, origin) - _pos;
	}

	public override void SetLength(long value)
	{
		_base.SetLength(value + _pos);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		_base.Write(buffer, offset, count);
	}
}
