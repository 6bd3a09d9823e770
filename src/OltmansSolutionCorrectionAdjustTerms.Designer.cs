namespace SkySonde_Processor
{
    partial class OltmansSolutionCorrectionAdjustTerms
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
            this.termALabel = new System.Windows.Forms.Label();
            this.termATextBox = new System.Windows.Forms.TextBox();
            this.termBLabel = new System.Windows.Forms.Label();
            this.termBTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // termALabel
            // 
            this.termALabel.AutoSize = true;
            this.termALabel.Location = new System.Drawing.Point(12, 15);
            this.termALabel.Name = "termALabel";
            this.termALabel.Size = new System.Drawing.Size(44, 13);
            this.termALabel.TabIndex = 0;
            this.termALabel.Text = "Term A:";
            // 
            // termATextBox
            // 
            this.termATextBox.Location = new System.Drawing.Point(70, 12);
            this.termATextBox.Name = "termATextBox";
            this.termATextBox.Size = new System.Drawing.Size(118, 20);
            this.termATextBox.TabIndex = 1;
            // 
            // termBLabel
            // 
            this.termBLabel.AutoSize = true;
            this.termBLabel.Location = new System.Drawing.Point(12, 41);
            this.termBLabel.Name = "termBLabel";
            this.termBLabel.Size = new System.Drawing.Size(44, 13);
            this.termBLabel.TabIndex = 2;
            this.termBLabel.Text = "Term B:";
            // 
            // termBTextBox
            // 
            this.termBTextBox.Location = new System.Drawing.Point(70, 38);
            this.termBTextBox.Name = "termBTextBox";
            this.termBTextBox.Size = new System.Drawing.Size(118, 20);
            this.termBTextBox.TabIndex = 3;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(32, 72);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(113, 72);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // OltmansSolutionCorrectionAdjustTerms
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(200, 107);
            this.Controls.Add(this.termALabel);
            this.Controls.Add(this.termATextBox);
            this.Controls.Add(this.termBLabel);
            this.Controls.Add(this.termBTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OltmansSolutionCorrectionAdjustTerms";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Oltmans Terms";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label termALabel;
        private System.Windows.Forms.TextBox termATextBox;
        private System.Windows.Forms.Label termBLabel;
        private System.Windows.Forms.TextBox termBTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
