namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Selmetra.Thermography.SmartView.GeminiPlugIn.Properties;

    partial class USBVideoDialog_Orion
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private PictureBox pictureBox;
        private ToolStrip toolStrip1;
        private ToolStripButton saveToolStripButton;
        private ToolStripButton pauseToolStripButton;
        private SaveFileDialog saveFileDialog;
        private Selmetra.Thermography.SmartView.Components.ToolStripCheckBox onScreenDisplayCheckBox;
        private ToolStripButton playToolStripButton;

        protected System.Windows.Forms.Button button_HideShowControls;
        protected System.Windows.Forms.Button button_Trigger;
        protected System.Windows.Forms.Button button_F1;
        protected System.Windows.Forms.Button buttonRightArrow;
        protected System.Windows.Forms.Button buttonLeftArrow;
        protected System.Windows.Forms.Button buttonUpArrow;
        protected System.Windows.Forms.Button buttonDownArrow;
        protected System.Windows.Forms.Button button_F2;
        protected System.Windows.Forms.Button button_F3;
        protected System.Windows.Forms.Button button_Laser;
        protected System.Windows.Forms.Button button_TopMenu;
        private System.Windows.Forms.Panel panelCameraControl;
        private System.Windows.Forms.RadioButton radioButtonSmartView;
        private System.Windows.Forms.RadioButton radioButtonCamera;
        private System.Windows.Forms.Label lblCameraControl;
        private System.Windows.Forms.Label lbl_FPS;
        private System.Windows.Forms.Timer timer1;
        public System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button button_Rescale;
        private System.Windows.Forms.Button button_User;
        private System.Windows.Forms.Button button_Zoom;
        private System.Windows.Forms.Button button_Auto;
        private System.Windows.Forms.Button button_Manual;
        private System.Windows.Forms.Button button_Torch;
        private System.Windows.Forms.Button button_ZenmeRex;
        private System.Windows.Forms.GroupBox groupBox1;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.playToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pauseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.onScreenDisplayCheckBox = new Selmetra.Thermography.SmartView.Components.ToolStripCheckBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.button_HideShowControls = new System.Windows.Forms.Button();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.button_TopMenu = new System.Windows.Forms.Button();
            this.button_Laser = new System.Windows.Forms.Button();
            this.button_F2 = new System.Windows.Forms.Button();
            this.button_F3 = new System.Windows.Forms.Button();
            this.button_Trigger = new System.Windows.Forms.Button();
            this.button_F1 = new System.Windows.Forms.Button();
            this.buttonRightArrow = new System.Windows.Forms.Button();
            this.buttonLeftArrow = new System.Windows.Forms.Button();
            this.buttonUpArrow = new System.Windows.Forms.Button();
            this.buttonDownArrow = new System.Windows.Forms.Button();
            this.button_Torch = new System.Windows.Forms.Button();
            this.button_ZenmeRex = new System.Windows.Forms.Button();
            this.button_User = new System.Windows.Forms.Button();
            this.button_Zoom = new System.Windows.Forms.Button();
            this.button_Auto = new System.Windows.Forms.Button();
            this.button_Manual = new System.Windows.Forms.Button();
            this.button_Rescale = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panelCameraControl = new System.Windows.Forms.Panel();
            this.radioButtonSmartView = new System.Windows.Forms.RadioButton();
            this.radioButtonCamera = new System.Windows.Forms.RadioButton();
            this.lblCameraControl = new System.Windows.Forms.Label();
            this.lbl_FPS = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panelCameraControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripButton,
            this.playToolStripButton,
            this.pauseToolStripButton,
            this.onScreenDisplayCheckBox});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip1.Size = new System.Drawing.Size(884, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.Click += new System.EventHandler(this.SaveToolStripButtonClick);
            // 
            // playToolStripButton
            // 
            this.playToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.playToolStripButton.Name = "playToolStripButton";
            this.playToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.playToolStripButton.Visible = false;
            this.playToolStripButton.Click += new System.EventHandler(this.PlayPauseToolStripButtonClick);
            // 
            // pauseToolStripButton
            // 
            this.pauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pauseToolStripButton.Name = "pauseToolStripButton";
            this.pauseToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.pauseToolStripButton.Click += new System.EventHandler(this.PlayPauseToolStripButtonClick);
            // 
            // onScreenDisplayCheckBox
            // 
            this.onScreenDisplayCheckBox.Checked = true;
            this.onScreenDisplayCheckBox.Name = "onScreenDisplayCheckBox";
            this.onScreenDisplayCheckBox.Size = new System.Drawing.Size(113, 22);
            this.onScreenDisplayCheckBox.Text = "Display Graphics";
            this.onScreenDisplayCheckBox.Click += new System.EventHandler(this.onScreenDisplayCheckBox_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "bmp";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(6);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.button_HideShowControls);
            this.splitContainer1.Panel1.Controls.Add(this.pictureBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.splitContainer1.Panel2.Controls.Add(this.button_TopMenu);
            this.splitContainer1.Panel2.Controls.Add(this.button_Laser);
            this.splitContainer1.Panel2.Controls.Add(this.button_F2);
            this.splitContainer1.Panel2.Controls.Add(this.button_F3);
            this.splitContainer1.Panel2.Controls.Add(this.button_Trigger);
            this.splitContainer1.Panel2.Controls.Add(this.button_F1);
            this.splitContainer1.Panel2.Controls.Add(this.buttonRightArrow);
            this.splitContainer1.Panel2.Controls.Add(this.buttonLeftArrow);
            this.splitContainer1.Panel2.Controls.Add(this.buttonUpArrow);
            this.splitContainer1.Panel2.Controls.Add(this.buttonDownArrow);
            this.splitContainer1.Panel2.Controls.Add(this.button_Torch);
            this.splitContainer1.Panel2.Controls.Add(this.button_ZenmeRex);
            this.splitContainer1.Panel2.Controls.Add(this.button_User);
            this.splitContainer1.Panel2.Controls.Add(this.button_Zoom);
            this.splitContainer1.Panel2.Controls.Add(this.button_Auto);
            this.splitContainer1.Panel2.Controls.Add(this.button_Manual);
            this.splitContainer1.Panel2.Controls.Add(this.button_Rescale);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Size = new System.Drawing.Size(884, 527);
            this.splitContainer1.SplitterDistance = 650;
            this.splitContainer1.SplitterWidth = 8;
            this.splitContainer1.TabIndex = 2;
            // 
            // button_HideShowControls
            // 
            this.button_HideShowControls.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button_HideShowControls.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_HideShowControls.Location = new System.Drawing.Point(628, 507);
            this.button_HideShowControls.Margin = new System.Windows.Forms.Padding(2);
            this.button_HideShowControls.Name = "button_HideShowControls";
            this.button_HideShowControls.Size = new System.Drawing.Size(20, 17);
            this.button_HideShowControls.TabIndex = 1;
            this.button_HideShowControls.UseVisualStyleBackColor = true;
            this.button_HideShowControls.Visible = false;
            this.button_HideShowControls.Click += new System.EventHandler(this.button_HideShowControls_Click);
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = System.Drawing.Color.Black;
            this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Margin = new System.Windows.Forms.Padding(2);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(650, 527);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;
            this.pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
            this.pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
            this.pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseUp);
            // 
            // button_TopMenu
            // 
            this.button_TopMenu.BackColor = System.Drawing.Color.White;
            this.button_TopMenu.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.TopMenuButton;
            this.button_TopMenu.Location = new System.Drawing.Point(139, 464);
            this.button_TopMenu.Margin = new System.Windows.Forms.Padding(6);
            this.button_TopMenu.Name = "button_TopMenu";
            this.button_TopMenu.Size = new System.Drawing.Size(69, 54);
            this.button_TopMenu.TabIndex = 15;
            this.button_TopMenu.UseVisualStyleBackColor = false;
            this.button_TopMenu.Click += new System.EventHandler(this.button_TopMenu_Click_Orion);
            // 
            // button_Laser
            // 
            this.button_Laser.BackColor = System.Drawing.Color.Black;
            this.button_Laser.ForeColor = System.Drawing.Color.White;
            this.button_Laser.Location = new System.Drawing.Point(17, 442);
            this.button_Laser.Margin = new System.Windows.Forms.Padding(6);
            this.button_Laser.Name = "button_Laser";
            this.button_Laser.Size = new System.Drawing.Size(75, 35);
            this.button_Laser.TabIndex = 13;
            this.button_Laser.Text = "Laser";
            this.button_Laser.UseVisualStyleBackColor = false;
            this.button_Laser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_Laser_MouseDown_Orion);
            this.button_Laser.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_Laser_MouseUp_Orion);
            // 
            // button_F2
            // 
            this.button_F2.BackColor = System.Drawing.Color.CornflowerBlue;
            this.button_F2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_F2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_F2.Location = new System.Drawing.Point(4, 70);
            this.button_F2.Margin = new System.Windows.Forms.Padding(6);
            this.button_F2.Name = "button_F2";
            this.button_F2.Size = new System.Drawing.Size(70, 34);
            this.button_F2.TabIndex = 11;
            this.button_F2.Text = "F2";
            this.button_F2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.button_F2.UseVisualStyleBackColor = false;
            this.button_F2.Click += new System.EventHandler(this.button_F2_Click_Orion);
            // 
            // button_F3
            // 
            this.button_F3.BackColor = System.Drawing.Color.CornflowerBlue;
            this.button_F3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_F3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_F3.Location = new System.Drawing.Point(4, 122);
            this.button_F3.Margin = new System.Windows.Forms.Padding(6);
            this.button_F3.Name = "button_F3";
            this.button_F3.Size = new System.Drawing.Size(70, 34);
            this.button_F3.TabIndex = 12;
            this.button_F3.Text = "F3";
            this.button_F3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.button_F3.UseVisualStyleBackColor = false;
            this.button_F3.Click += new System.EventHandler(this.button_F3_Click_Orion);
            // 
            // button_Trigger
            // 
            this.button_Trigger.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.button_Trigger.ForeColor = System.Drawing.Color.White;
            this.button_Trigger.Location = new System.Drawing.Point(17, 483);
            this.button_Trigger.Margin = new System.Windows.Forms.Padding(6);
            this.button_Trigger.Name = "button_Trigger";
            this.button_Trigger.Size = new System.Drawing.Size(75, 35);
            this.button_Trigger.TabIndex = 14;
            this.button_Trigger.Text = "Trigger";
            this.button_Trigger.UseVisualStyleBackColor = false;
            this.button_Trigger.Click += new System.EventHandler(this.button_Trigger_Click_Orion);
            // 
            // button_F1
            // 
            this.button_F1.BackColor = System.Drawing.Color.CornflowerBlue;
            this.button_F1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_F1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_F1.Location = new System.Drawing.Point(4, 19);
            this.button_F1.Margin = new System.Windows.Forms.Padding(6);
            this.button_F1.Name = "button_F1";
            this.button_F1.Size = new System.Drawing.Size(70, 34);
            this.button_F1.TabIndex = 10;
            this.button_F1.Text = "F1";
            this.button_F1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.button_F1.UseVisualStyleBackColor = false;
            this.button_F1.Click += new System.EventHandler(this.button_F1_Click_Orion);
            // 
            // buttonRightArrow
            // 
            this.buttonRightArrow.BackColor = System.Drawing.Color.CornflowerBlue;
            this.buttonRightArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.RightArrowButtonOrion;
            this.buttonRightArrow.Location = new System.Drawing.Point(192, 54);
            this.buttonRightArrow.Margin = new System.Windows.Forms.Padding(6);
            this.buttonRightArrow.Name = "buttonRightArrow";
            this.buttonRightArrow.Size = new System.Drawing.Size(30, 60);
            this.buttonRightArrow.TabIndex = 14;
            this.buttonRightArrow.Text = " ";
            this.buttonRightArrow.UseVisualStyleBackColor = false;
            this.buttonRightArrow.Click += new System.EventHandler(this.buttonRightArrow_Click_Orion);
            // 
            // buttonLeftArrow
            // 
            this.buttonLeftArrow.BackColor = System.Drawing.Color.CornflowerBlue;
            this.buttonLeftArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.LeftArrowButtonOrion;
            this.buttonLeftArrow.Location = new System.Drawing.Point(91, 54);
            this.buttonLeftArrow.Margin = new System.Windows.Forms.Padding(6);
            this.buttonLeftArrow.Name = "buttonLeftArrow";
            this.buttonLeftArrow.Size = new System.Drawing.Size(30, 60);
            this.buttonLeftArrow.TabIndex = 2;
            this.buttonLeftArrow.Text = " ";
            this.buttonLeftArrow.UseVisualStyleBackColor = false;
            this.buttonLeftArrow.Click += new System.EventHandler(this.buttonLeftArrow_Click_Orion);
            // 
            // buttonUpArrow
            // 
            this.buttonUpArrow.BackColor = System.Drawing.Color.CornflowerBlue;
            this.buttonUpArrow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonUpArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.UpArrowButtonOrion;
            this.buttonUpArrow.Location = new System.Drawing.Point(127, 18);
            this.buttonUpArrow.Margin = new System.Windows.Forms.Padding(6);
            this.buttonUpArrow.Name = "buttonUpArrow";
            this.buttonUpArrow.Size = new System.Drawing.Size(60, 30);
            this.buttonUpArrow.TabIndex = 13;
            this.buttonUpArrow.Text = " ";
            this.buttonUpArrow.UseVisualStyleBackColor = false;
            this.buttonUpArrow.Click += new System.EventHandler(this.buttonUpArrow_Click_Orion);
            // 
            // buttonDownArrow
            // 
            this.buttonDownArrow.BackColor = System.Drawing.Color.CornflowerBlue;
            this.buttonDownArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.DownArrowButtonOrion;
            this.buttonDownArrow.Location = new System.Drawing.Point(127, 126);
            this.buttonDownArrow.Margin = new System.Windows.Forms.Padding(6);
            this.buttonDownArrow.Name = "buttonDownArrow";
            this.buttonDownArrow.Size = new System.Drawing.Size(60, 30);
            this.buttonDownArrow.TabIndex = 15;
            this.buttonDownArrow.Text = " ";
            this.buttonDownArrow.UseVisualStyleBackColor = false;
            this.buttonDownArrow.Click += new System.EventHandler(this.buttonDownArrow_Click_Orion);
            // 
            // button_Torch
            // 
            this.button_Torch.BackColor = System.Drawing.Color.Gray;
            this.button_Torch.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_Torch.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.TorchButton;
            this.button_Torch.Location = new System.Drawing.Point(155, 369);
            this.button_Torch.Name = "button_Torch";
            this.button_Torch.Size = new System.Drawing.Size(67, 34);
            this.button_Torch.TabIndex = 22;
            this.button_Torch.UseVisualStyleBackColor = false;
            this.button_Torch.Click += new System.EventHandler(this.button_Torch_Click);
            // 
            // button_ZenmeRex
            // 
            this.button_ZenmeRex.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))));
            this.button_ZenmeRex.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.ZenmeRexButton;
            this.button_ZenmeRex.Location = new System.Drawing.Point(7, 332);
            this.button_ZenmeRex.Name = "button_ZenmeRex";
            this.button_ZenmeRex.Size = new System.Drawing.Size(75, 71);
            this.button_ZenmeRex.TabIndex = 21;
            this.button_ZenmeRex.UseVisualStyleBackColor = false;
            this.button_ZenmeRex.Click += new System.EventHandler(this.button_ZenmeRex_Click);
            // 
            // button_User
            // 
            this.button_User.BackColor = System.Drawing.Color.Gray;
            this.button_User.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_User.Location = new System.Drawing.Point(116, 268);
            this.button_User.Name = "button_User";
            this.button_User.Size = new System.Drawing.Size(67, 34);
            this.button_User.TabIndex = 20;
            this.button_User.Text = "MEMORY";
            this.button_User.UseVisualStyleBackColor = false;
            this.button_User.Click += new System.EventHandler(this.button_Memory_Click);
            // 
            // button_Zoom
            // 
            this.button_Zoom.BackColor = System.Drawing.Color.Gray;
            this.button_Zoom.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_Zoom.Location = new System.Drawing.Point(43, 268);
            this.button_Zoom.Name = "button_Zoom";
            this.button_Zoom.Size = new System.Drawing.Size(67, 34);
            this.button_Zoom.TabIndex = 19;
            this.button_Zoom.Text = "ZOOM";
            this.button_Zoom.UseVisualStyleBackColor = false;
            this.button_Zoom.Click += new System.EventHandler(this.button_Zoom_Click);
            // 
            // button_Auto
            // 
            this.button_Auto.BackColor = System.Drawing.Color.Gray;
            this.button_Auto.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_Auto.Location = new System.Drawing.Point(155, 216);
            this.button_Auto.Name = "button_Auto";
            this.button_Auto.Size = new System.Drawing.Size(71, 33);
            this.button_Auto.TabIndex = 18;
            this.button_Auto.Text = "IR FUSION";
            this.button_Auto.UseVisualStyleBackColor = false;
            this.button_Auto.Click += new System.EventHandler(this.button_IRFusion_Click);
            // 
            // button_Manual
            // 
            this.button_Manual.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.button_Manual.Location = new System.Drawing.Point(82, 216);
            this.button_Manual.Name = "button_Manual";
            this.button_Manual.Size = new System.Drawing.Size(67, 34);
            this.button_Manual.TabIndex = 17;
            this.button_Manual.Text = "AUTO MANUAL";
            this.button_Manual.UseVisualStyleBackColor = false;
            this.button_Manual.Click += new System.EventHandler(this.button_AutoManual_Click);
            // 
            // button_Rescale
            // 
            this.button_Rescale.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.button_Rescale.Location = new System.Drawing.Point(7, 216);
            this.button_Rescale.Name = "button_Rescale";
            this.button_Rescale.Size = new System.Drawing.Size(67, 34);
            this.button_Rescale.TabIndex = 16;
            this.button_Rescale.Text = "RESCALE";
            this.button_Rescale.UseVisualStyleBackColor = false;
            this.button_Rescale.Click += new System.EventHandler(this.button_Rescale_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(7, 428);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(215, 96);
            this.groupBox1.TabIndex = 23;
            this.groupBox1.TabStop = false;
            // 
            // panelCameraControl
            // 
            this.panelCameraControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCameraControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCameraControl.Controls.Add(this.radioButtonSmartView);
            this.panelCameraControl.Controls.Add(this.radioButtonCamera);
            this.panelCameraControl.Controls.Add(this.lblCameraControl);
            this.panelCameraControl.Location = new System.Drawing.Point(7, 0);
            this.panelCameraControl.Margin = new System.Windows.Forms.Padding(2);
            this.panelCameraControl.Name = "panelCameraControl";
            this.panelCameraControl.Size = new System.Drawing.Size(300, 25);
            this.panelCameraControl.TabIndex = 2;
            // 
            // radioButtonSmartView
            // 
            this.radioButtonSmartView.AutoSize = true;
            this.radioButtonSmartView.Location = new System.Drawing.Point(191, 3);
            this.radioButtonSmartView.Margin = new System.Windows.Forms.Padding(2);
            this.radioButtonSmartView.Name = "radioButtonSmartView";
            this.radioButtonSmartView.Size = new System.Drawing.Size(75, 17);
            this.radioButtonSmartView.TabIndex = 2;
            this.radioButtonSmartView.TabStop = true;
            this.radioButtonSmartView.Text = "SmartView";
            this.radioButtonSmartView.UseVisualStyleBackColor = true;
            this.radioButtonSmartView.CheckedChanged += new System.EventHandler(this.radioButtonSmartView_CheckedChanged);
            // 
            // radioButtonCamera
            // 
            this.radioButtonCamera.AutoSize = true;
            this.radioButtonCamera.Location = new System.Drawing.Point(103, 3);
            this.radioButtonCamera.Margin = new System.Windows.Forms.Padding(2);
            this.radioButtonCamera.Name = "radioButtonCamera";
            this.radioButtonCamera.Size = new System.Drawing.Size(61, 17);
            this.radioButtonCamera.TabIndex = 1;
            this.radioButtonCamera.TabStop = true;
            this.radioButtonCamera.Text = "Camera";
            this.radioButtonCamera.UseVisualStyleBackColor = true;
            // 
            // lblCameraControl
            // 
            this.lblCameraControl.AutoSize = true;
            this.lblCameraControl.Location = new System.Drawing.Point(2, 4);
            this.lblCameraControl.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCameraControl.Name = "lblCameraControl";
            this.lblCameraControl.Size = new System.Drawing.Size(82, 13);
            this.lblCameraControl.TabIndex = 0;
            this.lblCameraControl.Text = "Camera Control:";
            // 
            // lbl_FPS
            // 
            this.lbl_FPS.AutoSize = true;
            this.lbl_FPS.Location = new System.Drawing.Point(376, 6);
            this.lbl_FPS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbl_FPS.Name = "lbl_FPS";
            this.lbl_FPS.Size = new System.Drawing.Size(30, 13);
            this.lbl_FPS.TabIndex = 4;
            this.lbl_FPS.Text = "FPS:";
            // 
            // timer1
            // 
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.TimerTick);
            // 
            // USBVideoDialog_Orion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 552);

            this.Controls.Add(this.lbl_FPS);
            this.Controls.Add(this.panelCameraControl);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MinimumSize = new System.Drawing.Size(600, 352);
            this.Name = "USBVideoDialog_Orion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Remote Display";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UsbVideoDialog_FormClosing);
            this.Load += new System.EventHandler(this.UsbVideoDialogLoad);
            this.SizeChanged += new System.EventHandler(this.UsbVideoDialog_SizeChanged);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panelCameraControl.ResumeLayout(false);
            this.panelCameraControl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
