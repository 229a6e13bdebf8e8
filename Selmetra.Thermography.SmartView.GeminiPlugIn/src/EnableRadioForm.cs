/*
 * Shows a modal dialog that turns on a camera's wireless radios through the GeminiCamera assigned
 * to Engine. ShowDialog first reads the camera info to show its serial number. Clicking the update
 * button then enables WiFi, CNX, Bluetooth Classic and Bluetooth Low Energy in that order, marks
 * the dialog finished, turns off immediate boot, reboots the camera and closes. SetUpdating keeps
 * isUpdating and UpdateInProgressEventHandler in step, and Close can be called from any thread
 * because it marshals itself onto the UI thread.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Selmetra.Thermography.IRAccess.Language;
using PgpCore;
using BriviFen.Models.Default;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public class EnableRadioForm : Form
    {
        #region Members

        /// <summary>
        /// After construction, isUpdating is changed only through SetUpdating, so every change also
        /// reaches UpdateInProgressEventHandler.
        /// </summary>
        private bool isUpdating;

        public delegate void InProgressHandler(object sender, UpdateEventArgs e);
        /// <summary>
        /// This is a plain public delegate field rather than an event, so assigning it replaces any
        /// earlier subscriber; null means no notification.
        /// </summary>
        public InProgressHandler UpdateInProgressEventHandler;

        public VersionInfo AvailableFirmwareVersion;
        public VersionInfo CameraFirmwareVersion;

        FirmwareUploader uploader;

        private const int batteryNumStatusReadTries = 3;
        private const int batteryStatusReadDelay_ms = 330;
        private const int batteryMinimumCharge = 34;
        private const double batteryChargingCurrentThreshold_amps = -0.05;
        #endregion
        /// <summary>
        /// Engine must be set before ShowDialog or the update click. If it is null, the click's
        /// catch block restores the buttons and rethrows the exception.
        /// </summary>
        public GeminiCamera Engine { get; set; }
        private JsonCameraInfo_Rev3 _camInfo;

        private System.ComponentModel.IContainer components;
        private Button CancelButton;
        private Button updateButton;
        private ProgressBar progressBar;
        private Label labelCameraSerialNum;
        private TextBox textActualSerialNum;

        public enum EnableType
        {
            WiFi = 0,
            BluetoothClassic = 1,
            BluetoothLowEnergy = 2,
            CNX = 3
        }
        /// <summary>
        /// UpdateButtonClick enables all four radio types in a fixed order whatever this value
        /// holds.
        /// </summary>
        public EnableType EnableWirelessType { get; set; }
        public bool IsUpdateInProgress
        {
            get { return isUpdating; }
        }
        public EnableRadioForm(EnableType enableType)
        {
            // enable-radio workflow
            EnableWirelessType = enableType;
            _camInfo = null;

            // Must run before any control is touched, because the control fields stay null until
            // InitializeComponent creates them.
            InitializeComponent();
            updateButton.Enabled = false;
            UpdateTranslations();
            isUpdating = false;
            UpdateInProgressEventHandler = null;
        }

        /// <summary>
        /// Update this form's text to match the current language setting
        /// </summary>
        private void UpdateTranslations()
        {
            this.Text = LanguageLookup.GetString("ENABLE_RADIO_WIFI");
            updateButton.Text = LanguageLookup.GetString("ENABLE_RADIO_WIFI");
            updateButton.Enabled = true;
            CancelButton.Text = LanguageLookup.GetString("CANCEL");
            labelCameraSerialNum.Text = LanguageLookup.GetString("LABEL_CAMERA_SERIAL_NUMBER");
        }

        /// <summary>
        /// Override ShowDialog method.
        /// </summary>
        /// <returns>ShowDialog results.</returns>
        public new DialogResult ShowDialog()
        {
            // Because this method is declared with new, the serial lookup runs only when
            // ShowDialog is called through an EnableRadioForm reference; a call through a Form
            // variable goes straight to the base dialog.
            try
            {
                // Any failure here, including a null Engine, only hides the serial box, so the
                // dialog still opens.
                _camInfo = Engine.GetCameraInfo_Rev3(null, null);
                string cameraSerial = "";

                // A null camera info leaves the box visible but empty, unlike the exception path,
                // which hides it.
                if (_camInfo != null)
                {
                    cameraSerial = _camInfo.camera_serial_number;
                }
                textActualSerialNum.Text = cameraSerial;
                textActualSerialNum.Visible = true;

            }
            catch
            {
                textActualSerialNum.Text = "";
                textActualSerialNum.Visible = false;
            }

            return base.ShowDialog();
        }
        /// <summary>
        /// Stores the flag and then notifies the subscriber with the same value, so the property
        /// and the callback always agree.
        /// </summary>
        private void SetUpdating(bool updating)
        {
            isUpdating = updating;

            if (UpdateInProgressEventHandler != null)
            {
                UpdateEventArgs e = new UpdateEventArgs(updating);
                UpdateInProgressEventHandler(this, e);
            }
        }

        /// <summary>
        /// Translate our class enum EnableType value to the secret string needed for
        /// an enableRadio http rest message.
        /// </summary>
        /// <param name="featureType">One of our class enum EnableType values</param>
        /// <returns></returns>
        private string GetSecretStringForEnableRequest(EnableType featureType)
        {
            string GemSecretStr = string.Empty;
            // Any value outside the four cases falls through and returns the empty string.
            switch (featureType)
            {
                case EnableRadioForm.EnableType.WiFi:
                    GemSecretStr = "_WIFIUPT";
                    break;
                case EnableRadioForm.EnableType.BluetoothClassic:
                    GemSecretStr = "_BTCUPDT";
                    break;
                case EnableRadioForm.EnableType.BluetoothLowEnergy:
                    GemSecretStr = "_BLEUPDT";
                    break;
                case EnableRadioForm.EnableType.CNX:
                    GemSecretStr = "_CNXUPDT";
                    break;
            }
            return GemSecretStr;
        }
        private void UpdateButtonClick(object sender, EventArgs e)
        {
            // Both buttons are disabled before the camera calls, so the user cannot start a second
            // run or cancel halfway through.
            SetUpdating(true);
            updateButton.Text = LanguageLookup.GetString("UPDATING");
            updateButton.Enabled = false;
            CancelButton.Enabled = false;
            
            // For the enable radio workflow we dont need to get any firmware files
            try
            {
                // These calls run synchronously on the UI thread in this order. If one throws, the
                // later ones are skipped and the earlier ones stay applied on the camera.
                Engine.EnableRadio(EnableRadioForm.EnableType.WiFi);
                Engine.EnableRadio(EnableRadioForm.EnableType.CNX);
                Engine.EnableRadio(EnableRadioForm.EnableType.BluetoothClassic);
                Engine.EnableRadio(EnableRadioForm.EnableType.BluetoothLowEnergy);
            }
            catch
            {
                // Restores the idle button state and clears the updating flag before rethrowing,
                // so the form stays usable for another attempt.
                updateButton.Text = LanguageLookup.GetString("ENABLE_RADIO_WIFI");
                updateButton.Enabled = true;
                CancelButton.Enabled = true;
                SetUpdating(false);
                throw;
            }

            this.ActiveControl = progressBar;
            // Reuses the finish handler directly; that handler ignores both of its arguments.
            UploaderUploadFinished(null, new UpdateCompleteEventArgs(true));

            // The one-second sleep blocks the UI thread between the reboot request and closing the
            // form.
            Engine.EnableBootImmediate(false);
            Engine.Reboot();
            Thread.Sleep(1000);
            Close();
        }

        private void UploaderUploadFinished(object sender, UpdateCompleteEventArgs e)
        {
            updateButton.Text = LanguageLookup.GetString("FINISHED");
            CancelButton.Text = LanguageLookup.GetString("CLOSE");
            CancelButton.Enabled = true;
            SetUpdating(false);
        }

        private void UploaderProgressChanged(object sender, EventArgs e)
        {
            // ProgressBar throws ArgumentOutOfRangeException outside its default 0 to 100 range,
            // so percentages outside that range are dropped rather than set.
            if ((uploader != null) && (uploader.ProgressPercent >= 0) && (uploader.ProgressPercent <= 100))
            {
                SetProgress(uploader.ProgressPercent);
            }
        }
        private void SetProgress(int percent)
        {
            // The bar can only be changed on the thread that created it, so calls from other
            // threads are marshalled through Invoke.
            if (progressBar.InvokeRequired)
            {
                Invoke((MethodInvoker)(() =>
                {
                    progressBar.Value = percent;
                }));
            }
            else
            {
                progressBar.Value = percent;
            }
        }
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This method hides Form.Close, so a call through a Form reference skips it and does not
        /// clear the updating flag.
        /// </summary>
        public void Close()
        {
            if (InvokeRequired)
            {
                // Re-enters this same method on the UI thread, where the else branch then runs.
                Invoke((MethodInvoker)Close);
            }
            else
            {
                SetUpdating(false);
                base.Close();
            }
        }
        public void BringToFrontThreadSafe()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)BringToFrontThreadSafe);
            }
            else
            {
                return;
            }


        }

        private void textBoxAuthCode_TextChanged(object sender, EventArgs e)
        {
            updateButton.Enabled = true;
        }

        private void textBoxAuthCode_Leave(object sender, EventArgs e)
        {
        }

        private void linkCnxIntro_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Because CancelButton has DialogResult.Cancel, a click also ends the modal dialog with
        /// Cancel, in addition to running CancelButton_Click.
        /// </summary>
        private void InitializeComponent()
        {
            CancelButton = new Button();
            updateButton = new Button();
            progressBar = new ProgressBar();
            labelCameraSerialNum = new Label();
            textActualSerialNum = new TextBox();
            this.SuspendLayout();

            CancelButton.DialogResult = DialogResult.Cancel;
            CancelButton.Location = new Point(12, 205);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new Size(75, 23);
            CancelButton.TabIndex = 6;
            CancelButton.Text = "Cancel";
            CancelButton.UseVisualStyleBackColor = true;
            CancelButton.Click += new EventHandler(CancelButton_Click);

            updateButton.AutoSize = true;
            updateButton.Location = new Point(107, 124);
            updateButton.Name = "updateButton";
            updateButton.Size = new Size(116, 23);
            updateButton.TabIndex = 5;
            updateButton.Text = "Enable Radio";
            updateButton.UseVisualStyleBackColor = true;
            updateButton.Click += new EventHandler(UpdateButtonClick);

            progressBar.Location = new Point(12, 176);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(410, 23);
            progressBar.TabIndex = 7;

            labelCameraSerialNum.AutoSize = true;
            labelCameraSerialNum.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelCameraSerialNum.Location = new Point(30, 62);
            labelCameraSerialNum.Name = "labelCameraSerialNum";
            labelCameraSerialNum.Size = new Size(85, 16);
            labelCameraSerialNum.TabIndex = 11;
            labelCameraSerialNum.Text = "Camera S/N:";

            textActualSerialNum.Location = new Point(223, 58);
            textActualSerialNum.Name = "textActualSerialNum";
            textActualSerialNum.ReadOnly = true;
            textActualSerialNum.Size = new Size(142, 20);
            textActualSerialNum.TabIndex = 15;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(433, 255);
            this.ControlBox = false;
            this.Controls.Add(textActualSerialNum);
            this.Controls.Add(labelCameraSerialNum);
            this.Controls.Add(CancelButton);
            this.Controls.Add(updateButton);
            this.Controls.Add(progressBar);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Name = "EnableRadioForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "EnableCnxForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
