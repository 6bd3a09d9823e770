namespace SkySonde_Processor
{
    partial class SkySondeSettingsDialog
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
            this.mlsGroupBox = new System.Windows.Forms.GroupBox();
            this.mlsDataServerLabel = new System.Windows.Forms.Label();
            this.mlsDataServerComboBox = new System.Windows.Forms.ComboBox();
            this.mlsCoincidenceHoursLabel = new System.Windows.Forms.Label();
            this.mlsCoincidenceHoursTextBox = new System.Windows.Forms.TextBox();
            this.mlsCoincidenceDegLatLabel = new System.Windows.Forms.Label();
            this.mlsCoincidenceDegLatTextBox = new System.Windows.Forms.TextBox();
            this.mlsCoincidenceDegLonLabel = new System.Windows.Forms.Label();
            this.mlsCoincidenceDegLonTextBox = new System.Windows.Forms.TextBox();
            this.mlsVersionLabel = new System.Windows.Forms.Label();
            this.mlsVersionComboBox = new System.Windows.Forms.ComboBox();
            this.downloadNearRealTimeMLSDataCheckBox = new System.Windows.Forms.CheckBox();
            this.earthdataUsernameLabel = new System.Windows.Forms.Label();
            this.earthdataUsernameTextBox = new System.Windows.Forms.TextBox();
            this.earthdataPasswordLabel = new System.Windows.Forms.Label();
            this.earthdataPasswordTextBox = new System.Windows.Forms.TextBox();
            this.windGroupBox = new System.Windows.Forms.GroupBox();
            this.windCalculationWindowSizeLabel = new System.Windows.Forms.Label();
            this.windCalculationWindowSizeTextBox = new System.Windows.Forms.TextBox();
            this.windCalculationUsePercentileMeanCheckBox = new System.Windows.Forms.CheckBox();
            this.bypassWindCalculationsCheckBox = new System.Windows.Forms.CheckBox();
            this.outputGroupBox = new System.Windows.Forms.GroupBox();
            this.organizationNameLabel = new System.Windows.Forms.Label();
            this.organizationNameTextBox = new System.Windows.Forms.TextBox();
            this.investigatorsLabel = new System.Windows.Forms.Label();
            this.investigatorsTextBox = new System.Windows.Forms.TextBox();
            this.outputFullDateTimeColumnsInFleoutCheckBox = new System.Windows.Forms.CheckBox();
            this.useFlightNumForCustomSeriesNamesCheckBox = new System.Windows.Forms.CheckBox();
            this.outputWaterVaporDataCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.mlsGroupBox.SuspendLayout();
            this.windGroupBox.SuspendLayout();
            this.outputGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mlsGroupBox
            // 
            this.mlsGroupBox.Controls.Add(this.mlsDataServerLabel);
            this.mlsGroupBox.Controls.Add(this.mlsDataServerComboBox);
            this.mlsGroupBox.Controls.Add(this.mlsCoincidenceHoursLabel);
            this.mlsGroupBox.Controls.Add(this.mlsCoincidenceHoursTextBox);
            this.mlsGroupBox.Controls.Add(this.mlsCoincidenceDegLatLabel);
            this.mlsGroupBox.Controls.Add(this.mlsCoincidenceDegLatTextBox);
            this.mlsGroupBox.Controls.Add(this.mlsCoincidenceDegLonLabel);
            this.mlsGroupBox.Controls.Add(this.mlsCoincidenceDegLonTextBox);
            this.mlsGroupBox.Controls.Add(this.mlsVersionLabel);
            this.mlsGroupBox.Controls.Add(this.mlsVersionComboBox);
            this.mlsGroupBox.Controls.Add(this.downloadNearRealTimeMLSDataCheckBox);
            this.mlsGroupBox.Controls.Add(this.earthdataUsernameLabel);
            this.mlsGroupBox.Controls.Add(this.earthdataUsernameTextBox);
            this.mlsGroupBox.Controls.Add(this.earthdataPasswordLabel);
            this.mlsGroupBox.Controls.Add(this.earthdataPasswordTextBox);
            this.mlsGroupBox.Location = new System.Drawing.Point(12, 12);
            this.mlsGroupBox.Name = "mlsGroupBox";
            this.mlsGroupBox.Size = new System.Drawing.Size(476, 236);
            this.mlsGroupBox.TabIndex = 0;
            this.mlsGroupBox.TabStop = false;
            this.mlsGroupBox.Text = "MLS Satellite Data";
            // 
            // mlsDataServerLabel
            // 
            this.mlsDataServerLabel.AutoSize = true;
            this.mlsDataServerLabel.Location = new System.Drawing.Point(10, 25);
            this.mlsDataServerLabel.Name = "mlsDataServerLabel";
            this.mlsDataServerLabel.Size = new System.Drawing.Size(70, 13);
            this.mlsDataServerLabel.TabIndex = 0;
            this.mlsDataServerLabel.Text = "Data server:";
            // 
            // mlsDataServerComboBox
            // 
            this.mlsDataServerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mlsDataServerComboBox.FormattingEnabled = true;
            this.mlsDataServerComboBox.Location = new System.Drawing.Point(170, 22);
            this.mlsDataServerComboBox.Name = "mlsDataServerComboBox";
            this.mlsDataServerComboBox.Size = new System.Drawing.Size(296, 21);
            this.mlsDataServerComboBox.TabIndex = 1;
            // 
            // mlsCoincidenceHoursLabel
            // 
            this.mlsCoincidenceHoursLabel.AutoSize = true;
            this.mlsCoincidenceHoursLabel.Location = new System.Drawing.Point(10, 51);
            this.mlsCoincidenceHoursLabel.Name = "mlsCoincidenceHoursLabel";
            this.mlsCoincidenceHoursLabel.Size = new System.Drawing.Size(135, 13);
            this.mlsCoincidenceHoursLabel.TabIndex = 2;
            this.mlsCoincidenceHoursLabel.Text = "Coincidence time [hours]:";
            // 
            // mlsCoincidenceHoursTextBox
            // 
            this.mlsCoincidenceHoursTextBox.Location = new System.Drawing.Point(170, 48);
            this.mlsCoincidenceHoursTextBox.Name = "mlsCoincidenceHoursTextBox";
            this.mlsCoincidenceHoursTextBox.Size = new System.Drawing.Size(80, 20);
            this.mlsCoincidenceHoursTextBox.TabIndex = 3;
            // 
            // mlsCoincidenceDegLatLabel
            // 
            this.mlsCoincidenceDegLatLabel.AutoSize = true;
            this.mlsCoincidenceDegLatLabel.Location = new System.Drawing.Point(10, 77);
            this.mlsCoincidenceDegLatLabel.Name = "mlsCoincidenceDegLatLabel";
            this.mlsCoincidenceDegLatLabel.Size = new System.Drawing.Size(145, 13);
            this.mlsCoincidenceDegLatLabel.TabIndex = 4;
            this.mlsCoincidenceDegLatLabel.Text = "Coincidence latitude [deg]:";
            // 
            // mlsCoincidenceDegLatTextBox
            // 
            this.mlsCoincidenceDegLatTextBox.Location = new System.Drawing.Point(170, 74);
            this.mlsCoincidenceDegLatTextBox.Name = "mlsCoincidenceDegLatTextBox";
            this.mlsCoincidenceDegLatTextBox.Size = new System.Drawing.Size(80, 20);
            this.mlsCoincidenceDegLatTextBox.TabIndex = 5;
            // 
            // mlsCoincidenceDegLonLabel
            // 
            this.mlsCoincidenceDegLonLabel.AutoSize = true;
            this.mlsCoincidenceDegLonLabel.Location = new System.Drawing.Point(10, 103);
            this.mlsCoincidenceDegLonLabel.Name = "mlsCoincidenceDegLonLabel";
            this.mlsCoincidenceDegLonLabel.Size = new System.Drawing.Size(150, 13);
            this.mlsCoincidenceDegLonLabel.TabIndex = 6;
            this.mlsCoincidenceDegLonLabel.Text = "Coincidence longitude [deg]:";
            // 
            // mlsCoincidenceDegLonTextBox
            // 
            this.mlsCoincidenceDegLonTextBox.Location = new System.Drawing.Point(170, 100);
            this.mlsCoincidenceDegLonTextBox.Name = "mlsCoincidenceDegLonTextBox";
            this.mlsCoincidenceDegLonTextBox.Size = new System.Drawing.Size(80, 20);
            this.mlsCoincidenceDegLonTextBox.TabIndex = 7;
            // 
            // mlsVersionLabel
            // 
            this.mlsVersionLabel.AutoSize = true;
            this.mlsVersionLabel.Location = new System.Drawing.Point(10, 129);
            this.mlsVersionLabel.Name = "mlsVersionLabel";
            this.mlsVersionLabel.Size = new System.Drawing.Size(70, 13);
            this.mlsVersionLabel.TabIndex = 8;
            this.mlsVersionLabel.Text = "MLS version:";
            // 
            // mlsVersionComboBox
            // 
            this.mlsVersionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mlsVersionComboBox.FormattingEnabled = true;
            this.mlsVersionComboBox.Location = new System.Drawing.Point(170, 126);
            this.mlsVersionComboBox.Name = "mlsVersionComboBox";
            this.mlsVersionComboBox.Size = new System.Drawing.Size(80, 21);
            this.mlsVersionComboBox.TabIndex = 9;
            // 
            // downloadNearRealTimeMLSDataCheckBox
            // 
            this.downloadNearRealTimeMLSDataCheckBox.AutoSize = true;
            this.downloadNearRealTimeMLSDataCheckBox.Location = new System.Drawing.Point(10, 152);
            this.downloadNearRealTimeMLSDataCheckBox.Name = "downloadNearRealTimeMLSDataCheckBox";
            this.downloadNearRealTimeMLSDataCheckBox.Size = new System.Drawing.Size(212, 17);
            this.downloadNearRealTimeMLSDataCheckBox.TabIndex = 10;
            this.downloadNearRealTimeMLSDataCheckBox.Text = "Download near-real-time MLS data";
            this.downloadNearRealTimeMLSDataCheckBox.UseVisualStyleBackColor = true;
            // 
            // earthdataUsernameLabel
            // 
            this.earthdataUsernameLabel.AutoSize = true;
            this.earthdataUsernameLabel.Location = new System.Drawing.Point(10, 181);
            this.earthdataUsernameLabel.Name = "earthdataUsernameLabel";
            this.earthdataUsernameLabel.Size = new System.Drawing.Size(105, 13);
            this.earthdataUsernameLabel.TabIndex = 11;
            this.earthdataUsernameLabel.Text = "Earthdata username:";
            // 
            // earthdataUsernameTextBox
            // 
            this.earthdataUsernameTextBox.Location = new System.Drawing.Point(170, 178);
            this.earthdataUsernameTextBox.Name = "earthdataUsernameTextBox";
            this.earthdataUsernameTextBox.Size = new System.Drawing.Size(200, 20);
            this.earthdataUsernameTextBox.TabIndex = 12;
            // 
            // earthdataPasswordLabel
            // 
            this.earthdataPasswordLabel.AutoSize = true;
            this.earthdataPasswordLabel.Location = new System.Drawing.Point(10, 207);
            this.earthdataPasswordLabel.Name = "earthdataPasswordLabel";
            this.earthdataPasswordLabel.Size = new System.Drawing.Size(105, 13);
            this.earthdataPasswordLabel.TabIndex = 13;
            this.earthdataPasswordLabel.Text = "Earthdata password:";
            // 
            // earthdataPasswordTextBox
            // 
            this.earthdataPasswordTextBox.Location = new System.Drawing.Point(170, 204);
            this.earthdataPasswordTextBox.Name = "earthdataPasswordTextBox";
            this.earthdataPasswordTextBox.PasswordChar = '*';
            this.earthdataPasswordTextBox.Size = new System.Drawing.Size(200, 20);
            this.earthdataPasswordTextBox.TabIndex = 14;
            // 
            // windGroupBox
            // 
            this.windGroupBox.Controls.Add(this.windCalculationWindowSizeLabel);
            this.windGroupBox.Controls.Add(this.windCalculationWindowSizeTextBox);
            this.windGroupBox.Controls.Add(this.windCalculationUsePercentileMeanCheckBox);
            this.windGroupBox.Controls.Add(this.bypassWindCalculationsCheckBox);
            this.windGroupBox.Location = new System.Drawing.Point(12, 256);
            this.windGroupBox.Name = "windGroupBox";
            this.windGroupBox.Size = new System.Drawing.Size(476, 106);
            this.windGroupBox.TabIndex = 1;
            this.windGroupBox.TabStop = false;
            this.windGroupBox.Text = "Wind Calculations";
            // 
            // windCalculationWindowSizeLabel
            // 
            this.windCalculationWindowSizeLabel.AutoSize = true;
            this.windCalculationWindowSizeLabel.Location = new System.Drawing.Point(10, 25);
            this.windCalculationWindowSizeLabel.Name = "windCalculationWindowSizeLabel";
            this.windCalculationWindowSizeLabel.Size = new System.Drawing.Size(70, 13);
            this.windCalculationWindowSizeLabel.TabIndex = 0;
            this.windCalculationWindowSizeLabel.Text = "Window size:";
            // 
            // windCalculationWindowSizeTextBox
            // 
            this.windCalculationWindowSizeTextBox.Location = new System.Drawing.Point(170, 22);
            this.windCalculationWindowSizeTextBox.Name = "windCalculationWindowSizeTextBox";
            this.windCalculationWindowSizeTextBox.Size = new System.Drawing.Size(80, 20);
            this.windCalculationWindowSizeTextBox.TabIndex = 1;
            // 
            // windCalculationUsePercentileMeanCheckBox
            // 
            this.windCalculationUsePercentileMeanCheckBox.AutoSize = true;
            this.windCalculationUsePercentileMeanCheckBox.Location = new System.Drawing.Point(10, 48);
            this.windCalculationUsePercentileMeanCheckBox.Name = "windCalculationUsePercentileMeanCheckBox";
            this.windCalculationUsePercentileMeanCheckBox.Size = new System.Drawing.Size(134, 17);
            this.windCalculationUsePercentileMeanCheckBox.TabIndex = 2;
            this.windCalculationUsePercentileMeanCheckBox.Text = "Use percentile mean";
            this.windCalculationUsePercentileMeanCheckBox.UseVisualStyleBackColor = true;
            // 
            // bypassWindCalculationsCheckBox
            // 
            this.bypassWindCalculationsCheckBox.AutoSize = true;
            this.bypassWindCalculationsCheckBox.Location = new System.Drawing.Point(10, 74);
            this.bypassWindCalculationsCheckBox.Name = "bypassWindCalculationsCheckBox";
            this.bypassWindCalculationsCheckBox.Size = new System.Drawing.Size(164, 17);
            this.bypassWindCalculationsCheckBox.TabIndex = 3;
            this.bypassWindCalculationsCheckBox.Text = "Bypass wind calculations";
            this.bypassWindCalculationsCheckBox.UseVisualStyleBackColor = true;
            // 
            // outputGroupBox
            // 
            this.outputGroupBox.Controls.Add(this.organizationNameLabel);
            this.outputGroupBox.Controls.Add(this.organizationNameTextBox);
            this.outputGroupBox.Controls.Add(this.investigatorsLabel);
            this.outputGroupBox.Controls.Add(this.investigatorsTextBox);
            this.outputGroupBox.Controls.Add(this.outputFullDateTimeColumnsInFleoutCheckBox);
            this.outputGroupBox.Controls.Add(this.useFlightNumForCustomSeriesNamesCheckBox);
            this.outputGroupBox.Controls.Add(this.outputWaterVaporDataCheckBox);
            this.outputGroupBox.Location = new System.Drawing.Point(12, 370);
            this.outputGroupBox.Name = "outputGroupBox";
            this.outputGroupBox.Size = new System.Drawing.Size(476, 236);
            this.outputGroupBox.TabIndex = 2;
            this.outputGroupBox.TabStop = false;
            this.outputGroupBox.Text = "Output Files";
            // 
            // organizationNameLabel
            // 
            this.organizationNameLabel.AutoSize = true;
            this.organizationNameLabel.Location = new System.Drawing.Point(10, 25);
            this.organizationNameLabel.Name = "organizationNameLabel";
            this.organizationNameLabel.Size = new System.Drawing.Size(100, 13);
            this.organizationNameLabel.TabIndex = 0;
            this.organizationNameLabel.Text = "Organization name:";
            // 
            // organizationNameTextBox
            // 
            this.organizationNameTextBox.Location = new System.Drawing.Point(170, 22);
            this.organizationNameTextBox.Name = "organizationNameTextBox";
            this.organizationNameTextBox.Size = new System.Drawing.Size(296, 20);
            this.organizationNameTextBox.TabIndex = 1;
            // 
            // investigatorsLabel
            // 
            this.investigatorsLabel.AutoSize = true;
            this.investigatorsLabel.Location = new System.Drawing.Point(10, 51);
            this.investigatorsLabel.Name = "investigatorsLabel";
            this.investigatorsLabel.Size = new System.Drawing.Size(150, 13);
            this.investigatorsLabel.TabIndex = 2;
            this.investigatorsLabel.Text = "Investigators (Last, First):";
            // 
            // investigatorsTextBox
            // 
            this.investigatorsTextBox.AcceptsReturn = true;
            this.investigatorsTextBox.Location = new System.Drawing.Point(170, 48);
            this.investigatorsTextBox.Multiline = true;
            this.investigatorsTextBox.Name = "investigatorsTextBox";
            this.investigatorsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.investigatorsTextBox.Size = new System.Drawing.Size(296, 98);
            this.investigatorsTextBox.TabIndex = 3;
            // 
            // outputFullDateTimeColumnsInFleoutCheckBox
            // 
            this.outputFullDateTimeColumnsInFleoutCheckBox.AutoSize = true;
            this.outputFullDateTimeColumnsInFleoutCheckBox.Location = new System.Drawing.Point(10, 154);
            this.outputFullDateTimeColumnsInFleoutCheckBox.Name = "outputFullDateTimeColumnsInFleoutCheckBox";
            this.outputFullDateTimeColumnsInFleoutCheckBox.Size = new System.Drawing.Size(248, 17);
            this.outputFullDateTimeColumnsInFleoutCheckBox.TabIndex = 4;
            this.outputFullDateTimeColumnsInFleoutCheckBox.Text = "Full date/time columns in fleout files";
            this.outputFullDateTimeColumnsInFleoutCheckBox.UseVisualStyleBackColor = true;
            // 
            // useFlightNumForCustomSeriesNamesCheckBox
            // 
            this.useFlightNumForCustomSeriesNamesCheckBox.AutoSize = true;
            this.useFlightNumForCustomSeriesNamesCheckBox.Location = new System.Drawing.Point(10, 180);
            this.useFlightNumForCustomSeriesNamesCheckBox.Name = "useFlightNumForCustomSeriesNamesCheckBox";
            this.useFlightNumForCustomSeriesNamesCheckBox.Size = new System.Drawing.Size(236, 17);
            this.useFlightNumForCustomSeriesNamesCheckBox.TabIndex = 5;
            this.useFlightNumForCustomSeriesNamesCheckBox.Text = "Flight number in custom series names";
            this.useFlightNumForCustomSeriesNamesCheckBox.UseVisualStyleBackColor = true;
            // 
            // outputWaterVaporDataCheckBox
            // 
            this.outputWaterVaporDataCheckBox.AutoSize = true;
            this.outputWaterVaporDataCheckBox.Location = new System.Drawing.Point(10, 206);
            this.outputWaterVaporDataCheckBox.Name = "outputWaterVaporDataCheckBox";
            this.outputWaterVaporDataCheckBox.Size = new System.Drawing.Size(158, 17);
            this.outputWaterVaporDataCheckBox.TabIndex = 6;
            this.outputWaterVaporDataCheckBox.Text = "Output water vapor data";
            this.outputWaterVaporDataCheckBox.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(332, 616);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(413, 616);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // SkySondeSettingsDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(500, 651);
            this.Controls.Add(this.mlsGroupBox);
            this.Controls.Add(this.windGroupBox);
            this.Controls.Add(this.outputGroupBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SkySondeSettingsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Program Settings";
            this.mlsGroupBox.ResumeLayout(false);
            this.mlsGroupBox.PerformLayout();
            this.windGroupBox.ResumeLayout(false);
            this.windGroupBox.PerformLayout();
            this.outputGroupBox.ResumeLayout(false);
            this.outputGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox mlsGroupBox;
        private System.Windows.Forms.Label mlsDataServerLabel;
        private System.Windows.Forms.ComboBox mlsDataServerComboBox;
        private System.Windows.Forms.Label mlsCoincidenceHoursLabel;
        private System.Windows.Forms.TextBox mlsCoincidenceHoursTextBox;
        private System.Windows.Forms.Label mlsCoincidenceDegLatLabel;
        private System.Windows.Forms.TextBox mlsCoincidenceDegLatTextBox;
        private System.Windows.Forms.Label mlsCoincidenceDegLonLabel;
        private System.Windows.Forms.TextBox mlsCoincidenceDegLonTextBox;
        private System.Windows.Forms.Label mlsVersionLabel;
        private System.Windows.Forms.ComboBox mlsVersionComboBox;
        private System.Windows.Forms.CheckBox downloadNearRealTimeMLSDataCheckBox;
        private System.Windows.Forms.Label earthdataUsernameLabel;
        private System.Windows.Forms.TextBox earthdataUsernameTextBox;
        private System.Windows.Forms.Label earthdataPasswordLabel;
        private System.Windows.Forms.TextBox earthdataPasswordTextBox;
        private System.Windows.Forms.GroupBox windGroupBox;
        private System.Windows.Forms.Label windCalculationWindowSizeLabel;
        private System.Windows.Forms.TextBox windCalculationWindowSizeTextBox;
        private System.Windows.Forms.CheckBox windCalculationUsePercentileMeanCheckBox;
        private System.Windows.Forms.CheckBox bypassWindCalculationsCheckBox;
        private System.Windows.Forms.GroupBox outputGroupBox;
        private System.Windows.Forms.Label organizationNameLabel;
        private System.Windows.Forms.TextBox organizationNameTextBox;
        private System.Windows.Forms.Label investigatorsLabel;
        private System.Windows.Forms.TextBox investigatorsTextBox;
        private System.Windows.Forms.CheckBox outputFullDateTimeColumnsInFleoutCheckBox;
        private System.Windows.Forms.CheckBox useFlightNumForCustomSeriesNamesCheckBox;
        private System.Windows.Forms.CheckBox outputWaterVaporDataCheckBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
