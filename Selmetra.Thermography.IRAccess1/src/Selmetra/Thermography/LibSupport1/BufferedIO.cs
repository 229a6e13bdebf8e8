namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>
    /// A buffered byte stream over a file or over memory. Read and Write take an absolute stream
    /// offset and return 0 on success or an error code.
    /// </summary>
    internal unsafe interface BufferedIO
    {
        void* GetHandle();
        int GetBufferSizeBytes();
        bool IsBufferReady();
        bool IsReadyForIO();
        bool IsValid();

        /// <summary>Writes sizeBytes bytes at streamOffset; flush writes them through at once.</summary>
        int Write(byte* data, int sizeBytes, int streamOffset, bool flush);

        /// <summary>Reads sizeBytes bytes from streamOffset; fewer bytes than asked is error 38 (end of data).</summary>
        int Read(byte* data, int sizeBytes, int streamOffset);

        /// <summary>The size of the data in the stream.</summary>
        int GetDataSizeBytes();
    }
}
