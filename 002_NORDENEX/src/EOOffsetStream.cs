using System.IO;

/// <summary>
/// This stream offsets its values relative to the underlying stream
/// when the stream is opened. This means that the Position is always
/// zero at the start of the source file.
/// </summary>
internal sealed class EOOffsetStream : Stream
{

    private Stream _base;

    private long _start;

    /// <summary>
    /// Captures the wrapped stream's current position as offset zero. For example, if the base is
    /// at 100, Position 0 maps to base 100.
    /// </summary>
    public EOOffsetStream(Stream underlyingStream)
    {
        this._base = underlyingStream;
        this._start = underlyingStream.Position;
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
        get { return _base.Length - _start; }
    }

    public override long Position
    {
        get
        {
            return _base.Position - _start;
        }
        set
        {
            _base.Position = _start + value;
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return _base.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        // Only Begin needs shifting. Current and End offsets are already relative, so they pass
        // through unchanged.
        long baseOffset = (origin == SeekOrigin.Begin) ? offset + _start : offset;
        return _base.Seek(baseOffset, origin) - _start;
    }

    public override void SetLength(long value)
    {
        // The requested length counts from the offset, so it is converted back to a base length.
        _base.SetLength(value + _start);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        _base.Write(buffer, offset, count);
    }
}
