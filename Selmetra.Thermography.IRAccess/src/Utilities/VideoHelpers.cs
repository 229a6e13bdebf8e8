using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MatroskaParser;

namespace Selmetra.Thermography.IRAccess.Utilities
{
	/// <summary>
	/// VideoHelpers
	/// </summary>
	public class VideoHelpers
	{
		#region static members
		static string converterExeFilename_ffmpeg = "ffmpeg.exe";
		static string converterExeFilename_mkvmerge = "mkvmerge.exe";
		static string _inputFilename_Validated = string.Empty;
		#endregion

		#region static function
		/// <summary>
		/// Spawn an external process to convert a Matroska file into an AVI file
		/// and update the metadata with the VL Map Track (if available)
		/// so that the converted AVI file may be played on a downlevel OS.
		/// 
		/// The actual program to run depends on the Matroska file type.
		/// Typically this is ffmpeg.exe for version 1 or mkvmerge.exe for version 2.
		/// 
		/// Also typically we use this as a last resort after a direct read attempt fails
		/// due to the operating system not supporting the embedded codec.  Rather than
		/// composing a custom AVI Infile that is capable of spoofing the video codec
		/// and metadata strings to trick the OS into accepting a compressed codec lacking
		/// support, the conversion process simply uses the APIs of the appropriate
		/// converter program should produce a better, more reliable result.
		/// 
		/// A progress bar dialog is run for the duration of the conversion process
		/// to inform the user of an apparently inactive application.
		/// 
		/// The timeout argument simply sets the maximum time limit before aborting the
		/// conversion attempt and dismissing the progress bar.
		/// </summary>
		/// <param name="inputFile"></param>
		/// <param name="outputFile"></param>
		/// <param name="timeout"></param>
		/// <param name="timeout"></param>
		/// <returns>TRUE on success</returns>
		public static bool MatroskaToAVIOutOfProc(MatroskaFileTypes fileType, string inputFile, string outputFile, int timeout, ref Dictionary<string, object> sourceData, bool showProgressBar)
		{
			bool result = false;

			// validate filename
			_inputFilename_Validated = string.Empty;
			try
			{
				// is the filename valid?
				if (inputFile.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				{
					// file is valid IF AND ONLY IF it exists
					System.IO.FileInfo fi = new System.IO.FileInfo(inputFile);
					if (null != fi && fi.Exists)
						_inputFilename_Validated = fi.FullName;
					else
						_inputFilename_Validated = string.Empty;
				}
			}
			catch
			{
				_inputFilename_Validated = string.Empty;
			}

			// continue if the filename was validate
			if (!string.IsNullOrEmpty(_inputFilename_Validated))
			{
				// prepare to launch the proper converter process
				string path = Path.GetDirectoryName(_inputFilename_Validated);
				string filename = GetMangledFilename();
				string args = string.Empty;
				string exeName = string.Empty;

				string ourExeDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

				// prepare to read progress from out of process
				int videoDurationMS = 0;

				// prepare out ProcessStartInfo
				if (MatroskaFileTypes.Matroska_V1 == fileType)
				{
					string duration = GetDuration(fileType);
					if ("error" != duration && "N/A" != duration)
					{
						videoDurationMS = convertToMS(duration);
					}

					// want to specifically map the VL and Audio (if any) Tracks
					string trackMapping = buildFFMpegTrackMappingString(ref sourceData);
				
					// Example: "ffmpeg.exe -i \"C:\\Files\\Temp\\Mangled Name.mkv\" -map 0:0 -map 0:1 -acodec copy  -vcodec copy \"C:\\Files\\Temp\\Converted.avi\""
					args = @"-i """ + filename + @""" " + trackMapping + @"-acodec copy  -vcodec copy """ + outputFile + @"""";

					// full path to the converter exe
					exeName = Path.Combine(ourExeDir, converterExeFilename_ffmpeg);
				}
				else if (MatroskaFileTypes.Matroska_V2 == fileType)
				{
					string trackMapping = "-A -d 1"; // only want track 1 (video & the music is already Theora encoded)
				
					// Example: mkvmerge.exe -o Converted.avi -A -d 1 MatroskaTest.mkv 
					args = @"-o """ + outputFile + @""" " + trackMapping + @" """ + filename + @""" ";

					// full path to the converter exe
					exeName = Path.Combine(ourExeDir, converterExeFilename_mkvmerge);

					// no way to check progress
					videoDurationMS = 1;
				}

				ProcessStartInfo psi = new ProcessStartInfo(exeName, args);
				psi.CreateNoWindow = true;
				psi.WorkingDirectory = path;
				psi.UseShellExecute = false;

				// reset the validated filename
				_inputFilename_Validated = string.Empty;

				if( 0 < videoDurationMS  && 200000 > videoDurationMS )
				{
					try
					{
						// try to delete the file, if it exists
						if (File.Exists(outputFile))
							try
							{
								File.Delete(outputFile);
							}
							catch { }

						Process runit = System.Diagnostics.Process.Start(psi);
						DateTime startTime = DateTime.Now;
						while (!runit.HasExited)
						{
							if ((DateTime.Now - startTime).TotalMilliseconds > timeout)
							{
								break;
							}

							Thread.Sleep(500);
						}
						result = runit.HasExited;
						runit.Close();
					}
					catch { }
				}
				else
				{
					// spawn another thread for backgroundWorker to monitor the external process
					BackgroundWorker backgroundWorker = new BackgroundWorker();
					backgroundWorker.DoWork += new DoWorkEventHandler(RunFFMPEG);
					backgroundWorker.WorkerReportsProgress = true;

					object[] args2 = { outputFile, timeout, psi, videoDurationMS, new ManualResetEvent(false), false };

					// launch the external process in another thread to monitor progress
					backgroundWorker.RunWorkerAsync(args2);

					// run the progress bar in our own thread to prevent the UI from freezing
					if (showProgressBar)
					{
						new PopUpFormProgressBar(backgroundWorker) { StartPosition = FormStartPosition.CenterParent }
							.ShowDialog();
					}

					// wait for the background conversion to finish and take its outcome
					((ManualResetEvent)args2[4]).WaitOne();
					result = (bool)args2[5];
				}
			}

			return result;
		}
		#endregion

		#region private static functions
		/// <summary>
		/// Static function runs in another thread to avoid blocking the UI
		/// while video conversion is in progress
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void RunFFMPEG(object sender, DoWorkEventArgs e)
		{
			object[] args = e.Argument as object[];
			if(null == args[0] || null == args[1] || null == args[2])
			{
				((ManualResetEvent)args[4]).Set();
				return;
			}

			string outputFile = (string)args[0];
			int timeout = (int)args[1];
			ProcessStartInfo psi = (ProcessStartInfo)args[2];
			int videoDurationMS = (int)args[3];

			BackgroundWorker backgroundWorker = (BackgroundWorker)sender;

			int currentTimeMS = 0;
			Process runit = new System.Diagnostics.Process();
			runit.StartInfo = psi;
			runit.EnableRaisingEvents = false;
			runit.StartInfo.RedirectStandardOutput = true;
			runit.StartInfo.RedirectStandardError = true;
			try
			{
				// try to delete the file, if it exists
				try
				{
					if (File.Exists(outputFile))
						try
						{
							File.Delete(outputFile);
						}
						catch { }
				}
				catch { }

				runit.Start();
				StreamReader tcpResponseReader;
				DateTime startTime = DateTime.Now;
				while (!runit.HasExited)
				{
					// update the progress bar
					int progress = 0 < videoDurationMS ? currentTimeMS / videoDurationMS * 100 : 0;
					backgroundWorker.ReportProgress(progress);

					// check for token stream
					tcpResponseReader = runit.StandardError;
					do
					{
						string line = tcpResponseReader.ReadLine();

						// "frame=  123 fps= 52 q=31.0 size=     774kB time=16.38 bitrate= 384.0kbits/s"
						if (null != line && line.Contains("time"))
						{
							// split the line along token indicators
							char[] delimiterChars = { ' ', ',', '=' };
							string[] strings = line.Split(delimiterChars);
							for (int i = 0; i < strings.Length; i++)
							{
								if (strings[i].Contains("time"))
								{
									currentTimeMS = convertToMS(strings[i + 1]);
								}
							}
							progress = 0 < videoDurationMS ? (int)((currentTimeMS * 1.0) / (videoDurationMS * 1.0) * 100.00) : 0;
							backgroundWorker.ReportProgress(progress);
						}
					} while (!tcpResponseReader.EndOfStream);

					// wait for exit?
					if ((DateTime.Now - startTime).TotalMilliseconds > timeout+2000)
					{
						break;
					}
				}

				args[5] = runit.HasExited;
				runit.Close();

				// for completion
				backgroundWorker.ReportProgress(100);
			}
			catch { }
			finally
			{
				((ManualResetEvent)args[4]).Set();
			}

		}

		/// <summary>
		/// converts a string in timestamp format to an int value in milliseconds 
		/// </summary>
		/// <param name="time">string in timestamp format</param>
		/// <returns>int value in milliseconds</returns>
		static int convertToMS(string time)
		{
			return (int)TimeSpan.Parse(time).TotalMilliseconds;
		}

		/// <summary>
		/// Get Duration of the video clip using ffmpeg without converting the clip
		/// </summary>
		static string GetDuration(MatroskaFileTypes fileType)
		{
			// _inputFilename_Validated
			string inputFile = _inputFilename_Validated;

			Process runit = new System.Diagnostics.Process();
			string ourExeDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

			// validate filename
			string filename = string.Empty;
			try
			{
				// is the filename valid?
				if (inputFile.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				{
					// file is valid IF AND ONLY IF it exists
					System.IO.FileInfo fi = new System.IO.FileInfo(inputFile);
					if (null != fi && fi.Exists)
						filename = fi.FullName;
				}
			}
			catch
			{
				filename = string.Empty;
			}

			if (!string.IsNullOrEmpty(filename))
			{
				String propertyName = Path.Combine(ourExeDir, "ffmpeg.exe");

				// make sure the program exists
				try
				{
					FileInfo fi = new FileInfo(propertyName);
					if (null != fi && fi.Exists)
					{
						// pass ffmpeg the filename and ask for information
						runit.StartInfo.FileName = fi.FullName;
						runit.StartInfo.Arguments = "-i \"" + filename + "\"";
						runit.EnableRaisingEvents = false;
						runit.StartInfo.UseShellExecute = false;
						runit.StartInfo.CreateNoWindow = true;
						runit.StartInfo.RedirectStandardOutput = true;
						runit.StartInfo.RedirectStandardError = true;
						runit.Start();

						// read the output stream for information
						StreamReader tcpResponseReader = runit.StandardError;
						do
						{
							string line = tcpResponseReader.ReadLine();

							//  Duration: 00:00:22.47, start: 0.000000, bitrate: 384 kb/s
							if (line.Contains("Duration"))
							{
								// split the line along token indicators
								char[] delimiterChars = { ' ', ',' };
								string[] strings = line.Split(delimiterChars);
								for (int i = 0; i < strings.Length; i++)
								{
									if (strings[i].Contains("Duration:"))
									{
										return strings[i + 1];
									}
								}
							}
						} while (!tcpResponseReader.EndOfStream);
					}
				}
				catch { }
			}

			return "error";
		}

		/// <summary>
		/// Modify the WindowsMediaFoundation Track Order to play the VL first, followed by the Audio (if available)
		/// </summary>
		/// <param name="sourceData"></param>
		/// <returns></returns>
		static string buildFFMpegTrackMappingString(ref Dictionary<string, object> sourceData)
		{
			StringBuilder sb = new StringBuilder();

			if (sourceData.ContainsKey("TrackNumbers"))
			{
				int[] vlTrackNumber = null;
				int[] audioTrackNumber = null;

				Dictionary<string, object> trackNumbers = (Dictionary<string, object>)sourceData["TrackNumbers"];
				if (trackNumbers.ContainsKey("VLTrackNumber"))
				{
					vlTrackNumber = (int[])trackNumbers["VLTrackNumber"];
					if (null != vlTrackNumber && -1 < vlTrackNumber[0])
					{
						sb.Append(@"-map 0:" + (vlTrackNumber[0] - 1).ToString() + " ");
					}
				}

				if (trackNumbers.ContainsKey("AudioTrackNumber"))
				{
					audioTrackNumber = (int[])trackNumbers["AudioTrackNumber"];
					if (null != audioTrackNumber && -1 < audioTrackNumber[0])
					{
						sb.Append(@"-map 0:" + (audioTrackNumber[0] - 1).ToString() + " ");
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// ffpeg.exe fails to convert the file if it contains UNICODE characters in the name.
		/// workaround for this issue is to determine the DOS file naming convention equivalent for the file
		/// by parsing a "cmd.exe /c dir /x" call
		/// </summary>
		public static string GetMangledFilename()
		{
			// _inputFilename_Validated
			string inputFile = _inputFilename_Validated;

			// the name in DOS equivalent
			string mangledFilename = string.Empty;

			// temp output file to hold the dir listing
			string textOutputFile = Path.GetTempFileName();

			// validate paths
			string path = string.Empty;

			try
			{
				// is the filename valid?
				if (inputFile.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				{
					// file is valid IF AND ONLY IF it exists
					System.IO.FileInfo fi = new System.IO.FileInfo(Path.GetDirectoryName(inputFile));
					if (null != fi && fi.Exists)
						path = fi.FullName;
				}
			}
			catch
			{
				path = string.Empty;
			}

			// validate file
			string filename = string.Empty;

			try
			{
				// is the filename valid?
				if (inputFile.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				{
					// file is valid IF AND ONLY IF it exists
					System.IO.FileInfo fi = new System.IO.FileInfo(inputFile);
					if (null != fi && fi.Exists)
						filename = fi.FullName;
				}
			}
			catch
			{
				filename = string.Empty;
			}

			if (!string.IsNullOrEmpty(filename))
			{
				// prepare to launch the proper converter process
				string exeArgs = "/c dir /x \"" + filename + "\" >\"" + textOutputFile + "\"";

				ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", exeArgs);

				// set various properties
				psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
				psi.CreateNoWindow = true;
				psi.WorkingDirectory = path;
				psi.UseShellExecute = false;

				try
				{
					// try to delete the file, if it exists
					try
					{
						if (File.Exists(textOutputFile))
							try
							{
								File.Delete(textOutputFile);
							}
							catch { }
					}
					catch { }

					// run the dir
					Process runit = System.Diagnostics.Process.Start(psi);
					DateTime startTime = DateTime.Now;
					while (!runit.HasExited)
					{
						if ((DateTime.Now - startTime).TotalMilliseconds > 1000)
						{
							break;
						}

						Thread.Sleep(500);
					}
					runit.Close();

				}
				catch { }

				// did the exe produce an output file?
				if (File.Exists(textOutputFile))
				{
					string shortFilename = Path.GetFileName(inputFile);
					char[] delimiterChars = { ' ' };

					string[] lines = File.ReadAllLines(textOutputFile);
					foreach (String line in lines)
					{
						if (line.Contains(shortFilename))
						{
							// what if the shortFilename is at the end of the line, but there is no MANGLED name?
							if (line.IndexOf(shortFilename) + shortFilename.Length == line.Length)
							{
								mangledFilename = shortFilename;
								break;
							}
							else
							{
								string[] strings = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

								if (5 < strings.Length)
								{
									mangledFilename = strings[4];
									break;
								}
							}
						}
					}

					if (mangledFilename == String.Empty)
					{
						mangledFilename = shortFilename;
					}
				}
			}

			return mangledFilename;
		}
		#endregion
	}

	public class PopUpFormProgressBar : Form
	{
		//------------------------------------------------------------------
		public PopUpFormProgressBar()
		{
			InitializeComponent();
		}

		//------------------------------------------------------------------
		public PopUpFormProgressBar(BackgroundWorker bw) : this()
		{
			_bw = bw;
			_bw.ProgressChanged += BwOnProgressChanged;
			_bw.RunWorkerCompleted += BwOnRunWorkerCompleted;
		}

		//------------------------------------------------------------------
		private void BwOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (Visible)
			{
				this.Close();
			}
		}

		//------------------------------------------------------------------
		private void BwOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
		{
			pBar.Value = progressChangedEventArgs.ProgressPercentage;
			if ((pBar.Value) > 98)
			{
				this.Close();
			}
		}

		//------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.pBar = new SelmetraProgressBar();

			// pBar
			pBar.Size = new System.Drawing.Size(400, 40);
			pBar.Location = new System.Drawing.Point(20, 20);
			pBar.Minimum = 0;
			pBar.Maximum = 100;
			pBar.Value = 0;

			this.Controls.Add(this.pBar);

			// PopUpFormProgressBar
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = @"";

			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ClientSize = new System.Drawing.Size(440, 80);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ControlBox = false;
			this.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
		}

		//------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		//------------------------------------------------------------------
		private System.ComponentModel.IContainer components = null;
		private SelmetraProgressBar pBar;
		private BackgroundWorker _bw;			// for updating the video conversion progress bar
	}

	//------------------------------------------------------------------
	public class SelmetraProgressBar : ProgressBar
	{
		public SelmetraProgressBar()
		{
			SetStyle(ControlStyles.UserPaint, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rect = e.ClipRectangle;
			rect.Width = (int)(rect.Width * ((double)Value / Maximum)) - 4;

			// Draw the default progress bar
			if (ProgressBarRenderer.IsSupported)
				ProgressBarRenderer.DrawHorizontalBar(e.Graphics, e.ClipRectangle);

			// We need to change the height and position since DrawHorizontalBar will set these
			rect.Height = rect.Height - 4;

			// Draw our custom bar on top
			e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 191, 0)), 2, 2, rect.Width, rect.Height);
		}
	}
}
