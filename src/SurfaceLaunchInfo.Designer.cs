namespace SkySonde_Processor
{
    partial class SurfaceLaunchInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ozoneRHCorrectionNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.ozonePumpFlowrateNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.ozoneCellBackgroundNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.surfaceHumidityNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.surfaceTemperatureNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.surfacePressureNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.launchAltitudeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.loadFirstGoodValuesButton = new System.Windows.Forms.Button();
            this.loadDescriptionValuesButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.calculateLaunchPointButton = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.independentVariableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.altitudeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pressureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.temperatureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.humidityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ozoneRHCorrectionNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ozonePumpFlowrateNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ozoneCellBackgroundNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.surfaceHumidityNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.surfaceTemperatureNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.surfacePressureNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.launchAltitudeNumericUpDown)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zedGraphControl1.Location = new System.Drawing.Point(12, 39);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.PanButtons2 = System.Windows.Forms.MouseButtons.None;
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.Size = new System.Drawing.Size(859, 377);
            this.zedGraphControl1.TabIndex = 0;
            this.zedGraphControl1.UseExtendedPrintDialog = true;
            this.zedGraphControl1.ZoomButtons = System.Windows.Forms.MouseButtons.Middle;
            this.zedGraphControl1.ZoomButtons2 = System.Windows.Forms.MouseButtons.Left;
            this.zedGraphControl1.ZoomModifierKeys2 = System.Windows.Forms.Keys.Alt;
            this.zedGraphControl1.MouseDownEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.zedGraphControl1_MouseDownEvent);
            this.zedGraphControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.zedGraphControl1_KeyDown);
            this.zedGraphControl1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.zedGraphControl1_KeyUp);
            this.zedGraphControl1.MouseEnter += new System.EventHandler(this.zedGraphControl1_MouseEnter);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.ozoneRHCorrectionNumericUpDown);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.ozonePumpFlowrateNumericUpDown);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.ozoneCellBackgroundNumericUpDown);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.surfaceHumidityNumericUpDown);
            this.groupBox1.Controls.Add(this.surfaceTemperatureNumericUpDown);
            this.groupBox1.Controls.Add(this.surfacePressureNumericUpDown);
            this.groupBox1.Controls.Add(this.launchAltitudeNumericUpDown);
            this.groupBox1.Controls.Add(this.loadFirstGoodValuesButton);
            this.groupBox1.Controls.Add(this.loadDescriptionValuesButton);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 451);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(859, 121);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Surface / Launch Information";
            // 
            // ozoneRHCorrectionNumericUpDown
            // 
            this.ozoneRHCorrectionNumericUpDown.DecimalPlaces = 2;
            this.ozoneRHCorrectionNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.ozoneRHCorrectionNumericUpDown.Location = new System.Drawing.Point(449, 66);
            this.ozoneRHCorrectionNumericUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.ozoneRHCorrectionNumericUpDown.Name = "ozoneRHCorrectionNumericUpDown";
            this.ozoneRHCorrectionNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.ozoneRHCorrectionNumericUpDown.TabIndex = 20;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(293, 68);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(128, 13);
            this.label7.TabIndex = 19;
            this.label7.Text = "Ozone RH Correction [%]:";
            // 
            // ozonePumpFlowrateNumericUpDown
            // 
            this.ozonePumpFlowrateNumericUpDown.DecimalPlaces = 2;
            this.ozonePumpFlowrateNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.ozonePumpFlowrateNumericUpDown.Location = new System.Drawing.Point(449, 40);
            this.ozonePumpFlowrateNumericUpDown.Name = "ozonePumpFlowrateNumericUpDown";
            this.ozonePumpFlowrateNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.ozonePumpFlowrateNumericUpDown.TabIndex = 18;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(293, 42);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(143, 13);
            this.label6.TabIndex = 17;
            this.label6.Text = "Ozone Pump Flow [s/100ml]:";
            // 
            // ozoneCellBackgroundNumericUpDown
            // 
            this.ozoneCellBackgroundNumericUpDown.DecimalPlaces = 3;
            this.ozoneCellBackgroundNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.ozoneCellBackgroundNumericUpDown.Location = new System.Drawing.Point(449, 14);
            this.ozoneCellBackgroundNumericUpDown.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.ozoneCellBackgroundNumericUpDown.Name = "ozoneCellBackgroundNumericUpDown";
            this.ozoneCellBackgroundNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.ozoneCellBackgroundNumericUpDown.TabIndex = 16;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(293, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(144, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Ozone Cell Background [uA]:";
            // 
            // surfaceHumidityNumericUpDown
            // 
            this.surfaceHumidityNumericUpDown.DecimalPlaces = 2;
            this.surfaceHumidityNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.surfaceHumidityNumericUpDown.Location = new System.Drawing.Point(162, 92);
            this.surfaceHumidityNumericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.surfaceHumidityNumericUpDown.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            -2147483648});
            this.surfaceHumidityNumericUpDown.Name = "surfaceHumidityNumericUpDown";
            this.surfaceHumidityNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.surfaceHumidityNumericUpDown.TabIndex = 14;
            // 
            // surfaceTemperatureNumericUpDown
            // 
            this.surfaceTemperatureNumericUpDown.DecimalPlaces = 2;
            this.surfaceTemperatureNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.surfaceTemperatureNumericUpDown.Location = new System.Drawing.Point(162, 65);
            this.surfaceTemperatureNumericUpDown.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.surfaceTemperatureNumericUpDown.Minimum = new decimal(new int[] {
            300,
            0,
            0,
            -2147483648});
            this.surfaceTemperatureNumericUpDown.Name = "surfaceTemperatureNumericUpDown";
            this.surfaceTemperatureNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.surfaceTemperatureNumericUpDown.TabIndex = 13;
            // 
            // surfacePressureNumericUpDown
            // 
            this.surfacePressureNumericUpDown.DecimalPlaces = 2;
            this.surfacePressureNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.surfacePressureNumericUpDown.Location = new System.Drawing.Point(162, 40);
            this.surfacePressureNumericUpDown.Maximum = new decimal(new int[] {
            1500,
            0,
            0,
            0});
            this.surfacePressureNumericUpDown.Name = "surfacePressureNumericUpDown";
            this.surfacePressureNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.surfacePressureNumericUpDown.TabIndex = 12;
            // 
            // launchAltitudeNumericUpDown
            // 
            this.launchAltitudeNumericUpDown.DecimalPlaces = 3;
            this.launchAltitudeNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.launchAltitudeNumericUpDown.Location = new System.Drawing.Point(162, 14);
            this.launchAltitudeNumericUpDown.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            -2147418112});
            this.launchAltitudeNumericUpDown.Name = "launchAltitudeNumericUpDown";
            this.launchAltitudeNumericUpDown.Size = new System.Drawing.Size(81, 20);
            this.launchAltitudeNumericUpDown.TabIndex = 11;
            // 
            // loadFirstGoodValuesButton
            // 
            this.loadFirstGoodValuesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.loadFirstGoodValuesButton.Location = new System.Drawing.Point(710, 89);
            this.loadFirstGoodValuesButton.Name = "loadFirstGoodValuesButton";
            this.loadFirstGoodValuesButton.Size = new System.Drawing.Size(143, 23);
            this.loadFirstGoodValuesButton.TabIndex = 10;
            this.loadFirstGoodValuesButton.Text = "Load First Good Values";
            this.loadFirstGoodValuesButton.UseVisualStyleBackColor = true;
            // 
            // loadDescriptionValuesButton
            // 
            this.loadDescriptionValuesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.loadDescriptionValuesButton.Location = new System.Drawing.Point(710, 63);
            this.loadDescriptionValuesButton.Name = "loadDescriptionValuesButton";
            this.loadDescriptionValuesButton.Size = new System.Drawing.Size(143, 23);
            this.loadDescriptionValuesButton.TabIndex = 9;
            this.loadDescriptionValuesButton.Text = "Load Description Values";
            this.loadDescriptionValuesButton.UseVisualStyleBackColor = true;
            this.loadDescriptionValuesButton.Click += new System.EventHandler(this.loadDescriptionValuesButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(110, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Launch Altitude [km]: ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(126, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Surface Humidity [RH%]: ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Surface Temperature [deg C]: ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(117, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Surface Pressure [mb]: ";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(796, 581);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 8;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // calculateLaunchPointButton
            // 
            this.calculateLaunchPointButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.calculateLaunchPointButton.Location = new System.Drawing.Point(722, 422);
            this.calculateLaunchPointButton.Name = "calculateLaunchPointButton";
            this.calculateLaunchPointButton.Size = new System.Drawing.Size(149, 23);
            this.calculateLaunchPointButton.TabIndex = 9;
            this.calculateLaunchPointButton.Text = "Calculate Launch Point";
            this.calculateLaunchPointButton.UseVisualStyleBackColor = true;
            this.calculateLaunchPointButton.Click += new System.EventHandler(this.calculateLaunchPointButton_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.independentVariableToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(883, 24);
            this.menuStrip1.TabIndex = 10;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // independentVariableToolStripMenuItem
            // 
            this.independentVariableToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.altitudeToolStripMenuItem,
            this.pressureToolStripMenuItem,
            this.temperatureToolStripMenuItem,
            this.humidityToolStripMenuItem});
            this.independentVariableToolStripMenuItem.Name = "independentVariableToolStripMenuItem";
            this.independentVariableToolStripMenuItem.Size = new System.Drawing.Size(130, 20);
            this.independentVariableToolStripMenuItem.Text = "&Independent Variable";
            // 
            // altitudeToolStripMenuItem
            // 
            this.altitudeToolStripMenuItem.Name = "altitudeToolStripMenuItem";
            this.altitudeToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.altitudeToolStripMenuItem.Text = "&Altitude";
            this.altitudeToolStripMenuItem.Click += new System.EventHandler(this.altitudeToolStripMenuItem_Click);
            // 
            // pressureToolStripMenuItem
            // 
            this.pressureToolStripMenuItem.Name = "pressureToolStripMenuItem";
            this.pressureToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.pressureToolStripMenuItem.Text = "&Pressure";
            this.pressureToolStripMenuItem.Click += new System.EventHandler(this.pressureToolStripMenuItem_Click);
            // 
            // temperatureToolStripMenuItem
            // 
            this.temperatureToolStripMenuItem.Name = "temperatureToolStripMenuItem";
            this.temperatureToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.temperatureToolStripMenuItem.Text = "&Temperature";
            this.temperatureToolStripMenuItem.Click += new System.EventHandler(this.temperatureToolStripMenuItem_Click);
            // 
            // humidityToolStripMenuItem
            // 
            this.humidityToolStripMenuItem.Name = "humidityToolStripMenuItem";
            this.humidityToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.humidityToolStripMenuItem.Text = "&Humidity";
            this.humidityToolStripMenuItem.Click += new System.EventHandler(this.humidityToolStripMenuItem_Click);
            // 
            // SurfaceLaunchInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(883, 616);
            this.Controls.Add(this.calculateLaunchPointButton);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.zedGraphControl1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "SurfaceLaunchInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Surface / Launch Information";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ozoneRHCorrectionNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ozonePumpFlowrateNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ozoneCellBackgroundNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.surfaceHumidityNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.surfaceTemperatureNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.surfacePressureNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.launchAltitudeNumericUpDown)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ZedGraph.ZedGraphControl zedGraphControl1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button loadFirstGoodValuesButton;
        private System.Windows.Forms.Button loadDescriptionValuesButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button calculateLaunchPointButton;
        private System.Windows.Forms.NumericUpDown surfaceHumidityNumericUpDown;
        private System.Windows.Forms.NumericUpDown surfaceTemperatureNumericUpDown;
        private System.Windows.Forms.NumericUpDown surfacePressureNumericUpDown;
        private System.Windows.Forms.NumericUpDown launchAltitudeNumericUpDown;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem independentVariableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem altitudeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pressureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem temperatureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem humidityToolStripMenuItem;
        private System.Windows.Forms.NumericUpDown ozoneRHCorrectionNumericUpDown;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown ozonePumpFlowrateNumericUpDown;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown ozoneCellBackgroundNumericUpDown;
        private System.Windows.Forms.Label label5;

    }
}
