namespace Dice.DynamicWindow.Controls.Config
{
    partial class FormConfigLabel
    {
        /// <summary>
        ///Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        ///Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        ///le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            colorDialog = new System.Windows.Forms.ColorDialog();
            buttonOK = new System.Windows.Forms.Button();
            buttonAnnuler = new System.Windows.Forms.Button();
            openFileDialog = new System.Windows.Forms.OpenFileDialog();
            labelCouleur = new System.Windows.Forms.Label();
            checkBoxVisible = new System.Windows.Forms.CheckBox();
            groupBoxCoord = new System.Windows.Forms.GroupBox();
            labelLargeur = new System.Windows.Forms.Label();
            numericUpDownLargeur = new System.Windows.Forms.NumericUpDown();
            labelHauteur = new System.Windows.Forms.Label();
            numericUpDownHauteur = new System.Windows.Forms.NumericUpDown();
            labelY = new System.Windows.Forms.Label();
            numericUpDownY = new System.Windows.Forms.NumericUpDown();
            labelX = new System.Windows.Forms.Label();
            numericUpDownX = new System.Windows.Forms.NumericUpDown();
            panelCouleur = new System.Windows.Forms.Panel();
            labelFont = new System.Windows.Forms.Label();
            comboBoxPolice = new System.Windows.Forms.ComboBox();
            numericUpDownTailleFont = new System.Windows.Forms.NumericUpDown();
            labelTaille = new System.Windows.Forms.Label();
            labelPosition = new System.Windows.Forms.Label();
            comboBoxPosition = new System.Windows.Forms.ComboBox();
            labelStyle = new System.Windows.Forms.Label();
            comboBoxStyle = new System.Windows.Forms.ComboBox();
            comboBoxEpaisseur = new System.Windows.Forms.ComboBox();
            labelEpaisseur = new System.Windows.Forms.Label();
            comboBoxEtirement = new System.Windows.Forms.ComboBox();
            labelEtirement = new System.Windows.Forms.Label();
            dataGridViewTextes = new System.Windows.Forms.DataGridView();
            ColumnLangue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColumnTexte = new System.Windows.Forms.DataGridViewTextBoxColumn();
            groupBoxCoord.SuspendLayout();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownLargeur ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownHauteur ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownY ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownX ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownTailleFont ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )dataGridViewTextes ).BeginInit();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            buttonOK.Location = new System.Drawing.Point( 176, 255 );
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size( 75, 23 );
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += buttonOK_Click;
            // 
            // buttonAnnuler
            // 
            buttonAnnuler.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            buttonAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonAnnuler.Location = new System.Drawing.Point( 257, 255 );
            buttonAnnuler.Name = "buttonAnnuler";
            buttonAnnuler.Size = new System.Drawing.Size( 75, 23 );
            buttonAnnuler.TabIndex = 1;
            buttonAnnuler.Text = "Annuler";
            buttonAnnuler.UseVisualStyleBackColor = true;
            // 
            // openFileDialog
            // 
            openFileDialog.FileName = "openFileDialog1";
            // 
            // labelCouleur
            // 
            labelCouleur.AutoSize = true;
            labelCouleur.Location = new System.Drawing.Point( 22, 65 );
            labelCouleur.Name = "labelCouleur";
            labelCouleur.Size = new System.Drawing.Size( 49, 13 );
            labelCouleur.TabIndex = 3;
            labelCouleur.Text = "Couleur :";
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            checkBoxVisible.Location = new System.Drawing.Point( 36, 12 );
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new System.Drawing.Size( 56, 17 );
            checkBoxVisible.TabIndex = 4;
            checkBoxVisible.Text = "Visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            checkBoxVisible.Click += checkBoxVisible_Click;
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
            groupBoxCoord.Location = new System.Drawing.Point( 215, 126 );
            groupBoxCoord.Name = "groupBoxCoord";
            groupBoxCoord.Size = new System.Drawing.Size( 292, 116 );
            groupBoxCoord.TabIndex = 8;
            groupBoxCoord.TabStop = false;
            groupBoxCoord.Text = "Coordonnées :";
            // 
            // labelLargeur
            // 
            labelLargeur.AutoSize = true;
            labelLargeur.Location = new System.Drawing.Point( 154, 59 );
            labelLargeur.Name = "labelLargeur";
            labelLargeur.Size = new System.Drawing.Size( 49, 13 );
            labelLargeur.TabIndex = 7;
            labelLargeur.Text = "Largeur :";
            // 
            // numericUpDownLargeur
            // 
            numericUpDownLargeur.Location = new System.Drawing.Point( 209, 57 );
            numericUpDownLargeur.Maximum = new decimal( new int[] { 1366, 0, 0, 0 } );
            numericUpDownLargeur.Minimum = new decimal( new int[] { 10, 0, 0, 0 } );
            numericUpDownLargeur.Name = "numericUpDownLargeur";
            numericUpDownLargeur.Size = new System.Drawing.Size( 75, 20 );
            numericUpDownLargeur.TabIndex = 6;
            numericUpDownLargeur.Value = new decimal( new int[] { 10, 0, 0, 0 } );
            numericUpDownLargeur.ValueChanged += numericUpDownLargeur_ValueChanged;
            // 
            // labelHauteur
            // 
            labelHauteur.AutoSize = true;
            labelHauteur.Location = new System.Drawing.Point( 56, 83 );
            labelHauteur.Name = "labelHauteur";
            labelHauteur.Size = new System.Drawing.Size( 51, 13 );
            labelHauteur.TabIndex = 5;
            labelHauteur.Text = "Hauteur :";
            // 
            // numericUpDownHauteur
            // 
            numericUpDownHauteur.Location = new System.Drawing.Point( 111, 81 );
            numericUpDownHauteur.Maximum = new decimal( new int[] { 768, 0, 0, 0 } );
            numericUpDownHauteur.Minimum = new decimal( new int[] { 10, 0, 0, 0 } );
            numericUpDownHauteur.Name = "numericUpDownHauteur";
            numericUpDownHauteur.Size = new System.Drawing.Size( 75, 20 );
            numericUpDownHauteur.TabIndex = 4;
            numericUpDownHauteur.Value = new decimal( new int[] { 10, 0, 0, 0 } );
            numericUpDownHauteur.ValueChanged += numericUpDownHauteur_ValueChanged;
            // 
            // labelY
            // 
            labelY.AutoSize = true;
            labelY.Location = new System.Drawing.Point( 85, 31 );
            labelY.Name = "labelY";
            labelY.Size = new System.Drawing.Size( 20, 13 );
            labelY.TabIndex = 3;
            labelY.Text = "Y :";
            // 
            // numericUpDownY
            // 
            numericUpDownY.Location = new System.Drawing.Point( 111, 29 );
            numericUpDownY.Maximum = new decimal( new int[] { 758, 0, 0, 0 } );
            numericUpDownY.Name = "numericUpDownY";
            numericUpDownY.Size = new System.Drawing.Size( 75, 20 );
            numericUpDownY.TabIndex = 2;
            numericUpDownY.ValueChanged += numericUpDownY_ValueChanged;
            // 
            // labelX
            // 
            labelX.AutoSize = true;
            labelX.Location = new System.Drawing.Point( 16, 57 );
            labelX.Name = "labelX";
            labelX.Size = new System.Drawing.Size( 20, 13 );
            labelX.TabIndex = 1;
            labelX.Text = "X :";
            // 
            // numericUpDownX
            // 
            numericUpDownX.Location = new System.Drawing.Point( 42, 55 );
            numericUpDownX.Maximum = new decimal( new int[] { 1356, 0, 0, 0 } );
            numericUpDownX.Name = "numericUpDownX";
            numericUpDownX.Size = new System.Drawing.Size( 75, 20 );
            numericUpDownX.TabIndex = 0;
            numericUpDownX.ValueChanged += numericUpDownX_ValueChanged;
            // 
            // panelCouleur
            // 
            panelCouleur.Location = new System.Drawing.Point( 77, 62 );
            panelCouleur.Name = "panelCouleur";
            panelCouleur.Size = new System.Drawing.Size( 120, 21 );
            panelCouleur.TabIndex = 9;
            panelCouleur.Click += panelCouleur_Click;
            // 
            // labelFont
            // 
            labelFont.AutoSize = true;
            labelFont.Location = new System.Drawing.Point( 37, 92 );
            labelFont.Name = "labelFont";
            labelFont.Size = new System.Drawing.Size( 34, 13 );
            labelFont.TabIndex = 10;
            labelFont.Text = "Font :";
            // 
            // comboBoxPolice
            // 
            comboBoxPolice.FormattingEnabled = true;
            comboBoxPolice.Location = new System.Drawing.Point( 77, 89 );
            comboBoxPolice.Name = "comboBoxPolice";
            comboBoxPolice.Size = new System.Drawing.Size( 120, 21 );
            comboBoxPolice.TabIndex = 14;
            comboBoxPolice.TextChanged += comboBoxPolice_TextChanged;
            // 
            // numericUpDownTailleFont
            // 
            numericUpDownTailleFont.Location = new System.Drawing.Point( 77, 116 );
            numericUpDownTailleFont.Name = "numericUpDownTailleFont";
            numericUpDownTailleFont.Size = new System.Drawing.Size( 59, 20 );
            numericUpDownTailleFont.TabIndex = 15;
            numericUpDownTailleFont.ValueChanged += numericUpDownTailleFont_ValueChanged;
            // 
            // labelTaille
            // 
            labelTaille.AutoSize = true;
            labelTaille.Location = new System.Drawing.Point( 33, 118 );
            labelTaille.Name = "labelTaille";
            labelTaille.Size = new System.Drawing.Size( 38, 13 );
            labelTaille.TabIndex = 16;
            labelTaille.Text = "Taille :";
            // 
            // labelPosition
            // 
            labelPosition.AutoSize = true;
            labelPosition.Location = new System.Drawing.Point( 21, 38 );
            labelPosition.Name = "labelPosition";
            labelPosition.Size = new System.Drawing.Size( 50, 13 );
            labelPosition.TabIndex = 18;
            labelPosition.Text = "Position :";
            // 
            // comboBoxPosition
            // 
            comboBoxPosition.FormattingEnabled = true;
            comboBoxPosition.Items.AddRange( new object[] { "Gauche", "Centré", "Droite" } );
            comboBoxPosition.Location = new System.Drawing.Point( 77, 35 );
            comboBoxPosition.Name = "comboBoxPosition";
            comboBoxPosition.Size = new System.Drawing.Size( 120, 21 );
            comboBoxPosition.TabIndex = 19;
            comboBoxPosition.SelectedIndexChanged += comboBoxPosition_SelectedIndexChanged;
            // 
            // labelStyle
            // 
            labelStyle.AutoSize = true;
            labelStyle.Location = new System.Drawing.Point( 35, 145 );
            labelStyle.Name = "labelStyle";
            labelStyle.Size = new System.Drawing.Size( 36, 13 );
            labelStyle.TabIndex = 20;
            labelStyle.Text = "Style :";
            // 
            // comboBoxStyle
            // 
            comboBoxStyle.FormattingEnabled = true;
            comboBoxStyle.Items.AddRange( new object[] { "Normal", "Italic" } );
            comboBoxStyle.Location = new System.Drawing.Point( 77, 142 );
            comboBoxStyle.Name = "comboBoxStyle";
            comboBoxStyle.Size = new System.Drawing.Size( 120, 21 );
            comboBoxStyle.TabIndex = 21;
            comboBoxStyle.TextChanged += comboBoxStyle_TextChanged;
            // 
            // comboBoxEpaisseur
            // 
            comboBoxEpaisseur.FormattingEnabled = true;
            comboBoxEpaisseur.Items.AddRange( new object[] { "Thin", "ExtraLight", "Light", "Normal", "Medium", "SemiBold", "Bold", "ExtraBold", "Black", "ExtraBlack" } );
            comboBoxEpaisseur.Location = new System.Drawing.Point( 77, 169 );
            comboBoxEpaisseur.Name = "comboBoxEpaisseur";
            comboBoxEpaisseur.Size = new System.Drawing.Size( 120, 21 );
            comboBoxEpaisseur.TabIndex = 23;
            comboBoxEpaisseur.TextChanged += comboBoxEpaisseur_TextChanged;
            // 
            // labelEpaisseur
            // 
            labelEpaisseur.AutoSize = true;
            labelEpaisseur.Location = new System.Drawing.Point( 12, 172 );
            labelEpaisseur.Name = "labelEpaisseur";
            labelEpaisseur.Size = new System.Drawing.Size( 59, 13 );
            labelEpaisseur.TabIndex = 22;
            labelEpaisseur.Text = "Epaisseur :";
            // 
            // comboBoxEtirement
            // 
            comboBoxEtirement.FormattingEnabled = true;
            comboBoxEtirement.Items.AddRange( new object[] { "UltraCondensed", "ExtraCondensed", "Condensed", "SemiCondensed", "Normal", "SemiExpanded", "Expanded", "ExtraExpanded", "UltraExpanded" } );
            comboBoxEtirement.Location = new System.Drawing.Point( 77, 196 );
            comboBoxEtirement.Name = "comboBoxEtirement";
            comboBoxEtirement.Size = new System.Drawing.Size( 120, 21 );
            comboBoxEtirement.TabIndex = 25;
            comboBoxEtirement.TextChanged += comboBoxEtirement_TextChanged;
            // 
            // labelEtirement
            // 
            labelEtirement.AutoSize = true;
            labelEtirement.Location = new System.Drawing.Point( 11, 199 );
            labelEtirement.Name = "labelEtirement";
            labelEtirement.Size = new System.Drawing.Size( 57, 13 );
            labelEtirement.TabIndex = 24;
            labelEtirement.Text = "Etirement :";
            // 
            // dataGridViewTextes
            // 
            dataGridViewTextes.AllowUserToAddRows = false;
            dataGridViewTextes.AllowUserToDeleteRows = false;
            dataGridViewTextes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewTextes.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] { ColumnLangue, ColumnTexte } );
            dataGridViewTextes.Location = new System.Drawing.Point( 215, 12 );
            dataGridViewTextes.Name = "dataGridViewTextes";
            dataGridViewTextes.RowHeadersVisible = false;
            dataGridViewTextes.Size = new System.Drawing.Size( 292, 108 );
            dataGridViewTextes.TabIndex = 26;
            dataGridViewTextes.CellValueChanged += dataGridViewTextes_CellValueChanged;
            dataGridViewTextes.CurrentCellChanged += dataGridViewTextes_CurrentCellChanged;
            // 
            // ColumnLangue
            // 
            ColumnLangue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            ColumnLangue.HeaderText = "Langue";
            ColumnLangue.Name = "ColumnLangue";
            ColumnLangue.ReadOnly = true;
            ColumnLangue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            ColumnLangue.Width = 49;
            // 
            // ColumnTexte
            // 
            ColumnTexte.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            ColumnTexte.HeaderText = "Texte";
            ColumnTexte.Name = "ColumnTexte";
            ColumnTexte.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // FormConfigLabel
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = buttonAnnuler;
            ClientSize = new System.Drawing.Size( 521, 290 );
            Controls.Add(dataGridViewTextes);
            Controls.Add(groupBoxCoord);
            Controls.Add(checkBoxVisible);
            Controls.Add(buttonAnnuler);
            Controls.Add(comboBoxEtirement);
            Controls.Add(labelTaille);
            Controls.Add(buttonOK);
            Controls.Add(labelPosition);
            Controls.Add(labelCouleur);
            Controls.Add(numericUpDownTailleFont);
            Controls.Add(labelEtirement);
            Controls.Add(comboBoxPosition);
            Controls.Add(comboBoxPolice);
            Controls.Add(comboBoxEpaisseur);
            Controls.Add(labelStyle);
            Controls.Add(panelCouleur);
            Controls.Add(labelEpaisseur);
            Controls.Add(comboBoxStyle);
            Controls.Add(labelFont);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormConfigLabel";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Configuration d'un texte";
            Shown += FormConfigLabel_Shown;
            groupBoxCoord.ResumeLayout( false );
            groupBoxCoord.PerformLayout();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownLargeur ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownHauteur ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownY ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownX ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )numericUpDownTailleFont ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )dataGridViewTextes ).EndInit();
            ResumeLayout( false );
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonAnnuler;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label labelCouleur;
        public System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.GroupBox groupBoxCoord;
        private System.Windows.Forms.Label labelX;
        private System.Windows.Forms.NumericUpDown numericUpDownX;
        private System.Windows.Forms.Label labelLargeur;
        private System.Windows.Forms.NumericUpDown numericUpDownLargeur;
        private System.Windows.Forms.Label labelHauteur;
        private System.Windows.Forms.NumericUpDown numericUpDownHauteur;
        private System.Windows.Forms.Label labelY;
        private System.Windows.Forms.NumericUpDown numericUpDownY;
        private System.Windows.Forms.Panel panelCouleur;
        private System.Windows.Forms.Label labelFont;
        private System.Windows.Forms.ComboBox comboBoxPolice;
        private System.Windows.Forms.NumericUpDown numericUpDownTailleFont;
        private System.Windows.Forms.Label labelTaille;
        private System.Windows.Forms.Label labelPosition;
        private System.Windows.Forms.ComboBox comboBoxPosition;
        private System.Windows.Forms.Label labelStyle;
        private System.Windows.Forms.ComboBox comboBoxStyle;
        private System.Windows.Forms.ComboBox comboBoxEpaisseur;
        private System.Windows.Forms.Label labelEpaisseur;
        private System.Windows.Forms.ComboBox comboBoxEtirement;
        private System.Windows.Forms.Label labelEtirement;
        private System.Windows.Forms.DataGridView dataGridViewTextes;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLangue;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTexte;
    }
}
