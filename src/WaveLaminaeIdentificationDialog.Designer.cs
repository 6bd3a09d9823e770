namespace SkySonde_Processor
{
    partial class WaveLaminaeIdentificationDialog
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
            this.zedGraphControlCorrelation = new ZedGraph.ZedGraphControl();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.correlationTabPage = new System.Windows.Forms.TabPage();
            this.meanO3MRTabPage = new System.Windows.Forms.TabPage();
            this.zedGraphControlMeanO3MR = new ZedGraph.ZedGraphControl();
            this.meanThetaTabPage = new System.Windows.Forms.TabPage();
            this.zedGraphControlMeanTheta = new ZedGraph.ZedGraphControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.highResAvgNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uniformGridNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.pertSmoothNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.corrAmpCalcNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.recalculateButton = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.correlationTabPage.SuspendLayout();
            this.meanO3MRTabPage.SuspendLayout();
            this.meanThetaTabPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.highResAvgNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uniformGridNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pertSmoothNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.corrAmpCalcNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // zedGraphControlCorrelation
            // 
            this.zedGraphControlCorrelation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControlCorrelation.Location = new System.Drawing.Point(3, 3);
            this.zedGraphControlCorrelation.Name = "zedGraphControlCorrelation";
            this.zedGraphControlCorrelation.ScrollGrace = 0D;
            this.zedGraphControlCorrelation.ScrollMaxX = 0D;
            this.zedGraphControlCorrelation.ScrollMaxY = 0D;
            this.zedGraphControlCorrelation.ScrollMaxY2 = 0D;
            this.zedGraphControlCorrelation.ScrollMinX = 0D;
            this.zedGraphControlCorrelation.ScrollMinY = 0D;
            this.zedGraphControlCorrelation.ScrollMinY2 = 0D;
            this.zedGraphControlCorrelation.Size = new System.Drawing.Size(829, 605);
            this.zedGraphControlCorrelation.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.correlationTabPage);
            this.tabControl1.Controls.Add(this.meanO3MRTabPage);
            this.tabControl1.Controls.Add(this.meanThetaTabPage);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(843, 637);
            this.tabControl1.TabIndex = 1;
            // 
            // correlationTabPage
            // 
            this.correlationTabPage.Controls.Add(this.zedGraphControlCorrelation);
            this.correlationTabPage.Location = new System.Drawing.Point(4, 22);
            this.correlationTabPage.Name = "correlationTabPage";
            this.correlationTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.correlationTabPage.Size = new System.Drawing.Size(835, 611);
            this.correlationTabPage.TabIndex = 0;
            this.correlationTabPage.Text = "Correlation";
            this.correlationTabPage.UseVisualStyleBackColor = true;
            // 
            // meanO3MRTabPage
            // 
            this.meanO3MRTabPage.Controls.Add(this.zedGraphControlMeanO3MR);
            this.meanO3MRTabPage.Location = new System.Drawing.Point(4, 22);
            this.meanO3MRTabPage.Name = "meanO3MRTabPage";
            this.meanO3MRTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.meanO3MRTabPage.Size = new System.Drawing.Size(835, 611);
            this.meanO3MRTabPage.TabIndex = 1;
            this.meanO3MRTabPage.Text = "Mean O3MR";
            this.meanO3MRTabPage.UseVisualStyleBackColor = true;
            // 
            // zedGraphControlMeanO3MR
            // 
            this.zedGraphControlMeanO3MR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControlMeanO3MR.Location = new System.Drawing.Point(3, 3);
            this.zedGraphControlMeanO3MR.Name = "zedGraphControlMeanO3MR";
            this.zedGraphControlMeanO3MR.ScrollGrace = 0D;
            this.zedGraphControlMeanO3MR.ScrollMaxX = 0D;
            this.zedGraphControlMeanO3MR.ScrollMaxY = 0D;
            this.zedGraphControlMeanO3MR.ScrollMaxY2 = 0D;
            this.zedGraphControlMeanO3MR.ScrollMinX = 0D;
            this.zedGraphControlMeanO3MR.ScrollMinY = 0D;
            this.zedGraphControlMeanO3MR.ScrollMinY2 = 0D;
            this.zedGraphControlMeanO3MR.Size = new System.Drawing.Size(829, 605);
            this.zedGraphControlMeanO3MR.TabIndex = 1;
            // 
            // meanThetaTabPage
            // 
            this.meanThetaTabPage.Controls.Add(this.zedGraphControlMeanTheta);
            this.meanThetaTabPage.Location = new System.Drawing.Point(4, 22);
            this.meanThetaTabPage.Name = "meanThetaTabPage";
            this.meanThetaTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.meanThetaTabPage.Size = new System.Drawing.Size(835, 611);
            this.meanThetaTabPage.TabIndex = 2;
            this.meanThetaTabPage.Text = "Mean Theta";
            this.meanThetaTabPage.UseVisualStyleBackColor = true;
            // 
            // zedGraphControlMeanTheta
            // 
            this.zedGraphControlMeanTheta.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControlMeanTheta.Location = new System.Drawing.Point(3, 3);
            this.zedGraphControlMeanTheta.Name = "zedGraphControlMeanTheta";
            this.zedGraphControlMeanTheta.ScrollGrace = 0D;
            this.zedGraphControlMeanTheta.ScrollMaxX = 0D;
            this.zedGraphControlMeanTheta.ScrollMaxY = 0D;
            this.zedGraphControlMeanTheta.ScrollMaxY2 = 0D;
            this.zedGraphControlMeanTheta.ScrollMinX = 0D;
            this.zedGraphControlMeanTheta.ScrollMinY = 0D;
            this.zedGraphControlMeanTheta.ScrollMinY2 = 0D;
            this.zedGraphControlMeanTheta.Size = new System.Drawing.Size(829, 605);
            this.zedGraphControlMeanTheta.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.recalculateButton);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.corrAmpCalcNumericUpDown);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.pertSmoothNumericUpDown);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.uniformGridNumericUpDown);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.highResAvgNumericUpDown);
            this.groupBox1.Location = new System.Drawing.Point(12, 655);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(843, 115);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // highResAvgNumericUpDown
            // 
            this.highResAvgNumericUpDown.Location = new System.Drawing.Point(9, 76);
            this.highResAvgNumericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.highResAvgNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.highResAvgNumericUpDown.Name = "highResAvgNumericUpDown";
            this.highResAvgNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.highResAvgNumericUpDown.TabIndex = 0;
            this.highResAvgNumericUpDown.Value = new decimal(new int[] {
            2500,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 60);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(123, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Hi Res Avg Window [m]:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Uniform Grid [m]:";
            // 
            // uniformGridNumericUpDown
            // 
            this.uniformGridNumericUpDown.Location = new System.Drawing.Point(9, 32);
            this.uniformGridNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.uniformGridNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uniformGridNumericUpDown.Name = "uniformGridNumericUpDown";
            this.uniformGridNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.uniformGridNumericUpDown.TabIndex = 2;
            this.uniformGridNumericUpDown.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(135, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(127, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Pert Smooth Window [m]:";
            // 
            // pertSmoothNumericUpDown
            // 
            this.pertSmoothNumericUpDown.Location = new System.Drawing.Point(138, 32);
            this.pertSmoothNumericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.pertSmoothNumericUpDown.Name = "pertSmoothNumericUpDown";
            this.pertSmoothNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.pertSmoothNumericUpDown.TabIndex = 4;
            this.pertSmoothNumericUpDown.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(135, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(138, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Corr/Amp Calc Window [m]:";
            // 
            // corrAmpCalcNumericUpDown
            // 
            this.corrAmpCalcNumericUpDown.Location = new System.Drawing.Point(138, 76);
            this.corrAmpCalcNumericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.corrAmpCalcNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.corrAmpCalcNumericUpDown.Name = "corrAmpCalcNumericUpDown";
            this.corrAmpCalcNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.corrAmpCalcNumericUpDown.TabIndex = 6;
            this.corrAmpCalcNumericUpDown.Value = new decimal(new int[] {
            2500,
            0,
            0,
            0});
            // 
            // recalculateButton
            // 
            this.recalculateButton.Location = new System.Drawing.Point(326, 50);
            this.recalculateButton.Name = "recalculateButton";
            this.recalculateButton.Size = new System.Drawing.Size(75, 23);
            this.recalculateButton.TabIndex = 8;
            this.recalculateButton.Text = "Recalculate";
            this.recalculateButton.UseVisualStyleBackColor = true;
            this.recalculateButton.Click += new System.EventHandler(this.recalculateButton_Click);
            // 
            // WaveLaminaeIdentificationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(867, 782);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tabControl1);
            this.Name = "WaveLaminaeIdentificationDialog";
            this.Text = "Wave Laminae Identification";
            this.tabControl1.ResumeLayout(false);
            this.correlationTabPage.ResumeLayout(false);
            this.meanO3MRTabPage.ResumeLayout(false);
            this.meanThetaTabPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.highResAvgNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uniformGridNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pertSmoothNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.corrAmpCalcNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ZedGraph.ZedGraphControl zedGraphControlCorrelation;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage correlationTabPage;
        private System.Windows.Forms.TabPage meanO3MRTabPage;
        private ZedGraph.ZedGraphControl zedGraphControlMeanO3MR;
        private System.Windows.Forms.TabPage meanThetaTabPage;
        private ZedGraph.ZedGraphControl zedGraphControlMeanTheta;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown highResAvgNumericUpDown;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown uniformGridNumericUpDown;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown pertSmoothNumericUpDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown corrAmpCalcNumericUpDown;
        private System.Windows.Forms.Button recalculateButton;
    }
}
