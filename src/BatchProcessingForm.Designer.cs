namespace SkySonde_Processor
{
    partial class BatchProcessingForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.specifyInputFolderButton = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.folderRecursiveDepthNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.removeSelectedButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.fileTypeComboBox = new System.Windows.Forms.ComboBox();
            this.clearButton = new System.Windows.Forms.Button();
            this.inputFilesListBox = new System.Windows.Forms.ListBox();
            this.browseFoldersButton = new System.Windows.Forms.Button();
            this.browseFilesButton = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label5 = new System.Windows.Forms.Label();
            this.progressResultsRichTextBox = new System.Windows.Forms.RichTextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.downloadMLSForFLE2CheckBox = new System.Windows.Forms.CheckBox();
            this.outputDirTextBox = new System.Windows.Forms.TextBox();
            this.outputDirectoryButton = new System.Windows.Forms.Button();
            this.outputFLE2CheckBox = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.ozonesonde6ASondeTypeCorrectionTextBox = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.flowrateUnchangedCorrectionRadioButton = new System.Windows.Forms.RadioButton();
            this.label14 = new System.Windows.Forms.Label();
            this.flowrateClimatologySelectionButton = new System.Windows.Forms.Button();
            this.flowrateMeasuredCorrectionRadioButton = new System.Windows.Forms.RadioButton();
            this.flowrateClimatologyCorrectionRadioButton = new System.Windows.Forms.RadioButton();
            this.flowrateManualCorrectionRadioButton = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.setOzoneRHCorrectionTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.usePrepBkgNo2AsBkgCheckBox = new System.Windows.Forms.CheckBox();
            this.applyOzoneBackgroundNormalizationCheckBox = new System.Windows.Forms.CheckBox();
            this.applyOzonePumpTemperatureCorrectionCheckBox = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.setStationAltitudeTextBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.fileOutputsCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.label11 = new System.Windows.Forms.Label();
            this.setStationLocationTextBox = new System.Windows.Forms.TextBox();
            this.recalculatePressureOffsetCheckBox = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.setStationLongitudeTextBox = new System.Windows.Forms.TextBox();
            this.setStationLatitudeTextBox = new System.Windows.Forms.TextBox();
            this.moreSettingsButton = new System.Windows.Forms.Button();
            this.adjustOltmansTermsButton = new System.Windows.Forms.Button();
            this.applyOltmansSolutionCorrectionCheckBox = new System.Windows.Forms.CheckBox();
            this.outputAllStandardFilesCheckBox = new System.Windows.Forms.CheckBox();
            this.ozonesondePumpEfficiencyLabel = new System.Windows.Forms.Label();
            this.resetOzonesondePumpEfficiencyButton = new System.Windows.Forms.Button();
            this.setOzonesondePumpEfficiencyButton = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.setOzonesondeSolutionComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.setOzoneBackgroundTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.startButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.folderBrowserDialogOutput = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.folderRecursiveDepthNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.specifyInputFolderButton);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.folderRecursiveDepthNumericUpDown);
            this.groupBox1.Controls.Add(this.removeSelectedButton);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.fileTypeComboBox);
            this.groupBox1.Controls.Add(this.clearButton);
            this.groupBox1.Controls.Add(this.inputFilesListBox);
            this.groupBox1.Controls.Add(this.browseFoldersButton);
            this.groupBox1.Controls.Add(this.browseFilesButton);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(270, 738);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Input Files";
            // 
            // specifyInputFolderButton
            // 
            this.specifyInputFolderButton.Location = new System.Drawing.Point(132, 48);
            this.specifyInputFolderButton.Name = "specifyInputFolderButton";
            this.specifyInputFolderButton.Size = new System.Drawing.Size(28, 23);
            this.specifyInputFolderButton.TabIndex = 9;
            this.specifyInputFolderButton.Text = "...";
            this.specifyInputFolderButton.UseVisualStyleBackColor = true;
            this.specifyInputFolderButton.Click += new System.EventHandler(this.specifyInputFolderButton_Click);
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(161, 53);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(55, 13);
            this.label17.TabIndex = 8;
            this.label17.Text = "rec depth:";
            // 
            // folderRecursiveDepthNumericUpDown
            // 
            this.folderRecursiveDepthNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.folderRecursiveDepthNumericUpDown.Location = new System.Drawing.Point(220, 51);
            this.folderRecursiveDepthNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.folderRecursiveDepthNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.folderRecursiveDepthNumericUpDown.Name = "folderRecursiveDepthNumericUpDown";
            this.folderRecursiveDepthNumericUpDown.Size = new System.Drawing.Size(44, 20);
            this.folderRecursiveDepthNumericUpDown.TabIndex = 7;
            this.folderRecursiveDepthNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // removeSelectedButton
            // 
            this.removeSelectedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.removeSelectedButton.Location = new System.Drawing.Point(6, 711);
            this.removeSelectedButton.Name = "removeSelectedButton";
            this.removeSelectedButton.Size = new System.Drawing.Size(102, 21);
            this.removeSelectedButton.TabIndex = 6;
            this.removeSelectedButton.Text = "Remove Selected";
            this.removeSelectedButton.UseVisualStyleBackColor = true;
            this.removeSelectedButton.Click += new System.EventHandler(this.removeSelectedButton_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 80);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(103, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "File Type to Browse:";
            // 
            // fileTypeComboBox
            // 
            this.fileTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fileTypeComboBox.FormattingEnabled = true;
            this.fileTypeComboBox.Items.AddRange(new object[] {
            "fle2",
            "fle",
            "flt",
            "flt + fle flags/co",
            "raw",
            "old analog dat",
            "lev",
            "lev2",
            "icartt",
            "cfh ndacc ames"});
            this.fileTypeComboBox.Location = new System.Drawing.Point(118, 77);
            this.fileTypeComboBox.Name = "fileTypeComboBox";
            this.fileTypeComboBox.Size = new System.Drawing.Size(146, 21);
            this.fileTypeComboBox.TabIndex = 4;
            this.fileTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.fileTypeComboBox_SelectedIndexChanged);
            // 
            // clearButton
            // 
            this.clearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.clearButton.Location = new System.Drawing.Point(220, 711);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(44, 21);
            this.clearButton.TabIndex = 3;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // inputFilesListBox
            // 
            this.inputFilesListBox.AllowDrop = true;
            this.inputFilesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.inputFilesListBox.FormattingEnabled = true;
            this.inputFilesListBox.HorizontalScrollbar = true;
            this.inputFilesListBox.Location = new System.Drawing.Point(6, 103);
            this.inputFilesListBox.Name = "inputFilesListBox";
            this.inputFilesListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.inputFilesListBox.Size = new System.Drawing.Size(258, 589);
            this.inputFilesListBox.Sorted = true;
            this.inputFilesListBox.TabIndex = 2;
            this.inputFilesListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.inputFilesListBox_DragDrop);
            this.inputFilesListBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.inputFilesListBox_DragEnter);
            // 
            // browseFoldersButton
            // 
            this.browseFoldersButton.Location = new System.Drawing.Point(6, 48);
            this.browseFoldersButton.Name = "browseFoldersButton";
            this.browseFoldersButton.Size = new System.Drawing.Size(120, 23);
            this.browseFoldersButton.TabIndex = 1;
            this.browseFoldersButton.Text = "Browse Folders";
            this.browseFoldersButton.UseVisualStyleBackColor = true;
            this.browseFoldersButton.Click += new System.EventHandler(this.browseFoldersButton_Click);
            // 
            // browseFilesButton
            // 
            this.browseFilesButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browseFilesButton.Location = new System.Drawing.Point(6, 19);
            this.browseFilesButton.Name = "browseFilesButton";
            this.browseFilesButton.Size = new System.Drawing.Size(258, 23);
            this.browseFilesButton.TabIndex = 0;
            this.browseFilesButton.Text = "Browse Files";
            this.browseFilesButton.UseVisualStyleBackColor = true;
            this.browseFilesButton.Click += new System.EventHandler(this.browseFilesButton_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 778);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(812, 23);
            this.progressBar1.TabIndex = 1;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 801);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(812, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(161, 17);
            this.toolStripStatusLabel1.Text = "Choose files to batch process";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Multiselect = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 2);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.label5);
            this.splitContainer1.Panel2.Controls.Add(this.progressResultsRichTextBox);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(812, 738);
            this.splitContainer1.SplitterDistance = 270;
            this.splitContainer1.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 530);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(97, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Progress / Results:";
            // 
            // progressResultsRichTextBox
            // 
            this.progressResultsRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressResultsRichTextBox.BackColor = System.Drawing.Color.White;
            this.progressResultsRichTextBox.Location = new System.Drawing.Point(9, 546);
            this.progressResultsRichTextBox.Name = "progressResultsRichTextBox";
            this.progressResultsRichTextBox.ReadOnly = true;
            this.progressResultsRichTextBox.Size = new System.Drawing.Size(517, 186);
            this.progressResultsRichTextBox.TabIndex = 2;
            this.progressResultsRichTextBox.Text = "";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.downloadMLSForFLE2CheckBox);
            this.groupBox2.Controls.Add(this.outputDirTextBox);
            this.groupBox2.Controls.Add(this.outputDirectoryButton);
            this.groupBox2.Controls.Add(this.outputFLE2CheckBox);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.ozonesonde6ASondeTypeCorrectionTextBox);
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.Controls.Add(this.usePrepBkgNo2AsBkgCheckBox);
            this.groupBox2.Controls.Add(this.applyOzoneBackgroundNormalizationCheckBox);
            this.groupBox2.Controls.Add(this.applyOzonePumpTemperatureCorrectionCheckBox);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.setStationAltitudeTextBox);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.fileOutputsCheckedListBox);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.setStationLocationTextBox);
            this.groupBox2.Controls.Add(this.recalculatePressureOffsetCheckBox);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.setStationLongitudeTextBox);
            this.groupBox2.Controls.Add(this.setStationLatitudeTextBox);
            this.groupBox2.Controls.Add(this.moreSettingsButton);
            this.groupBox2.Controls.Add(this.adjustOltmansTermsButton);
            this.groupBox2.Controls.Add(this.applyOltmansSolutionCorrectionCheckBox);
            this.groupBox2.Controls.Add(this.outputAllStandardFilesCheckBox);
            this.groupBox2.Controls.Add(this.ozonesondePumpEfficiencyLabel);
            this.groupBox2.Controls.Add(this.resetOzonesondePumpEfficiencyButton);
            this.groupBox2.Controls.Add(this.setOzonesondePumpEfficiencyButton);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.setOzonesondeSolutionComboBox);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.setOzoneBackgroundTextBox);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(538, 527);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Shared Operations";
            // 
            // downloadMLSForFLE2CheckBox
            // 
            this.downloadMLSForFLE2CheckBox.AutoSize = true;
            this.downloadMLSForFLE2CheckBox.Location = new System.Drawing.Point(299, 500);
            this.downloadMLSForFLE2CheckBox.Name = "downloadMLSForFLE2CheckBox";
            this.downloadMLSForFLE2CheckBox.Size = new System.Drawing.Size(142, 17);
            this.downloadMLSForFLE2CheckBox.TabIndex = 42;
            this.downloadMLSForFLE2CheckBox.Text = "Download MLS for FLE2";
            this.downloadMLSForFLE2CheckBox.UseVisualStyleBackColor = true;
            // 
            // outputDirTextBox
            // 
            this.outputDirTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.outputDirTextBox.Location = new System.Drawing.Point(245, 473);
            this.outputDirTextBox.Name = "outputDirTextBox";
            this.outputDirTextBox.Size = new System.Drawing.Size(287, 20);
            this.outputDirTextBox.TabIndex = 41;
            // 
            // outputDirectoryButton
            // 
            this.outputDirectoryButton.Location = new System.Drawing.Point(164, 471);
            this.outputDirectoryButton.Name = "outputDirectoryButton";
            this.outputDirectoryButton.Size = new System.Drawing.Size(75, 23);
            this.outputDirectoryButton.TabIndex = 40;
            this.outputDirectoryButton.Text = "Output Dir...";
            this.outputDirectoryButton.UseVisualStyleBackColor = true;
            this.outputDirectoryButton.Click += new System.EventHandler(this.outputDirectoryButton_Click);
            // 
            // outputFLE2CheckBox
            // 
            this.outputFLE2CheckBox.AutoSize = true;
            this.outputFLE2CheckBox.Location = new System.Drawing.Point(302, 193);
            this.outputFLE2CheckBox.Name = "outputFLE2CheckBox";
            this.outputFLE2CheckBox.Size = new System.Drawing.Size(162, 17);
            this.outputFLE2CheckBox.TabIndex = 39;
            this.outputFLE2CheckBox.Text = "Output FLE2 (recommended)";
            this.outputFLE2CheckBox.UseVisualStyleBackColor = true;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(83, 342);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(21, 13);
            this.label16.TabIndex = 38;
            this.label16.Text = "[%]";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(9, 323);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(135, 13);
            this.label15.TabIndex = 37;
            this.label15.Text = "6A Sonde Type Correction:";
            // 
            // ozonesonde6ASondeTypeCorrectionTextBox
            // 
            this.ozonesonde6ASondeTypeCorrectionTextBox.Location = new System.Drawing.Point(12, 339);
            this.ozonesonde6ASondeTypeCorrectionTextBox.Name = "ozonesonde6ASondeTypeCorrectionTextBox";
            this.ozonesonde6ASondeTypeCorrectionTextBox.Size = new System.Drawing.Size(65, 20);
            this.ozonesonde6ASondeTypeCorrectionTextBox.TabIndex = 36;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.flowrateUnchangedCorrectionRadioButton);
            this.groupBox3.Controls.Add(this.label14);
            this.groupBox3.Controls.Add(this.flowrateClimatologySelectionButton);
            this.groupBox3.Controls.Add(this.flowrateMeasuredCorrectionRadioButton);
            this.groupBox3.Controls.Add(this.flowrateClimatologyCorrectionRadioButton);
            this.groupBox3.Controls.Add(this.flowrateManualCorrectionRadioButton);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.setOzoneRHCorrectionTextBox);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Location = new System.Drawing.Point(136, 10);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(250, 125);
            this.groupBox3.TabIndex = 35;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Flowrate Correction Options";
            // 
            // flowrateUnchangedCorrectionRadioButton
            // 
            this.flowrateUnchangedCorrectionRadioButton.AutoSize = true;
            this.flowrateUnchangedCorrectionRadioButton.Checked = true;
            this.flowrateUnchangedCorrectionRadioButton.Location = new System.Drawing.Point(6, 105);
            this.flowrateUnchangedCorrectionRadioButton.Name = "flowrateUnchangedCorrectionRadioButton";
            this.flowrateUnchangedCorrectionRadioButton.Size = new System.Drawing.Size(81, 17);
            this.flowrateUnchangedCorrectionRadioButton.TabIndex = 35;
            this.flowrateUnchangedCorrectionRadioButton.TabStop = true;
            this.flowrateUnchangedCorrectionRadioButton.Text = "Unchanged";
            this.flowrateUnchangedCorrectionRadioButton.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(8, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(56, 13);
            this.label14.TabIndex = 3;
            this.label14.Text = "Corr Type:";
            // 
            // flowrateClimatologySelectionButton
            // 
            this.flowrateClimatologySelectionButton.Location = new System.Drawing.Point(117, 61);
            this.flowrateClimatologySelectionButton.Name = "flowrateClimatologySelectionButton";
            this.flowrateClimatologySelectionButton.Size = new System.Drawing.Size(75, 23);
            this.flowrateClimatologySelectionButton.TabIndex = 34;
            this.flowrateClimatologySelectionButton.Text = "Flow Clim";
            this.flowrateClimatologySelectionButton.UseVisualStyleBackColor = true;
            this.flowrateClimatologySelectionButton.Click += new System.EventHandler(this.flowrateClimatologySelectionButton_Click);
            // 
            // flowrateMeasuredCorrectionRadioButton
            // 
            this.flowrateMeasuredCorrectionRadioButton.AutoSize = true;
            this.flowrateMeasuredCorrectionRadioButton.Location = new System.Drawing.Point(6, 82);
            this.flowrateMeasuredCorrectionRadioButton.Name = "flowrateMeasuredCorrectionRadioButton";
            this.flowrateMeasuredCorrectionRadioButton.Size = new System.Drawing.Size(72, 17);
            this.flowrateMeasuredCorrectionRadioButton.TabIndex = 2;
            this.flowrateMeasuredCorrectionRadioButton.TabStop = true;
            this.flowrateMeasuredCorrectionRadioButton.Text = "Measured";
            this.flowrateMeasuredCorrectionRadioButton.UseVisualStyleBackColor = true;
            // 
            // flowrateClimatologyCorrectionRadioButton
            // 
            this.flowrateClimatologyCorrectionRadioButton.AutoSize = true;
            this.flowrateClimatologyCorrectionRadioButton.Location = new System.Drawing.Point(6, 59);
            this.flowrateClimatologyCorrectionRadioButton.Name = "flowrateClimatologyCorrectionRadioButton";
            this.flowrateClimatologyCorrectionRadioButton.Size = new System.Drawing.Size(78, 17);
            this.flowrateClimatologyCorrectionRadioButton.TabIndex = 1;
            this.flowrateClimatologyCorrectionRadioButton.TabStop = true;
            this.flowrateClimatologyCorrectionRadioButton.Text = "Climatology";
            this.flowrateClimatologyCorrectionRadioButton.UseVisualStyleBackColor = true;
            // 
            // flowrateManualCorrectionRadioButton
            // 
            this.flowrateManualCorrectionRadioButton.AutoSize = true;
            this.flowrateManualCorrectionRadioButton.Location = new System.Drawing.Point(6, 36);
            this.flowrateManualCorrectionRadioButton.Name = "flowrateManualCorrectionRadioButton";
            this.flowrateManualCorrectionRadioButton.Size = new System.Drawing.Size(60, 17);
            this.flowrateManualCorrectionRadioButton.TabIndex = 0;
            this.flowrateManualCorrectionRadioButton.TabStop = true;
            this.flowrateManualCorrectionRadioButton.Text = "Manual";
            this.flowrateManualCorrectionRadioButton.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(114, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(135, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Ozone Flowrate Correction:";
            // 
            // setOzoneRHCorrectionTextBox
            // 
            this.setOzoneRHCorrectionTextBox.Location = new System.Drawing.Point(117, 35);
            this.setOzoneRHCorrectionTextBox.Name = "setOzoneRHCorrectionTextBox";
            this.setOzoneRHCorrectionTextBox.Size = new System.Drawing.Size(68, 20);
            this.setOzoneRHCorrectionTextBox.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(191, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(15, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "%";
            // 
            // usePrepBkgNo2AsBkgCheckBox
            // 
            this.usePrepBkgNo2AsBkgCheckBox.AutoSize = true;
            this.usePrepBkgNo2AsBkgCheckBox.Location = new System.Drawing.Point(9, 295);
            this.usePrepBkgNo2AsBkgCheckBox.Name = "usePrepBkgNo2AsBkgCheckBox";
            this.usePrepBkgNo2AsBkgCheckBox.Size = new System.Drawing.Size(183, 17);
            this.usePrepBkgNo2AsBkgCheckBox.TabIndex = 32;
            this.usePrepBkgNo2AsBkgCheckBox.Text = "Use Prep Bkg #2 as Background";
            this.usePrepBkgNo2AsBkgCheckBox.UseVisualStyleBackColor = true;
            // 
            // applyOzoneBackgroundNormalizationCheckBox
            // 
            this.applyOzoneBackgroundNormalizationCheckBox.AutoSize = true;
            this.applyOzoneBackgroundNormalizationCheckBox.Location = new System.Drawing.Point(9, 272);
            this.applyOzoneBackgroundNormalizationCheckBox.Name = "applyOzoneBackgroundNormalizationCheckBox";
            this.applyOzoneBackgroundNormalizationCheckBox.Size = new System.Drawing.Size(213, 17);
            this.applyOzoneBackgroundNormalizationCheckBox.TabIndex = 31;
            this.applyOzoneBackgroundNormalizationCheckBox.Text = "Apply Ozone Background Normalization";
            this.applyOzoneBackgroundNormalizationCheckBox.UseVisualStyleBackColor = true;
            // 
            // applyOzonePumpTemperatureCorrectionCheckBox
            // 
            this.applyOzonePumpTemperatureCorrectionCheckBox.AutoSize = true;
            this.applyOzonePumpTemperatureCorrectionCheckBox.Location = new System.Drawing.Point(9, 249);
            this.applyOzonePumpTemperatureCorrectionCheckBox.Name = "applyOzonePumpTemperatureCorrectionCheckBox";
            this.applyOzonePumpTemperatureCorrectionCheckBox.Size = new System.Drawing.Size(230, 17);
            this.applyOzonePumpTemperatureCorrectionCheckBox.TabIndex = 30;
            this.applyOzonePumpTemperatureCorrectionCheckBox.Text = "Apply Ozone Pump Temperature Correction";
            this.applyOzonePumpTemperatureCorrectionCheckBox.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(9, 458);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(104, 13);
            this.label13.TabIndex = 29;
            this.label13.Text = "Station Altitude [km]:";
            // 
            // setStationAltitudeTextBox
            // 
            this.setStationAltitudeTextBox.Location = new System.Drawing.Point(9, 474);
            this.setStationAltitudeTextBox.Name = "setStationAltitudeTextBox";
            this.setStationAltitudeTextBox.Size = new System.Drawing.Size(100, 20);
            this.setStationAltitudeTextBox.TabIndex = 28;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(356, 177);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(66, 13);
            this.label12.TabIndex = 27;
            this.label12.Text = "File Outputs:";
            // 
            // fileOutputsCheckedListBox
            // 
            this.fileOutputsCheckedListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileOutputsCheckedListBox.CheckOnClick = true;
            this.fileOutputsCheckedListBox.FormattingEnabled = true;
            this.fileOutputsCheckedListBox.Items.AddRange(new object[] {
            "fleout.dat",
            "ICARTT",
            "lev",
            "l100",
            "Hygro Lab Instrument NASA Ames",
            "Hygro Lab Instrument CSV",
            "NDACC Ames Ozone",
            "NDACC Ames Water Vapor",
            "Pivot Table l100",
            "Pivot Table LEV",
            "MLS Water CSV",
            "Hygrometer Binned Uncertainty File",
            "Ozone Wave Laminae File",
            "Ozone Layered Total Column File",
            "NetCDF Vera SPARC OCTAV UTLS JETPAC Ozone",
            "NetCDF BEDI Ozone",
            "NetCDF BEDI Water Vapor",
            "Morgan Ozone Lower Strat Average",
            "Vera Ozone Strat Relative",
            "Vera 1km Ozone DU Slices",
            "Vera 1km Trop Relative Ozone DU Slices",
            "Pivot Table 10M"});
            this.fileOutputsCheckedListBox.Location = new System.Drawing.Point(299, 212);
            this.fileOutputsCheckedListBox.Name = "fileOutputsCheckedListBox";
            this.fileOutputsCheckedListBox.Size = new System.Drawing.Size(234, 229);
            this.fileOutputsCheckedListBox.TabIndex = 26;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 379);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(87, 13);
            this.label11.TabIndex = 25;
            this.label11.Text = "Station Location:";
            // 
            // setStationLocationTextBox
            // 
            this.setStationLocationTextBox.Location = new System.Drawing.Point(9, 395);
            this.setStationLocationTextBox.Name = "setStationLocationTextBox";
            this.setStationLocationTextBox.Size = new System.Drawing.Size(206, 20);
            this.setStationLocationTextBox.TabIndex = 24;
            // 
            // recalculatePressureOffsetCheckBox
            // 
            this.recalculatePressureOffsetCheckBox.AutoSize = true;
            this.recalculatePressureOffsetCheckBox.Location = new System.Drawing.Point(9, 500);
            this.recalculatePressureOffsetCheckBox.Name = "recalculatePressureOffsetCheckBox";
            this.recalculatePressureOffsetCheckBox.Size = new System.Drawing.Size(158, 17);
            this.recalculatePressureOffsetCheckBox.TabIndex = 22;
            this.recalculatePressureOffsetCheckBox.Text = "Recalculate Pressure Offset";
            this.recalculatePressureOffsetCheckBox.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(112, 418);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(93, 13);
            this.label10.TabIndex = 21;
            this.label10.Text = "Station Longitude:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 418);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(84, 13);
            this.label9.TabIndex = 20;
            this.label9.Text = "Station Latitude:";
            // 
            // setStationLongitudeTextBox
            // 
            this.setStationLongitudeTextBox.Location = new System.Drawing.Point(115, 434);
            this.setStationLongitudeTextBox.Name = "setStationLongitudeTextBox";
            this.setStationLongitudeTextBox.Size = new System.Drawing.Size(100, 20);
            this.setStationLongitudeTextBox.TabIndex = 19;
            // 
            // setStationLatitudeTextBox
            // 
            this.setStationLatitudeTextBox.Location = new System.Drawing.Point(9, 434);
            this.setStationLatitudeTextBox.Name = "setStationLatitudeTextBox";
            this.setStationLatitudeTextBox.Size = new System.Drawing.Size(100, 20);
            this.setStationLatitudeTextBox.TabIndex = 18;
            // 
            // moreSettingsButton
            // 
            this.moreSettingsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.moreSettingsButton.Location = new System.Drawing.Point(451, 496);
            this.moreSettingsButton.Name = "moreSettingsButton";
            this.moreSettingsButton.Size = new System.Drawing.Size(81, 23);
            this.moreSettingsButton.TabIndex = 16;
            this.moreSettingsButton.Text = "More Settings";
            this.moreSettingsButton.UseVisualStyleBackColor = true;
            this.moreSettingsButton.Click += new System.EventHandler(this.moreSettingsButton_Click);
            // 
            // adjustOltmansTermsButton
            // 
            this.adjustOltmansTermsButton.Location = new System.Drawing.Point(196, 222);
            this.adjustOltmansTermsButton.Name = "adjustOltmansTermsButton";
            this.adjustOltmansTermsButton.Size = new System.Drawing.Size(87, 23);
            this.adjustOltmansTermsButton.TabIndex = 15;
            this.adjustOltmansTermsButton.Text = "Adjust Terms";
            this.adjustOltmansTermsButton.UseVisualStyleBackColor = true;
            this.adjustOltmansTermsButton.Click += new System.EventHandler(this.adjustOltmansTermsButton_Click);
            // 
            // applyOltmansSolutionCorrectionCheckBox
            // 
            this.applyOltmansSolutionCorrectionCheckBox.AutoSize = true;
            this.applyOltmansSolutionCorrectionCheckBox.Location = new System.Drawing.Point(9, 226);
            this.applyOltmansSolutionCorrectionCheckBox.Name = "applyOltmansSolutionCorrectionCheckBox";
            this.applyOltmansSolutionCorrectionCheckBox.Size = new System.Drawing.Size(185, 17);
            this.applyOltmansSolutionCorrectionCheckBox.TabIndex = 14;
            this.applyOltmansSolutionCorrectionCheckBox.Text = "Apply Oltmans Solution Correction";
            this.applyOltmansSolutionCorrectionCheckBox.UseVisualStyleBackColor = true;
            // 
            // outputAllStandardFilesCheckBox
            // 
            this.outputAllStandardFilesCheckBox.AutoSize = true;
            this.outputAllStandardFilesCheckBox.Location = new System.Drawing.Point(299, 447);
            this.outputAllStandardFilesCheckBox.Name = "outputAllStandardFilesCheckBox";
            this.outputAllStandardFilesCheckBox.Size = new System.Drawing.Size(142, 17);
            this.outputAllStandardFilesCheckBox.TabIndex = 13;
            this.outputAllStandardFilesCheckBox.Text = "Output All Standard Files";
            this.outputAllStandardFilesCheckBox.UseVisualStyleBackColor = true;
            // 
            // ozonesondePumpEfficiencyLabel
            // 
            this.ozonesondePumpEfficiencyLabel.AutoSize = true;
            this.ozonesondePumpEfficiencyLabel.Location = new System.Drawing.Point(193, 198);
            this.ozonesondePumpEfficiencyLabel.Name = "ozonesondePumpEfficiencyLabel";
            this.ozonesondePumpEfficiencyLabel.Size = new System.Drawing.Size(58, 13);
            this.ozonesondePumpEfficiencyLabel.TabIndex = 12;
            this.ozonesondePumpEfficiencyLabel.Text = "no change";
            // 
            // resetOzonesondePumpEfficiencyButton
            // 
            this.resetOzonesondePumpEfficiencyButton.Location = new System.Drawing.Point(136, 193);
            this.resetOzonesondePumpEfficiencyButton.Name = "resetOzonesondePumpEfficiencyButton";
            this.resetOzonesondePumpEfficiencyButton.Size = new System.Drawing.Size(51, 23);
            this.resetOzonesondePumpEfficiencyButton.TabIndex = 11;
            this.resetOzonesondePumpEfficiencyButton.Text = "Reset";
            this.resetOzonesondePumpEfficiencyButton.UseVisualStyleBackColor = true;
            this.resetOzonesondePumpEfficiencyButton.Click += new System.EventHandler(this.resetOzonesondePumpEfficiencyButton_Click);
            // 
            // setOzonesondePumpEfficiencyButton
            // 
            this.setOzonesondePumpEfficiencyButton.Location = new System.Drawing.Point(9, 193);
            this.setOzonesondePumpEfficiencyButton.Name = "setOzonesondePumpEfficiencyButton";
            this.setOzonesondePumpEfficiencyButton.Size = new System.Drawing.Size(121, 23);
            this.setOzonesondePumpEfficiencyButton.TabIndex = 10;
            this.setOzonesondePumpEfficiencyButton.Text = "Set Pump Efficiency";
            this.setOzonesondePumpEfficiencyButton.UseVisualStyleBackColor = true;
            this.setOzonesondePumpEfficiencyButton.Click += new System.EventHandler(this.setOzonesondePumpEfficiencyButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 177);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(149, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "Ozonesonde Pump Efficiency:";
            // 
            // setOzonesondeSolutionComboBox
            // 
            this.setOzonesondeSolutionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.setOzonesondeSolutionComboBox.FormattingEnabled = true;
            this.setOzonesondeSolutionComboBox.Location = new System.Drawing.Point(9, 153);
            this.setOzonesondeSolutionComboBox.Name = "setOzonesondeSolutionComboBox";
            this.setOzonesondeSolutionComboBox.Size = new System.Drawing.Size(523, 21);
            this.setOzonesondeSolutionComboBox.TabIndex = 7;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 137);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(111, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Ozonesonde Solution:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(83, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "uA";
            // 
            // setOzoneBackgroundTextBox
            // 
            this.setOzoneBackgroundTextBox.Location = new System.Drawing.Point(9, 32);
            this.setOzoneBackgroundTextBox.Name = "setOzoneBackgroundTextBox";
            this.setOzoneBackgroundTextBox.Size = new System.Drawing.Size(68, 20);
            this.setOzoneBackgroundTextBox.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ozone Background:";
            // 
            // startButton
            // 
            this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.startButton.Location = new System.Drawing.Point(725, 749);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(75, 23);
            this.startButton.TabIndex = 1;
            this.startButton.Text = "Start";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Enabled = false;
            this.cancelButton.Location = new System.Drawing.Point(644, 749);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(9, 32);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(68, 20);
            this.textBox1.TabIndex = 2;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(157, 303);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(119, 17);
            this.checkBox1.TabIndex = 23;
            this.checkBox1.Text = "Output ICARTT File";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // BatchProcessingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(812, 823);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.statusStrip1);
            this.Name = "BatchProcessingForm";
            this.Text = "Batch Processing Form";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatchProcessingForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.folderRecursiveDepthNumericUpDown)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.ListBox inputFilesListBox;
        private System.Windows.Forms.Button browseFoldersButton;
        private System.Windows.Forms.Button browseFilesButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox setOzoneRHCorrectionTextBox;
        private System.Windows.Forms.TextBox setOzoneBackgroundTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RichTextBox progressResultsRichTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox fileTypeComboBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ComboBox setOzonesondeSolutionComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label ozonesondePumpEfficiencyLabel;
        private System.Windows.Forms.Button resetOzonesondePumpEfficiencyButton;
        private System.Windows.Forms.Button setOzonesondePumpEfficiencyButton;
        private System.Windows.Forms.CheckBox outputAllStandardFilesCheckBox;
        private System.Windows.Forms.CheckBox applyOltmansSolutionCorrectionCheckBox;
        private System.Windows.Forms.Button adjustOltmansTermsButton;
        private System.Windows.Forms.Button removeSelectedButton;
        private System.Windows.Forms.Button moreSettingsButton;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox setStationLongitudeTextBox;
        private System.Windows.Forms.TextBox setStationLatitudeTextBox;
        private System.Windows.Forms.CheckBox recalculatePressureOffsetCheckBox;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox setStationLocationTextBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckedListBox fileOutputsCheckedListBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox setStationAltitudeTextBox;
        private System.Windows.Forms.CheckBox applyOzonePumpTemperatureCorrectionCheckBox;
        private System.Windows.Forms.CheckBox applyOzoneBackgroundNormalizationCheckBox;
        private System.Windows.Forms.CheckBox usePrepBkgNo2AsBkgCheckBox;
        private System.Windows.Forms.Button flowrateClimatologySelectionButton;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.RadioButton flowrateMeasuredCorrectionRadioButton;
        private System.Windows.Forms.RadioButton flowrateClimatologyCorrectionRadioButton;
        private System.Windows.Forms.RadioButton flowrateManualCorrectionRadioButton;
        private System.Windows.Forms.RadioButton flowrateUnchangedCorrectionRadioButton;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox ozonesonde6ASondeTypeCorrectionTextBox;
        private System.Windows.Forms.CheckBox outputFLE2CheckBox;
        private System.Windows.Forms.Button outputDirectoryButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogOutput;
        private System.Windows.Forms.TextBox outputDirTextBox;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.NumericUpDown folderRecursiveDepthNumericUpDown;
        private System.Windows.Forms.Button specifyInputFolderButton;
        private System.Windows.Forms.CheckBox downloadMLSForFLE2CheckBox;
    }
}
