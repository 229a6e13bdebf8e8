// Stand-in for the Cnx meter on its serial line (a device, not to be had here): it answers the
// commands the plug-in sends - ID (name, firmware and model), XGS (serial number), QD 2 (the stored
// readings) and XGE 3 (the live reading) - each after the line's delay (about 1 ms a character at
// 9600 baud), and raises SerialPortDataReceiver like a serial port. An unplugged meter answers
// nothing; an unknown command gets the error code "1".
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CnxTool.Plugin.Interface;

namespace CnxMeter
{
    public class CnxMeterPort : ISerialPortWrapper
    {
        private readonly StringBuilder _command = new StringBuilder();
        private readonly StringBuilder _output = new StringBuilder();
        private readonly object _lock = new object();

        public CnxMeterPort(string name, string model, string firmwareVersion, string serialNumber)
        {
            Name = name;
            Model = model;
            FirmwareVersion = firmwareVersion;
            SerialNumber = serialNumber;
            IsOpen = true;
        }

        public string Name { get; }
        public string Model { get; }
        public string FirmwareVersion { get; }
        public string SerialNumber { get; }

        /// <summary>The records QD 2 sends, separated by carriage returns.</summary>
        public IList<string> StoredReadings { get; } = new List<string>();

        public string LiveReading { get; set; } = string.Empty;

        /// <summary>False once the cable is pulled: commands get no answer.</summary>
        public bool IsPlugged { get; set; } = true;

        public event SerialPortData SerialPortDataReceiver;

        public bool IsOpen { get; private set; }

        public int BytesToRead
        {
            get { lock (_lock) return _output.Length; }
        }

        public void Open()
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        public string ReadExisting()
        {
            lock (_lock)
            {
                string data = _output.ToString();
                _output.Clear();
                return data;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            Write(Encoding.ASCII.GetString(buffer, offset, count));
        }

        public void Write(string command)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            foreach (char c in command)
            {
                if (c == '\r')
                {
                    Answer(_command.ToString().Trim());
                    _command.Clear();
                }
                else if (c != '\n')
                {
                    _command.Append(c);
                }
            }
        }

        private void Answer(string command)
        {
            string answer;
            switch (command)
            {
                case "ID":
                    answer = "0\r" + Name + ", V" + FirmwareVersion + "/" + Model + "," + SerialNumber + "\r\n";
                    break;
                case "XGS":
                    answer = "0\rSN," + SerialNumber + "\r\n";
                    break;
                case "QD 2":
                    answer = "0\r" + StoredReadings.Count.ToString("D6") + "\r\n" + string.Join("\r", StoredReadings) + "\r\n";
                    break;
                case "XGE 3":
                    answer = "0\r" + LiveReading + "\r\n";
                    break;
                default:
                    answer = "1\r";
                    break;
            }
            if (!IsPlugged)
            {
                return;
            }
            Task.Delay(answer.Length).ContinueWith(_ =>
            {
                lock (_lock)
                {
                    _output.Append(answer);
                }
                SerialPortDataReceiver?.Invoke();
            });
        }

        public void Dispose()
        {
            IsOpen = false;
        }
    }
}
