namespace SkySonde_Processor
{
    partial class PlotSeriesSettingsControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.label14 = new System.Windows.Forms.Label();
            this.seriesAscentDescentComboBox = new System.Windows.Forms.ComboBox();
            this.randomColorButton = new System.Windows.Forms.Button();
            this.seriesIncludePreflightCheckBox = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.seriesYAxisComboBox = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.seriesXAxisComboBox = new System.Windows.Forms.ComboBox();
            this.seriesDescentColorButton = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.seriesLineStyleComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.seriesSymbolStyleComboBox = new System.Windows.Forms.ComboBox();
            this.seriesAscentColorButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.seriesNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.seriesXDataSourceTextBox = new System.Windows.Forms.TextBox();
            this.seriesYDataSourceTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.seriesSymbolSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.seriesLineSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.seriesBadDataVisibleCheckBox = new System.Windows.Forms.CheckBox();
            this.seriesFlagTypeTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ascentColorDialog = new System.Windows.Forms.ColorDialog();
            this.descentColorDialog = new System.Windows.Forms.ColorDialog();
            this.seriesUseAscentDescentLabelsCheckBox = new System.Windows.Forms.CheckBox();
            this.xMinTextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.xMaxTextBox = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.yMaxTextBox = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.yMinTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.seriesSymbolSizeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seriesLineSizeNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 458);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(94, 13);
            this.label14.TabIndex = 31;
            this.label14.Text = "Ascent / Descent:";
            // 
            // seriesAscentDescentComboBox
            // 
            this.seriesAscentDescentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.seriesAscentDescentComboBox.FormattingEnabled = true;
            this.seriesAscentDescentComboBox.Items.AddRange(new object[] {
            "Both",
            "Ascent Only",
            "Descent Only"});
            this.seriesAscentDescentComboBox.Location = new System.Drawing.Point(6, 474);
            this.seriesAscentDescentComboBox.Name = "seriesAscentDescentComboBox";
            this.seriesAscentDescentComboBox.Size = new System.Drawing.Size(121, 21);
            this.seriesAscentDescentComboBox.TabIndex = 32;
            // 
            // randomColorButton
            // 
            this.randomColorButton.Location = new System.Drawing.Point(130, 17);
            this.randomColorButton.Name = "randomColorButton";
            this.randomColorButton.Size = new System.Drawing.Size(50, 23);
            this.randomColorButton.TabIndex = 2;
            this.randomColorButton.Text = "random";
            this.randomColorButton.UseVisualStyleBackColor = true;
            this.randomColorButton.Click += new System.EventHandler(this.randomColorButton_Click);
            // 
            // seriesIncludePreflightCheckBox
            // 
            this.seriesIncludePreflightCheckBox.AutoSize = true;
            this.seriesIncludePreflightCheckBox.Location = new System.Drawing.Point(6, 524);
            this.seriesIncludePreflightCheckBox.Name = "seriesIncludePreflightCheckBox";
            this.seriesIncludePreflightCheckBox.Size = new System.Drawing.Size(134, 17);
            this.seriesIncludePreflightCheckBox.TabIndex = 34;
            this.seriesIncludePreflightCheckBox.Text = "Include Pre-Flight Data";
            this.seriesIncludePreflightCheckBox.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(3, 340);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(39, 13);
            this.label13.TabIndex = 21;
            this.label13.Text = "Y Axis:";
            // 
            // seriesYAxisComboBox
            // 
            this.seriesYAxisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.seriesYAxisComboBox.FormattingEnabled = true;
            this.seriesYAxisComboBox.Items.AddRange(new object[] {
            "Primary Y Axis",
            "Secondary Y Axis"});
            this.seriesYAxisComboBox.Location = new System.Drawing.Point(6, 356);
            this.seriesYAxisComboBox.Name = "seriesYAxisComboBox";
            this.seriesYAxisComboBox.Size = new System.Drawing.Size(121, 21);
            this.seriesYAxisComboBox.TabIndex = 22;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(3, 300);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(39, 13);
            this.label12.TabIndex = 19;
            this.label12.Text = "X Axis:";
            // 
            // seriesXAxisComboBox
            // 
            this.seriesXAxisComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.seriesXAxisComboBox.FormattingEnabled = true;
            this.seriesXAxisComboBox.Items.AddRange(new object[] {
            "Primary X Axis",
            "Secondary X Axis"});
            this.seriesXAxisComboBox.Location = new System.Drawing.Point(6, 316);
            this.seriesXAxisComboBox.Name = "seriesXAxisComboBox";
            this.seriesXAxisComboBox.Size = new System.Drawing.Size(121, 21);
            this.seriesXAxisComboBox.TabIndex = 20;
            // 
            // seriesDescentColorButton
            // 
            this.seriesDescentColorButton.BackColor = System.Drawing.Color.Green;
            this.seriesDescentColorButton.Location = new System.Drawing.Point(3, 32);
            this.seriesDescentColorButton.Name = "seriesDescentColorButton";
            this.seriesDescentColorButton.Size = new System.Drawing.Size(121, 23);
            this.seriesDescentColorButton.TabIndex = 1;
            this.seriesDescentColorButton.Text = "Descent Color...";
            this.seriesDescentColorButton.UseVisualStyleBackColor = false;
            this.seriesDescentColorButton.Click += new System.EventHandler(this.seriesDescentColorButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 260);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(56, 13);
            this.label8.TabIndex = 15;
            this.label8.Text = "Line Style:";
            // 
            // seriesLineStyleComboBox
            // 
            this.seriesLineStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.seriesLineStyleComboBox.FormattingEnabled = true;
            this.seriesLineStyleComboBox.Items.AddRange(new object[] {
            "Solid",
            "Dash",
            "Dash Dot",
            "Dash Dot Dot",
            "Dot",
            "None"});
            this.seriesLineStyleComboBox.Location = new System.Drawing.Point(6, 276);
            this.seriesLineStyleComboBox.Name = "seriesLineStyleComboBox";
            this.seriesLineStyleComboBox.Size = new System.Drawing.Size(121, 21);
            this.seriesLineStyleComboBox.TabIndex = 16;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 220);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(70, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Symbol Style:";
            // 
            // seriesSymbolStyleComboBox
            // 
            this.seriesSymbolStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.seriesSymbolStyleComboBox.FormattingEnabled = true;
            this.seriesSymbolStyleComboBox.Items.AddRange(new object[] {
            "Circle",
            "Diamond",
            "Square",
            "Triangle",
            "None"});
            this.seriesSymbolStyleComboBox.Location = new System.Drawing.Point(6, 236);
            this.seriesSymbolStyleComboBox.Name = "seriesSymbolStyleComboBox";
            this.seriesSymbolStyleComboBox.Size = new System.Drawing.Size(121, 21);
            this.seriesSymbolStyleComboBox.TabIndex = 12;
            // 
            // seriesAscentColorButton
            // 
            this.seriesAscentColorButton.BackColor = System.Drawing.Color.Blue;
            this.seriesAscentColorButton.Location = new System.Drawing.Point(3, 3);
            this.seriesAscentColorButton.Name = "seriesAscentColorButton";
            this.seriesAscentColorButton.Size = new System.Drawing.Size(121, 23);
            this.seriesAscentColorButton.TabIndex = 0;
            this.seriesAscentColorButton.Text = "Ascent Color...";
            this.seriesAscentColorButton.UseVisualStyleBackColor = false;
            this.seriesAscentColorButton.Click += new System.EventHandler(this.seriesAscentColorButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Series Name:";
            // 
            // seriesNameTextBox
            // 
            this.seriesNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.seriesNameTextBox.Location = new System.Drawing.Point(6, 74);
            this.seriesNameTextBox.Name = "seriesNameTextBox";
            this.seriesNameTextBox.Size = new System.Drawing.Size(177, 20);
            this.seriesNameTextBox.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 97);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "X Data Source:";
            // 
            // seriesXDataSourceTextBox
            // 
            this.seriesXDataSourceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.seriesXDataSourceTextBox.Location = new System.Drawing.Point(6, 113);
            this.seriesXDataSourceTextBox.Name = "seriesXDataSourceTextBox";
            this.seriesXDataSourceTextBox.ReadOnly = true;
            this.seriesXDataSourceTextBox.Size = new System.Drawing.Size(177, 20);
            this.seriesXDataSourceTextBox.TabIndex = 6;
            // 
            // seriesYDataSourceTextBox
            // 
            this.seriesYDataSourceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.seriesYDataSourceTextBox.Location = new System.Drawing.Point(6, 152);
            this.seriesYDataSourceTextBox.Name = "seriesYDataSourceTextBox";
            this.seriesYDataSourceTextBox.ReadOnly = true;
            this.seriesYDataSourceTextBox.Size = new System.Drawing.Size(177, 20);
            this.seriesYDataSourceTextBox.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 136);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Y Data Source:";
            // 
            // seriesSymbolSizeNumericUpDown
            // 
            this.seriesSymbolSizeNumericUpDown.Location = new System.Drawing.Point(133, 237);
            this.seriesSymbolSizeNumericUpDown.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.seriesSymbolSizeNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.seriesSymbolSizeNumericUpDown.Name = "seriesSymbolSizeNumericUpDown";
            this.seriesSymbolSizeNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.seriesSymbolSizeNumericUpDown.TabIndex = 14;
            this.seriesSymbolSizeNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(130, 220);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Size:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(130, 260);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(30, 13);
            this.label5.TabIndex = 17;
            this.label5.Text = "Size:";
            // 
            // seriesLineSizeNumericUpDown
            // 
            this.seriesLineSizeNumericUpDown.Location = new System.Drawing.Point(133, 276);
            this.seriesLineSizeNumericUpDown.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.seriesLineSizeNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.seriesLineSizeNumericUpDown.Name = "seriesLineSizeNumericUpDown";
            this.seriesLineSizeNumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.seriesLineSizeNumericUpDown.TabIndex = 18;
            this.seriesLineSizeNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // seriesBadDataVisibleCheckBox
            // 
            this.seriesBadDataVisibleCheckBox.AutoSize = true;
            this.seriesBadDataVisibleCheckBox.Location = new System.Drawing.Point(6, 547);
            this.seriesBadDataVisibleCheckBox.Name = "seriesBadDataVisibleCheckBox";
            this.seriesBadDataVisibleCheckBox.Size = new System.Drawing.Size(104, 17);
            this.seriesBadDataVisibleCheckBox.TabIndex = 35;
            this.seriesBadDataVisibleCheckBox.Text = "Bad Data Visible";
            this.seriesBadDataVisibleCheckBox.UseVisualStyleBackColor = true;
            // 
            // seriesFlagTypeTextBox
            // 
            this.seriesFlagTypeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.seriesFlagTypeTextBox.Location = new System.Drawing.Point(6, 191);
            this.seriesFlagTypeTextBox.Name = "seriesFlagTypeTextBox";
            this.seriesFlagTypeTextBox.ReadOnly = true;
            this.seriesFlagTypeTextBox.Size = new System.Drawing.Size(177, 20);
            this.seriesFlagTypeTextBox.TabIndex = 10;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 175);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Flag Type:";
            // 
            // seriesUseAscentDescentLabelsCheckBox
            // 
            this.seriesUseAscentDescentLabelsCheckBox.AutoSize = true;
            this.seriesUseAscentDescentLabelsCheckBox.Location = new System.Drawing.Point(6, 501);
            this.seriesUseAscentDescentLabelsCheckBox.Name = "seriesUseAscentDescentLabelsCheckBox";
            this.seriesUseAscentDescentLabelsCheckBox.Size = new System.Drawing.Size(160, 17);
            this.seriesUseAscentDescentLabelsCheckBox.TabIndex = 33;
            this.seriesUseAscentDescentLabelsCheckBox.Text = "Use Ascent/Descent Labels";
            this.seriesUseAscentDescentLabelsCheckBox.UseVisualStyleBackColor = true;
            // 
            // xMinTextBox
            // 
            this.xMinTextBox.Location = new System.Drawing.Point(6, 396);
            this.xMinTextBox.Name = "xMinTextBox";
            this.xMinTextBox.Size = new System.Drawing.Size(85, 20);
            this.xMinTextBox.TabIndex = 24;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 380);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(37, 13);
            this.label9.TabIndex = 23;
            this.label9.Text = "X Min:";
            // 
            // xMaxTextBox
            // 
            this.xMaxTextBox.Location = new System.Drawing.Point(97, 396);
            this.xMaxTextBox.Name = "xMaxTextBox";
            this.xMaxTextBox.Size = new System.Drawing.Size(85, 20);
            this.xMaxTextBox.TabIndex = 26;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(94, 380);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(40, 13);
            this.label10.TabIndex = 25;
            this.label10.Text = "X Max:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(94, 419);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(40, 13);
            this.label11.TabIndex = 29;
            this.label11.Text = "Y Max:";
            // 
            // yMaxTextBox
            // 
            this.yMaxTextBox.Location = new System.Drawing.Point(97, 435);
            this.yMaxTextBox.Name = "yMaxTextBox";
            this.yMaxTextBox.Size = new System.Drawing.Size(85, 20);
            this.yMaxTextBox.TabIndex = 30;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(3, 419);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(37, 13);
            this.label15.TabIndex = 27;
            this.label15.Text = "Y Min:";
            // 
            // yMinTextBox
            // 
            this.yMinTextBox.Location = new System.Drawing.Point(6, 435);
            this.yMinTextBox.Name = "yMinTextBox";
            this.yMinTextBox.Size = new System.Drawing.Size(85, 20);
            this.yMinTextBox.TabIndex = 28;
            // 
            // PlotSeriesSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label11);
            this.Controls.Add(this.yMaxTextBox);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.yMinTextBox);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.xMaxTextBox);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.xMinTextBox);
            this.Controls.Add(this.seriesUseAscentDescentLabelsCheckBox);
            this.Controls.Add(this.seriesFlagTypeTextBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.seriesBadDataVisibleCheckBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.seriesLineSizeNumericUpDown);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.seriesSymbolSizeNumericUpDown);
            this.Controls.Add(this.seriesYDataSourceTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.seriesXDataSourceTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.seriesNameTextBox);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.seriesAscentDescentComboBox);
            this.Controls.Add(this.randomColorButton);
            this.Controls.Add(this.seriesIncludePreflightCheckBox);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.seriesYAxisComboBox);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.seriesXAxisComboBox);
            this.Controls.Add(this.seriesDescentColorButton);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.seriesLineStyleComboBox);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.seriesSymbolStyleComboBox);
            this.Controls.Add(this.seriesAscentColorButton);
            this.MinimumSize = new System.Drawing.Size(186, 462);
            this.Name = "PlotSeriesSettingsControl";
            this.Size = new System.Drawing.Size(186, 566);
            ((System.ComponentModel.ISupportInitialize)(this.seriesSymbolSizeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seriesLineSizeNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox seriesAscentDescentComboBox;
        private System.Windows.Forms.Button randomColorButton;
        private System.Windows.Forms.CheckBox seriesIncludePreflightCheckBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox seriesYAxisComboBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox seriesXAxisComboBox;
        private System.Windows.Forms.Button seriesDescentColorButton;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox seriesLineStyleComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox seriesSymbolStyleComboBox;
        private System.Windows.Forms.Button seriesAscentColorButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox seriesNameTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox seriesXDataSourceTextBox;
        private System.Windows.Forms.TextBox seriesYDataSourceTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown seriesSymbolSizeNumericUpDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown seriesLineSizeNumericUpDown;
        private System.Windows.Forms.CheckBox seriesBadDataVisibleCheckBox;
        private System.Windows.Forms.TextBox seriesFlagTypeTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ColorDialog ascentColorDialog;
        private System.Windows.Forms.ColorDialog descentColorDialog;
        private System.Windows.Forms.CheckBox seriesUseAscentDescentLabelsCheckBox;
        private System.Windows.Forms.TextBox xMinTextBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox xMaxTextBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox yMaxTextBox;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox yMinTextBox;
    }
}
