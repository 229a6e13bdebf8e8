/*
 * Lists the machine's serial port names and builds a CnxDevice for a chosen port, passing it a
 * SerialPortWrapper, the shared async helper and a new web client. The wrapper opens its port in
 * its constructor at 9600 baud, 8 data bits, no parity and one stop bit. It relays each
 * data-arrived notification as an event with no arguments, so listeners read the bytes themselves
 * through ReadExisting or BytesToRead.
 */
using System;
using CnxTool.Plugin.Interface;
using ZenmeRex.Logger;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using ZenmeRex.Services.WebApiClients.Default;

namespace CnxTool.Plugin.Default
{
	public class SerialPortProvider : ISerialPortProvider
	{
		public SerialPortProvider()
		{
			
		}

		public List<string> RetrieveAvailablePorts()
		{
			// GetPortNames reports the ports registered at call time, so the list may be empty.
			return SerialPort.GetPortNames().ToList();
		}

		public ICnxDevice CreateDevice(string port, IToolType toolType)
		{
			// The wrapper opens the port while it is being built, before the device receives it.
			ISerialPortWrapper serialPort = new SerialPortWrapper(port);
			
			return new CnxDevice(port, toolType, serialPort, AsyncUtilsSingleton.Instance, new BasicWebClient());
		}
	}

	internal class SerialPortWrapper : ISerialPortWrapper
	{
		private SerialPort _serialPort;

		public event SerialPortData SerialPortDataReceiver;

		private void InitializePort(string comPortName)
		{
			try
			{
				_serialPort = new SerialPort(comPortName, 9600, Parity.None, 8, StopBits.One)
				{
					ReadTimeout = 5000,
					WriteTimeout = 5000,
					ReadBufferSize = 21474836
				};
				// The handler is attached before Open and detached again both on a failed open and
				// in Dispose.
				_serialPort.DataReceived += SerialPort_DataReceived;
				_serialPort.Open();
			}
			catch (Exception ex)
			{
				_serialPort.Close();
				_serialPort.Dispose();
				_serialPort.DataReceived -= SerialPort_DataReceived;
				ZenmeRexLogger.Logger.LogException("In PrepareSerialPort : ", ex);
			}
		}

		private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// SerialPort raises DataReceived on a worker thread, so subscribers run on that
			// thread, not on the caller's.
			SerialPortDataReceiver?.Invoke();
		}

		public SerialPortWrapper(string comPortName)
		{
			InitializePort(comPortName);
		}

		public bool IsOpen => _serialPort.IsOpen;
		public int BytesToRead => _serialPort.BytesToRead;

		public void Write(string command)
		{
			try
			{
				_serialPort.Write(command);
			}
			catch (Exception)
			{

			}
		}

		public void Open()
		{

			_serialPort.Open();
		}

		public void Close()
		{
			_serialPort.Close();
		}

		public string ReadExisting()
		{
			try
			{
				return _serialPort.ReadExisting();
			}
			catch (Exception e)
			{
				// The error is logged and an empty string returned, so a failed read looks the
				// same to callers as a read with no data.
				ZenmeRexLogger.Logger.LogException("Exception in ReadExisting : ", e);
				return string.Empty;
			}
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			_serialPort.Write(buffer, offset, count);
		}

		public void Dispose()
		{
			// Detaching first means no further notification reaches subscribers while the port is
			// being disposed.
			_serialPort.DataReceived -= SerialPort_DataReceived;
			_serialPort.Dispose();
		}
	}
}
