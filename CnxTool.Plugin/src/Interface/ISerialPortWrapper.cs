/*
 * A thin serial port abstraction: open, close, text or byte writes, reading buffered text, and a
 * data received event.
 */
using System;

namespace CnxTool.Plugin.Interface
{
    public delegate void SerialPortData();

    public interface ISerialPortWrapper : IDisposable
    {
        event SerialPortData SerialPortDataReceiver;

        bool IsOpen { get; }
        int BytesToRead { get; }
        void Write(string command);
        void Open();
        void Close();
        string ReadExisting();

        void Write(byte[] buffer, int offset, int count);
    }
}
