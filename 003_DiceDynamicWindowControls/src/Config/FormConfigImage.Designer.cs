namespace Dice.DynamicWindow.Controls.Config
{
    partial class FormConfigImage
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
            this.groupBoxCoord = new System.Windows.Forms.GroupBox();
            this.labelLargeur = new System.Windows.Forms.Label();
            this.numericUpDownLargeur = new System.Windows.Forms.NumericUpDown();
            this.labelHauteur = new System.Windows.Forms.Label();
            this.numericUpDownHauteur = new System.Windows.Forms.NumericUpDown();
            this.labelY = new System.Windows.Forms.Label();
            this.numericUpDownY = new System.Windows.Forms.NumericUpDown();
            this.labelX = new System.Windows.Forms.Label();
            this.numericUpDownX = new System.Windows.Forms.NumericUpDown();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.openFileDialogImage = new System.Windows.Forms.OpenFileDialog();
            this.buttonChargerImage = new System.Windows.Forms.Button();
            this.buttonAnnuler = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxImageAnimee = new System.Windows.Forms.CheckBox();
            this.asResourceCheckBox = new System.Windows.Forms.CheckBox();
            this.resourceComboBox = new System.Windows.Forms.ComboBox();
            this.addResourceButton = new System.Windows.Forms.Button();
            this.groupBoxCoord.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLargeur)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHauteur)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxCoord
            // 
            this.groupBoxCoord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxCoord.Controls.Add(this.labelLargeur);
            this.groupBoxCoord.Controls.Add(this.numericUpDownLargeur);
            this.groupBoxCoord.Controls.Add(this.labelHauteur);
            this.groupBoxCoord.Controls.Add(this.numericUpDownHauteur);
            this.groupBoxCoord.Controls.Add(this.labelY);
            this.groupBoxCoord.Controls.Add(this.numericUpDownY);
            this.groupBoxCoord.Controls.Add(this.labelX);
            this.groupBoxCoord.Controls.Add(this.numericUpDownX);
            this.groupBoxCoord.Location = new System.Drawing.Point(12, 83);
            this.groupBoxCoord.Name = "groupBoxCoord";
            this.groupBoxCoord.Size = new System.Drawing.Size(292, 116);
            this.groupBoxCoord.TabIndex = 10;
            this.groupBoxCoord.TabStop = false;
            this.groupBoxCoord.Text = "Coordonnées :";
            // 
            // labelLargeur
            // 
            this.labelLargeur.AutoSize = true;
            this.labelLargeur.Location = new System.Drawing.Point(154, 59);
            this.labelLargeur.Name = "labelLargeur";
            this.labelLargeur.Size = new System.Drawing.Size(49, 13);
            this.labelLargeur.TabIndex = 7;
            this.labelLargeur.Text = "Largeur :";
            // 
            // numericUpDownLargeur
            // 
            this.numericUpDownLargeur.Location = new System.Drawing.Point(209, 57);
            this.numericUpDownLargeur.Maximum = new decimal(new int[] { 1366, 0, 0, 0 });
            this.numericUpDownLargeur.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDownLargeur.Name = "numericUpDownLargeur";
            this.numericUpDownLargeur.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownLargeur.TabIndex = 6;
            this.numericUpDownLargeur.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDownLargeur.ValueChanged += new System.EventHandler(this.numericUpDownLargeur_ValueChanged);
            // 
            // labelHauteur
            // 
            this.labelHauteur.AutoSize = true;
            this.labelHauteur.Location = new System.Drawing.Point(56, 83);
            this.labelHauteur.Name = "labelHauteur";
            this.labelHauteur.Size = new System.Drawing.Size(51, 13);
            this.labelHauteur.TabIndex = 5;
            this.labelHauteur.Text = "Hauteur :";
            // 
            // numericUpDownHauteur
            // 
            this.numericUpDownHauteur.Location = new System.Drawing.Point(111, 81);
            this.numericUpDownHauteur.Maximum = new decimal(new int[] { 768, 0, 0, 0 });
            this.numericUpDownHauteur.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDownHauteur.Name = "numericUpDownHauteur";
            this.numericUpDownHauteur.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownHauteur.TabIndex = 4;
            this.numericUpDownHauteur.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDownHauteur.ValueChanged += new System.EventHandler(this.numericUpDownHauteur_ValueChanged);
            // 
            // labelY
            // 
            this.labelY.AutoSize = true;
            this.labelY.Location = new System.Drawing.Point(85, 31);
            this.labelY.Name = "labelY";
            this.labelY.Size = new System.Drawing.Size(20, 13);
            this.labelY.TabIndex = 3;
            this.labelY.Text = "Y :";
            // 
            // numericUpDownY
            // 
            this.numericUpDownY.Location = new System.Drawing.Point(111, 29);
            this.numericUpDownY.Maximum = new decimal(new int[] { 758, 0, 0, 0 });
            this.numericUpDownY.Name = "numericUpDownY";
            this.numericUpDownY.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownY.TabIndex = 2;
            this.numericUpDownY.ValueChanged += new System.EventHandler(this.numericUpDownY_ValueChanged);
            // 
            // labelX
            // 
            this.labelX.AutoSize = true;
            this.labelX.Location = new System.Drawing.Point(16, 57);
            this.labelX.Name = "labelX";
            this.labelX.Size = new System.Drawing.Size(20, 13);
            this.labelX.TabIndex = 1;
            this.labelX.Text = "X :";
            // 
            // numericUpDownX
            // 
            this.numericUpDownX.Location = new System.Drawing.Point(42, 55);
            this.numericUpDownX.Maximum = new decimal(new int[] { 1356, 0, 0, 0 });
            this.numericUpDownX.Name = "numericUpDownX";
            this.numericUpDownX.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownX.TabIndex = 0;
            this.numericUpDownX.ValueChanged += new System.EventHandler(this.numericUpDownX_ValueChanged);
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Location = new System.Drawing.Point(12, 12);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 9;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            this.checkBoxVisible.Click += new System.EventHandler(this.checkBoxVisible_Click);
            // 
            // openFileDialogImage
            // 
            this.openFileDialogImage.DefaultExt = "*.*";
            this.openFileDialogImage.Title = "Choisissez une image";
            // 
            // buttonChargerImage
            // 
            this.buttonChargerImage.Location = new System.Drawing.Point(123, 6);
            this.buttonChargerImage.Name = "buttonChargerImage";
            this.buttonChargerImage.Size = new System.Drawing.Size(127, 23);
            this.buttonChargerImage.TabIndex = 11;
            this.buttonChargerImage.Text = "Charger une image";
            this.buttonChargerImage.UseVisualStyleBackColor = true;
            this.buttonChargerImage.Click += new System.EventHandler(this.buttonChargerImage_Click);
            // 
            // buttonAnnuler
            // 
            this.buttonAnnuler.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAnnuler.Location = new System.Drawing.Point(161, 211);
            this.buttonAnnuler.Name = "buttonAnnuler";
            this.buttonAnnuler.Size = new System.Drawing.Size(75, 23);
            this.buttonAnnuler.TabIndex = 13;
            this.buttonAnnuler.Text = "Annuler";
            this.buttonAnnuler.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOK.Location = new System.Drawing.Point(80, 211);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 12;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxImageAnimee
            // 
            this.checkBoxImageAnimee.AutoSize = true;
            this.checkBoxImageAnimee.Location = new System.Drawing.Point(12, 35);
            this.checkBoxImageAnimee.Name = "checkBoxImageAnimee";
            this.checkBoxImageAnimee.Size = new System.Drawing.Size(92, 17);
            this.checkBoxImageAnimee.TabIndex = 14;
            this.checkBoxImageAnimee.Text = "Image animée";
            this.checkBoxImageAnimee.UseVisualStyleBackColor = true;
            this.checkBoxImageAnimee.Click += new System.EventHandler(this.checkBoxImageAnimee_Click);
            // 
            // asResourceCheckBox
            // 
            this.asResourceCheckBox.AutoSize = true;
            this.asResourceCheckBox.Location = new System.Drawing.Point(123, 35);
            this.asResourceCheckBox.Name = "asResourceCheckBox";
            this.asResourceCheckBox.Size = new System.Drawing.Size(88, 17);
            this.asResourceCheckBox.TabIndex = 15;
            this.asResourceCheckBox.Text = "En ressource";
            this.asResourceCheckBox.UseVisualStyleBackColor = true;
            this.asResourceCheckBox.CheckedChanged += new System.EventHandler(this.asResourceCheckBox_CheckedChanged);
            // 
            // resourceComboBox
            // 
            this.resourceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.resourceComboBox.Enabled = false;
            this.resourceComboBox.FormattingEnabled = true;
            this.resourceComboBox.Location = new System.Drawing.Point(123, 58);
            this.resourceComboBox.Name = "resourceComboBox";
            this.resourceComboBox.Size = new System.Drawing.Size(152, 21);
            this.resourceComboBox.TabIndex = 16;
            this.resourceComboBox.SelectedIndexChanged += new System.EventHandler(this.resourceComboBox_SelectedIndexChanged);
            // 
            // addResourceButton
            // 
            this.addResourceButton.Enabled = false;
            this.addResourceButton.Image = global::Dice.DynamicWindow.Properties.Resources.add_16;
            this.addResourceButton.Location = new System.Drawing.Point(281, 56);
            this.addResourceButton.Name = "addResourceButton";
            this.addResourceButton.Size = new System.Drawing.Size(23, 23);
            this.addResourceButton.TabIndex = 17;
            this.addResourceButton.UseVisualStyleBackColor = true;
            this.addResourceButton.Click += new System.EventHandler(this.addResourceButton_Click);
            // 
            // FormConfigImage
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonAnnuler;
            this.ClientSize = new System.Drawing.Size(317, 246);
            this.Controls.Add(this.addResourceButton);
            this.Controls.Add(this.resourceComboBox);
            this.Controls.Add(this.asResourceCheckBox);
            this.Controls.Add(this.checkBoxImageAnimee);
            this.Controls.Add(this.buttonAnnuler);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonChargerImage);
            this.Controls.Add(this.groupBoxCoord);
            this.Controls.Add(this.checkBoxVisible);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConfigImage";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuration d'un image";
            this.Shown += new System.EventHandler(this.FormConfigImage_Shown);
            this.groupBoxCoord.ResumeLayout(false);
            this.groupBoxCoord.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLargeur)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHauteur)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownX)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxCoord;
        private System.Windows.Forms.Label labelLargeur;
        private System.Windows.Forms.NumericUpDown numericUpDownLargeur;
        private System.Windows.Forms.Label labelHauteur;
        private System.Windows.Forms.NumericUpDown numericUpDownHauteur;
        private System.Windows.Forms.Label labelY;
        private System.Windows.Forms.NumericUpDown numericUpDownY;
        private System.Windows.Forms.Label labelX;
        private System.Windows.Forms.NumericUpDown numericUpDownX;
        public System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.OpenFileDialog openFileDialogImage;
        private System.Windows.Forms.Button buttonChargerImage;
        private System.Windows.Forms.Button buttonAnnuler;
        private System.Windows.Forms.Button buttonOK;
        public System.Windows.Forms.CheckBox checkBoxImageAnimee;
        private System.Windows.Forms.CheckBox asResourceCheckBox;
        private System.Windows.Forms.ComboBox resourceComboBox;
        private System.Windows.Forms.Button addResourceButton;
    }
}
