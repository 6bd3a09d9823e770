namespace SkySonde_Processor
{
    partial class PlotSettingsControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.plotTitleTextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.plotYAxisTitleTextBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.plotXAxisTitleTextBox = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.reverseYCheckBox = new System.Windows.Forms.CheckBox();
            this.reverseXCheckBox = new System.Windows.Forms.CheckBox();
            this.yAxisLogScaleCheckBox = new System.Windows.Forms.CheckBox();
            this.xAxisLogScaleCheckBox = new System.Windows.Forms.CheckBox();
            this.reverseY2CheckBox = new System.Windows.Forms.CheckBox();
            this.reverseX2CheckBox = new System.Windows.Forms.CheckBox();
            this.y2AxisLogScaleCheckBox = new System.Windows.Forms.CheckBox();
            this.x2AxisLogScaleCheckBox = new System.Windows.Forms.CheckBox();
            this.plotY2AxisTitleTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.plotX2AxisTitleTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.showX2AxisCheckBox = new System.Windows.Forms.CheckBox();
            this.showY2AxisCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // plotTitleTextBox
            // 
            this.plotTitleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plotTitleTextBox.Location = new System.Drawing.Point(6, 16);
            this.plotTitleTextBox.Name = "plotTitleTextBox";
            this.plotTitleTextBox.Size = new System.Drawing.Size(197, 20);
            this.plotTitleTextBox.TabIndex = 15;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(51, 13);
            this.label9.TabIndex = 14;
            this.label9.Text = "Plot Title:";
            // 
            // plotYAxisTitleTextBox
            // 
            this.plotYAxisTitleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plotYAxisTitleTextBox.Location = new System.Drawing.Point(6, 109);
            this.plotYAxisTitleTextBox.Name = "plotYAxisTitleTextBox";
            this.plotYAxisTitleTextBox.Size = new System.Drawing.Size(197, 20);
            this.plotYAxisTitleTextBox.TabIndex = 21;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 93);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(62, 13);
            this.label11.TabIndex = 20;
            this.label11.Text = "Y Axis Title:";
            // 
            // plotXAxisTitleTextBox
            // 
            this.plotXAxisTitleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plotXAxisTitleTextBox.Location = new System.Drawing.Point(6, 70);
            this.plotXAxisTitleTextBox.Name = "plotXAxisTitleTextBox";
            this.plotXAxisTitleTextBox.Size = new System.Drawing.Size(197, 20);
            this.plotXAxisTitleTextBox.TabIndex = 19;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 54);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(62, 13);
            this.label10.TabIndex = 18;
            this.label10.Text = "X Axis Title:";
            // 
            // reverseYCheckBox
            // 
            this.reverseYCheckBox.AutoSize = true;
            this.reverseYCheckBox.Location = new System.Drawing.Point(124, 158);
            this.reverseYCheckBox.Name = "reverseYCheckBox";
            this.reverseYCheckBox.Size = new System.Drawing.Size(76, 17);
            this.reverseYCheckBox.TabIndex = 30;
            this.reverseYCheckBox.Text = "Reverse Y";
            this.reverseYCheckBox.UseVisualStyleBackColor = true;
            // 
            // reverseXCheckBox
            // 
            this.reverseXCheckBox.AutoSize = true;
            this.reverseXCheckBox.Location = new System.Drawing.Point(124, 135);
            this.reverseXCheckBox.Name = "reverseXCheckBox";
            this.reverseXCheckBox.Size = new System.Drawing.Size(76, 17);
            this.reverseXCheckBox.TabIndex = 29;
            this.reverseXCheckBox.Text = "Reverse X";
            this.reverseXCheckBox.UseVisualStyleBackColor = true;
            // 
            // yAxisLogScaleCheckBox
            // 
            this.yAxisLogScaleCheckBox.AutoSize = true;
            this.yAxisLogScaleCheckBox.Location = new System.Drawing.Point(6, 158);
            this.yAxisLogScaleCheckBox.Name = "yAxisLogScaleCheckBox";
            this.yAxisLogScaleCheckBox.Size = new System.Drawing.Size(106, 17);
            this.yAxisLogScaleCheckBox.TabIndex = 28;
            this.yAxisLogScaleCheckBox.Text = "Y Axis Log Scale";
            this.yAxisLogScaleCheckBox.UseVisualStyleBackColor = true;
            // 
            // xAxisLogScaleCheckBox
            // 
            this.xAxisLogScaleCheckBox.AutoSize = true;
            this.xAxisLogScaleCheckBox.Location = new System.Drawing.Point(6, 135);
            this.xAxisLogScaleCheckBox.Name = "xAxisLogScaleCheckBox";
            this.xAxisLogScaleCheckBox.Size = new System.Drawing.Size(106, 17);
            this.xAxisLogScaleCheckBox.TabIndex = 27;
            this.xAxisLogScaleCheckBox.Text = "X Axis Log Scale";
            this.xAxisLogScaleCheckBox.UseVisualStyleBackColor = true;
            // 
            // reverseY2CheckBox
            // 
            this.reverseY2CheckBox.AutoSize = true;
            this.reverseY2CheckBox.Location = new System.Drawing.Point(124, 309);
            this.reverseY2CheckBox.Name = "reverseY2CheckBox";
            this.reverseY2CheckBox.Size = new System.Drawing.Size(82, 17);
            this.reverseY2CheckBox.TabIndex = 38;
            this.reverseY2CheckBox.Text = "Reverse Y2";
            this.reverseY2CheckBox.UseVisualStyleBackColor = true;
            // 
            // reverseX2CheckBox
            // 
            this.reverseX2CheckBox.AutoSize = true;
            this.reverseX2CheckBox.Location = new System.Drawing.Point(124, 286);
            this.reverseX2CheckBox.Name = "reverseX2CheckBox";
            this.reverseX2CheckBox.Size = new System.Drawing.Size(82, 17);
            this.reverseX2CheckBox.TabIndex = 37;
            this.reverseX2CheckBox.Text = "Reverse X2";
            this.reverseX2CheckBox.UseVisualStyleBackColor = true;
            // 
            // y2AxisLogScaleCheckBox
            // 
            this.y2AxisLogScaleCheckBox.AutoSize = true;
            this.y2AxisLogScaleCheckBox.Location = new System.Drawing.Point(6, 309);
            this.y2AxisLogScaleCheckBox.Name = "y2AxisLogScaleCheckBox";
            this.y2AxisLogScaleCheckBox.Size = new System.Drawing.Size(112, 17);
            this.y2AxisLogScaleCheckBox.TabIndex = 36;
            this.y2AxisLogScaleCheckBox.Text = "Y2 Axis Log Scale";
            this.y2AxisLogScaleCheckBox.UseVisualStyleBackColor = true;
            // 
            // x2AxisLogScaleCheckBox
            // 
            this.x2AxisLogScaleCheckBox.AutoSize = true;
            this.x2AxisLogScaleCheckBox.Location = new System.Drawing.Point(6, 286);
            this.x2AxisLogScaleCheckBox.Name = "x2AxisLogScaleCheckBox";
            this.x2AxisLogScaleCheckBox.Size = new System.Drawing.Size(112, 17);
            this.x2AxisLogScaleCheckBox.TabIndex = 35;
            this.x2AxisLogScaleCheckBox.Text = "X2 Axis Log Scale";
            this.x2AxisLogScaleCheckBox.UseVisualStyleBackColor = true;
            // 
            // plotY2AxisTitleTextBox
            // 
            this.plotY2AxisTitleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plotY2AxisTitleTextBox.Location = new System.Drawing.Point(6, 260);
            this.plotY2AxisTitleTextBox.Name = "plotY2AxisTitleTextBox";
            this.plotY2AxisTitleTextBox.Size = new System.Drawing.Size(197, 20);
            this.plotY2AxisTitleTextBox.TabIndex = 34;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 244);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 33;
            this.label1.Text = "Y2 Axis Title:";
            // 
            // plotX2AxisTitleTextBox
            // 
            this.plotX2AxisTitleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plotX2AxisTitleTextBox.Location = new System.Drawing.Point(6, 221);
            this.plotX2AxisTitleTextBox.Name = "plotX2AxisTitleTextBox";
            this.plotX2AxisTitleTextBox.Size = new System.Drawing.Size(197, 20);
            this.plotX2AxisTitleTextBox.TabIndex = 32;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 205);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 31;
            this.label2.Text = "X2 Axis Title:";
            // 
            // showX2AxisCheckBox
            // 
            this.showX2AxisCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.showX2AxisCheckBox.AutoSize = true;
            this.showX2AxisCheckBox.Location = new System.Drawing.Point(112, 204);
            this.showX2AxisCheckBox.Name = "showX2AxisCheckBox";
            this.showX2AxisCheckBox.Size = new System.Drawing.Size(91, 17);
            this.showX2AxisCheckBox.TabIndex = 39;
            this.showX2AxisCheckBox.Text = "Show X2 Axis";
            this.showX2AxisCheckBox.UseVisualStyleBackColor = true;
            // 
            // showY2AxisCheckBox
            // 
            this.showY2AxisCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.showY2AxisCheckBox.AutoSize = true;
            this.showY2AxisCheckBox.Location = new System.Drawing.Point(109, 243);
            this.showY2AxisCheckBox.Name = "showY2AxisCheckBox";
            this.showY2AxisCheckBox.Size = new System.Drawing.Size(91, 17);
            this.showY2AxisCheckBox.TabIndex = 40;
            this.showY2AxisCheckBox.Text = "Show Y2 Axis";
            this.showY2AxisCheckBox.UseVisualStyleBackColor = true;
            // 
            // PlotSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.showY2AxisCheckBox);
            this.Controls.Add(this.showX2AxisCheckBox);
            this.Controls.Add(this.reverseY2CheckBox);
            this.Controls.Add(this.reverseX2CheckBox);
            this.Controls.Add(this.y2AxisLogScaleCheckBox);
            this.Controls.Add(this.x2AxisLogScaleCheckBox);
            this.Controls.Add(this.plotY2AxisTitleTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.plotX2AxisTitleTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.reverseYCheckBox);
            this.Controls.Add(this.reverseXCheckBox);
            this.Controls.Add(this.yAxisLogScaleCheckBox);
            this.Controls.Add(this.xAxisLogScaleCheckBox);
            this.Controls.Add(this.plotYAxisTitleTextBox);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.plotXAxisTitleTextBox);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.plotTitleTextBox);
            this.Controls.Add(this.label9);
            this.Name = "PlotSettingsControl";
            this.Size = new System.Drawing.Size(206, 333);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TextBox plotTitleTextBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox plotYAxisTitleTextBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox plotXAxisTitleTextBox;
        private System.Windows.Forms.Label label10;

        private System.Windows.Forms.CheckBox reverseYCheckBox;
        private System.Windows.Forms.CheckBox reverseXCheckBox;
        private System.Windows.Forms.CheckBox yAxisLogScaleCheckBox;
        private System.Windows.Forms.CheckBox xAxisLogScaleCheckBox;
        private System.Windows.Forms.CheckBox reverseY2CheckBox;
        private System.Windows.Forms.CheckBox reverseX2CheckBox;
        private System.Windows.Forms.CheckBox y2AxisLogScaleCheckBox;
        private System.Windows.Forms.CheckBox x2AxisLogScaleCheckBox;
        private System.Windows.Forms.TextBox plotY2AxisTitleTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox plotX2AxisTitleTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox showX2AxisCheckBox;
        private System.Windows.Forms.CheckBox showY2AxisCheckBox;
    }
}
