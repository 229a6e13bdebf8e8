using System;
using System.IO;

/// <summary>
/// Owns a file stream and disposes it when it is replaced or when the guard is disposed
/// </summary>
internal class FileStreamGuard : IDisposable
{
    /// <summary>
    /// The owned file stream
    /// </summary>
    private FileStream _stream;

    public FileStreamGuard()
    {
        _stream = null;
    }

    public FileStreamGuard(FileStream stream)
    {
        _stream = stream;
    }

    /// <summary>
    /// Returns the owned file stream
    /// </summary>
    public FileStream GetStream()
    {
        return _stream;
    }

    /// <summary>
    /// Disposes the owned file stream and releases ownership
    /// </summary>
    public void reset()
    {
        reset(null);
    }

    /// <summary>
    /// Disposes the owned file stream and takes ownership of the new one
    /// </summary>
    /// <param name="newStream">stream to own</param>
    public void reset(FileStream newStream)
    {
        FileStream current = _stream;

        // Reassigning the stream already owned is a no-op; disposing it first would leave the
        // guard holding a closed stream.
        if (current != newStream)
        {
            if (current != null)
            {
                current.Dispose();
            }

            _stream = newStream;
        }
    }

    /// <summary>
    /// Gives up ownership of the file stream without disposing it
    /// </summary>
    /// <returns>the previously owned file stream</returns>
    public FileStream release()
    {
        // After release the caller owns the stream, and neither reset nor Dispose will close it.
        FileStream current = _stream;
        _stream = null;
        return current;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Dispose does not clear the field, so GetStream still returns the closed stream
            // afterwards.
            if (_stream != null)
            {
                _stream.Dispose();
            }

            GC.KeepAlive(this);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
