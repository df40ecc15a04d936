using System.Windows.Forms;

namespace Dice.DynamicWindow.Controls.Config
{
    partial class FormConfigUserControl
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
            groupBoxCoord = new GroupBox();
            labelLargeur = new Label();
            numericUpDownLargeur = new NumericUpDown();
            labelHauteur = new Label();
            numericUpDownHauteur = new NumericUpDown();
            labelY = new Label();
            numericUpDownY = new NumericUpDown();
            labelX = new Label();
            numericUpDownX = new NumericUpDown();
            buttonAnnuler = new Button();
            buttonOK = new Button();
            checkBoxVisible = new CheckBox();
            groupBoxCoord.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownLargeur).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownHauteur).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownY).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownX).BeginInit();
            SuspendLayout();
            // 
            // groupBoxCoord
            // 
            groupBoxCoord.Controls.Add(labelLargeur);
            groupBoxCoord.Controls.Add(numericUpDownLargeur);
            groupBoxCoord.Controls.Add(labelHauteur);
            groupBoxCoord.Controls.Add(numericUpDownHauteur);
            groupBoxCoord.Controls.Add(labelY);
            groupBoxCoord.Controls.Add(numericUpDownY);
            groupBoxCoord.Controls.Add(labelX);
            groupBoxCoord.Controls.Add(numericUpDownX);
            groupBoxCoord.Location = new System.Drawing.Point(12, 12);
            groupBoxCoord.Name = "groupBoxCoord";
            groupBoxCoord.Size = new System.Drawing.Size(292, 116);
            groupBoxCoord.TabIndex = 0;
            groupBoxCoord.TabStop = false;
            groupBoxCoord.Text = "Coordonnées :";
            // 
            // labelLargeur
            // 
            labelLargeur.AutoSize = true;
            labelLargeur.Location = new System.Drawing.Point(154, 59);
            labelLargeur.Name = "labelLargeur";
            labelLargeur.Size = new System.Drawing.Size(49, 13);
            labelLargeur.TabIndex = 4;
            labelLargeur.Text = "Largeur :";
            // 
            // numericUpDownLargeur
            // 
            numericUpDownLargeur.Location = new System.Drawing.Point(209, 57);
            numericUpDownLargeur.Maximum = new decimal(new int[] { 1500, 0, 0, 0 });
            numericUpDownLargeur.Name = "numericUpDownLargeur";
            numericUpDownLargeur.Size = new System.Drawing.Size(75, 20);
            numericUpDownLargeur.TabIndex = 5;
            numericUpDownLargeur.ValueChanged += numericUpDownLargeur_ValueChanged;
            // 
            // labelHauteur
            // 
            labelHauteur.AutoSize = true;
            labelHauteur.Location = new System.Drawing.Point(56, 83);
            labelHauteur.Name = "labelHauteur";
            labelHauteur.Size = new System.Drawing.Size(51, 13);
            labelHauteur.TabIndex = 6;
            labelHauteur.Text = "Hauteur :";
            // 
            // numericUpDownHauteur
            // 
            numericUpDownHauteur.Location = new System.Drawing.Point(111, 81);
            numericUpDownHauteur.Maximum = new decimal(new int[] { 1500, 0, 0, 0 });
            numericUpDownHauteur.Name = "numericUpDownHauteur";
            numericUpDownHauteur.Size = new System.Drawing.Size(75, 20);
            numericUpDownHauteur.TabIndex = 7;
            numericUpDownHauteur.ValueChanged += numericUpDownHauteur_ValueChanged;
            // 
            // labelY
            // 
            labelY.AutoSize = true;
            labelY.Location = new System.Drawing.Point(85, 31);
            labelY.Name = "labelY";
            labelY.Size = new System.Drawing.Size(20, 13);
            labelY.TabIndex = 0;
            labelY.Text = "Y :";
            // 
            // numericUpDownY
            // 
            numericUpDownY.Location = new System.Drawing.Point(111, 29);
            numericUpDownY.Maximum = new decimal(new int[] { 1500, 0, 0, 0 });
            numericUpDownY.Name = "numericUpDownY";
            numericUpDownY.Size = new System.Drawing.Size(75, 20);
            numericUpDownY.TabIndex = 1;
            numericUpDownY.ValueChanged += numericUpDownY_ValueChanged;
            // 
            // labelX
            // 
            labelX.AutoSize = true;
            labelX.Location = new System.Drawing.Point(16, 57);
            labelX.Name = "labelX";
            labelX.Size = new System.Drawing.Size(20, 13);
            labelX.TabIndex = 2;
            labelX.Text = "X :";
            // 
            // numericUpDownX
            // 
            numericUpDownX.Location = new System.Drawing.Point(42, 55);
            numericUpDownX.Maximum = new decimal(new int[] { 1500, 0, 0, 0 });
            numericUpDownX.Name = "numericUpDownX";
            numericUpDownX.Size = new System.Drawing.Size(75, 20);
            numericUpDownX.TabIndex = 3;
            numericUpDownX.ValueChanged += numericUpDownX_ValueChanged;
            // 
            // buttonAnnuler
            // 
            buttonAnnuler.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonAnnuler.DialogResult = DialogResult.Cancel;
            buttonAnnuler.Location = new System.Drawing.Point(161, 142);
            buttonAnnuler.Name = "buttonAnnuler";
            buttonAnnuler.Size = new System.Drawing.Size(75, 23);
            buttonAnnuler.TabIndex = 2;
            buttonAnnuler.Text = "Annuler";
            buttonAnnuler.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(80, 142);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 23);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += buttonOK_Click;
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            checkBoxVisible.Location = new System.Drawing.Point(12, 146);
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            checkBoxVisible.TabIndex = 5;
            checkBoxVisible.Text = "Visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            checkBoxVisible.Click += checkBoxVisible_Click;
            // 
            // FormConfigUserControl
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonAnnuler;
            ClientSize = new System.Drawing.Size(317, 177);
            Controls.Add(checkBoxVisible);
            Controls.Add(buttonAnnuler);
            Controls.Add(buttonOK);
            Controls.Add(groupBoxCoord);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormConfigUserControl";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Configuration du contrôle";
            Shown += FormConfigUserControl_Shown;
            groupBoxCoord.ResumeLayout(false);
            groupBoxCoord.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownLargeur).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownHauteur).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownY).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownX).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private GroupBox groupBoxCoord;
        private NumericUpDown numericUpDownX;
        private Label labelX;
        private NumericUpDown numericUpDownY;
        private Label labelY;
        private Button buttonAnnuler;
        private Button buttonOK;
        private Label labelLargeur;
        private NumericUpDown numericUpDownLargeur;
        private Label labelHauteur;
        private NumericUpDown numericUpDownHauteur;
        public CheckBox checkBoxVisible;
    }
}
