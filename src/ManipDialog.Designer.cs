partial class ManipDialog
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
        this.label1 = new System.Windows.Forms.Label();
        this.fieldComboBox = new System.Windows.Forms.ComboBox();
        this.label2 = new System.Windows.Forms.Label();
        this.startRowNumericUpDown = new System.Windows.Forms.NumericUpDown();
        this.startRowLabel = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.stopRowNumericUpDown = new System.Windows.Forms.NumericUpDown();
        this.stopRowLabel = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.operationComboBox = new System.Windows.Forms.ComboBox();
        this.label5 = new System.Windows.Forms.Label();
        this.valueTextBox = new System.Windows.Forms.TextBox();
        this.applyButton = new System.Windows.Forms.Button();
        this.closeButton = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)(this.startRowNumericUpDown)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.stopRowNumericUpDown)).BeginInit();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(12, 15);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(80, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "Field:";
        // 
        // fieldComboBox
        // 
        this.fieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.fieldComboBox.Location = new System.Drawing.Point(98, 12);
        this.fieldComboBox.Name = "fieldComboBox";
        this.fieldComboBox.Size = new System.Drawing.Size(340, 21);
        this.fieldComboBox.TabIndex = 1;
        // 
        // label2
        // 
        this.label2.Location = new System.Drawing.Point(12, 45);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(80, 13);
        this.label2.TabIndex = 2;
        this.label2.Text = "From row:";
        // 
        // startRowNumericUpDown
        // 
        this.startRowNumericUpDown.Location = new System.Drawing.Point(98, 43);
        this.startRowNumericUpDown.Name = "startRowNumericUpDown";
        this.startRowNumericUpDown.Size = new System.Drawing.Size(80, 20);
        this.startRowNumericUpDown.TabIndex = 3;
        this.startRowNumericUpDown.TextChanged += new System.EventHandler(this.rowNumericUpDown_TextChanged);
        // 
        // startRowLabel
        // 
        this.startRowLabel.Location = new System.Drawing.Point(188, 45);
        this.startRowLabel.Name = "startRowLabel";
        this.startRowLabel.Size = new System.Drawing.Size(250, 13);
        this.startRowLabel.TabIndex = 4;
        // 
        // label3
        // 
        this.label3.Location = new System.Drawing.Point(12, 75);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(80, 13);
        this.label3.TabIndex = 5;
        this.label3.Text = "To row:";
        // 
        // stopRowNumericUpDown
        // 
        this.stopRowNumericUpDown.Location = new System.Drawing.Point(98, 73);
        this.stopRowNumericUpDown.Name = "stopRowNumericUpDown";
        this.stopRowNumericUpDown.Size = new System.Drawing.Size(80, 20);
        this.stopRowNumericUpDown.TabIndex = 6;
        this.stopRowNumericUpDown.TextChanged += new System.EventHandler(this.rowNumericUpDown_TextChanged);
        // 
        // stopRowLabel
        // 
        this.stopRowLabel.Location = new System.Drawing.Point(188, 75);
        this.stopRowLabel.Name = "stopRowLabel";
        this.stopRowLabel.Size = new System.Drawing.Size(250, 13);
        this.stopRowLabel.TabIndex = 7;
        // 
        // label4
        // 
        this.label4.Location = new System.Drawing.Point(12, 105);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(80, 13);
        this.label4.TabIndex = 8;
        this.label4.Text = "Operation:";
        // 
        // operationComboBox
        // 
        this.operationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.operationComboBox.Location = new System.Drawing.Point(98, 102);
        this.operationComboBox.Name = "operationComboBox";
        this.operationComboBox.Size = new System.Drawing.Size(150, 21);
        this.operationComboBox.TabIndex = 9;
        this.operationComboBox.SelectedIndexChanged += new System.EventHandler(this.operationComboBox_SelectedIndexChanged);
        // 
        // label5
        // 
        this.label5.Location = new System.Drawing.Point(260, 105);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(50, 13);
        this.label5.TabIndex = 10;
        this.label5.Text = "Value:";
        // 
        // valueTextBox
        // 
        this.valueTextBox.Location = new System.Drawing.Point(316, 102);
        this.valueTextBox.Name = "valueTextBox";
        this.valueTextBox.Size = new System.Drawing.Size(122, 20);
        this.valueTextBox.TabIndex = 11;
        // 
        // applyButton
        // 
        this.applyButton.Location = new System.Drawing.Point(282, 140);
        this.applyButton.Name = "applyButton";
        this.applyButton.Size = new System.Drawing.Size(75, 23);
        this.applyButton.TabIndex = 12;
        this.applyButton.Text = "Apply";
        this.applyButton.UseVisualStyleBackColor = true;
        this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
        // 
        // closeButton
        // 
        this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.closeButton.Location = new System.Drawing.Point(363, 140);
        this.closeButton.Name = "closeButton";
        this.closeButton.Size = new System.Drawing.Size(75, 23);
        this.closeButton.TabIndex = 13;
        this.closeButton.Text = "Close";
        this.closeButton.UseVisualStyleBackColor = true;
        // 
        // ManipDialog
        // 
        this.AcceptButton = this.applyButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.closeButton;
        this.ClientSize = new System.Drawing.Size(450, 175);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.fieldComboBox);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.startRowNumericUpDown);
        this.Controls.Add(this.startRowLabel);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.stopRowNumericUpDown);
        this.Controls.Add(this.stopRowLabel);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.operationComboBox);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.valueTextBox);
        this.Controls.Add(this.applyButton);
        this.Controls.Add(this.closeButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ManipDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Manipulate Data";
        ((System.ComponentModel.ISupportInitialize)(this.startRowNumericUpDown)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.stopRowNumericUpDown)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox fieldComboBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.NumericUpDown startRowNumericUpDown;
    private System.Windows.Forms.Label startRowLabel;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.NumericUpDown stopRowNumericUpDown;
    private System.Windows.Forms.Label stopRowLabel;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.ComboBox operationComboBox;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.TextBox valueTextBox;
    private System.Windows.Forms.Button applyButton;
    private System.Windows.Forms.Button closeButton;
}
