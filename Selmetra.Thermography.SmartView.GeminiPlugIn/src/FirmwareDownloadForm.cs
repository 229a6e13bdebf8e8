/*
 * Downloads a firmware file over HTTP into memory while showing progress in a modal dialog. The
 * constructor starts an asynchronous WebClient download and a timer. Progress events update the
 * bar and reset the tick counter, and the timer cancels the request once too many ticks pass
 * without progress. A user cancel, a timeout and a failure all end in the completion handler,
 * which is the only place DialogResult is set and the client is disposed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Selmetra.Thermography.IRAccess.Language;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
	/// <summary>
	/// Starts the download as soon as it is constructed. OK means DownloadedFileStream holds the
	/// bytes. Cancel covers the user button, the no-progress timeout and a failed download.
	/// </summary>
	public class FirmwareDownloadForm : Form
	{
		private System.ComponentModel.IContainer components;
		private Label lblPercentCompleteLabel;
		private ProgressBar progressBar1;
		private Button brnCancel;
		private Label lblPercent;
		private WebClient webClient;
        private bool doEvents = false;
        private int timeoutCount;
		private System.IO.MemoryStream downloadedFileStream;
        private Label lblMessage;
        private Timer tmTimer;
		/// <summary>
		/// Stays null unless the download completes without error or cancellation.
		/// </summary>
		public MemoryStream DownloadedFileStream
		{
			get { return downloadedFileStream; }
		}

		public FirmwareDownloadForm( string address )
		{
			InitializeComponent();
            UpdateTranslations();
            // Replaces the designer's placeholder text before any progress arrives.
            lblPercent.Text = "0 %";
			webClient = new WebClient();
			webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler( client_DownloadProgressChanged );
			webClient.DownloadDataCompleted += new System.Net.DownloadDataCompletedEventHandler( client_DownloadDataCompleted );
			webClient.DownloadDataAsync( new Uri( address ) );
            timeoutCount = 0;
            // The timeout counter starts only after the request has been issued.
            tmTimer.Enabled = true;

		}

        /// <summary>
        /// Update this form's text to match the current language setting
        /// </summary>
        private void UpdateTranslations()
        {
            Text = LanguageLookup.GetString("CAMERA_FIRMWARE_DOWNLOAD_STATUS");
            lblMessage.Text = LanguageLookup.GetString("DOWNLOADING_CAMERA_FIRMWARE_MESSAGE");
            lblPercentCompleteLabel.Text = LanguageLookup.GetString("PERCENT_COMPLETED_COLON");
            brnCancel.Text = LanguageLookup.GetString("CANCEL");
         }

		private void client_DownloadProgressChanged( object sender, DownloadProgressChangedEventArgs e )
		{
            // Application.DoEvents below can dispatch another progress event. This guard stops
            // that event from re-entering the handler.
            if (doEvents == true)
            {
                return;
            }
            // Any progress resets the no-progress timeout.
            timeoutCount = 0; 

            // Clamped because ProgressBar.Value throws above Maximum.
            progressBar1.Value = Math.Min( e.ProgressPercentage, progressBar1.Maximum );

			lblPercent.Text = progressBar1.Value.ToString() + "%";

            if (this.Visible)
            {
                this.Invalidate();
            }
            doEvents = true;
            Application.DoEvents();
            doEvents = false;
            
		}
		private void client_DownloadDataCompleted( object sender, DownloadDataCompletedEventArgs e )
		{
            // Stopped first so that no later tick calls CancelAsync on the client that is disposed
            // at the end of this handler.
            tmTimer.Stop();
            timeoutCount = 0; 
            if (e.Cancelled || e.Error != null)
            {
                // Setting DialogResult closes the form when it is shown modally.
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                // Result is read only on this branch because it throws when the download was
                // cancelled or failed.
                downloadedFileStream = new MemoryStream(e.Result);
                this.DialogResult = DialogResult.OK;
            }
            
            webClient.Dispose();	
		}

		private void brnCancel_Click( object sender, EventArgs e )
		{
            // Does not close the form itself: cancelling raises DownloadDataCompleted with
            // Cancelled set, and that handler sets DialogResult.Cancel.
            webClient.CancelAsync();
		}

        private void tmTimer_Tick(object sender, EventArgs e)
        {
           
            // The interval is never set, so the Forms timer keeps its default of 100 ms. 300 ticks
            // is therefore about 30 s, and the 301st tick with no progress in between cancels the
            // download.
            try
            {
                //if no progress change  after 30 secs, abort
                if (++timeoutCount > 300)
                {
                    webClient.CancelAsync();
                }
            }
            catch
            {
            }


        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblPercentCompleteLabel = new Label();
            progressBar1 = new ProgressBar();
            brnCancel = new Button();
            lblPercent = new Label();
            lblMessage = new Label();
            tmTimer = new Timer(components);
            this.SuspendLayout();

            lblPercentCompleteLabel.AutoSize = true;
            lblPercentCompleteLabel.Location = new Point(12, 93);
            lblPercentCompleteLabel.Name = "lblPercentCompleteLabel";
            lblPercentCompleteLabel.Size = new Size(100, 13);
            lblPercentCompleteLabel.TabIndex = 0;
            lblPercentCompleteLabel.Text = "Percent Completed:";

            progressBar1.Location = new Point(12, 55);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(584, 23);
            progressBar1.TabIndex = 1;

            brnCancel.Location = new Point(450, 93);
            brnCancel.Name = "brnCancel";
            brnCancel.Size = new Size(146, 43);
            brnCancel.TabIndex = 2;
            brnCancel.Text = "Cancel";
            brnCancel.UseVisualStyleBackColor = true;
            brnCancel.Click += new EventHandler(brnCancel_Click);

            lblPercent.AutoSize = true;
            lblPercent.Location = new Point(118, 93);
            lblPercent.Name = "lblPercent";
            lblPercent.Size = new Size(35, 13);
            lblPercent.TabIndex = 3;
            lblPercent.Text = "label2";

            lblMessage.AutoSize = true;
            lblMessage.Location = new Point(12, 18);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(416, 13);
            lblMessage.TabIndex = 4;
            lblMessage.Text = "Downloading camera firmware from the server.  This process may take several minutes.";

            tmTimer.Tick += new EventHandler(tmTimer_Tick);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(608, 153);
            this.Controls.Add(lblMessage);
            this.Controls.Add(lblPercent);
            this.Controls.Add(brnCancel);
            this.Controls.Add(progressBar1);
            this.Controls.Add(lblPercentCompleteLabel);
            this.Name = "FirmwareDownloadForm";
            this.Text = "Camera Firmware Download Status";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

	}

}
