/*
 * Lets the user edit a DynamicLabel and applies each edit to the label as soon as a control
 * changes. FormConfigLabel_Shown copies the label's current state into the controls while _lock is
 * set, and the handlers then write values back into the label one property at a time. The language
 * grid edits the label's Langues dictionary, with rows keyed by the row Tag. OK checks position
 * and size against the container's Aspect before closing with DialogResult.OK. Nothing in this
 * form restores earlier values when the dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Drawing;
using System.Windows.Media;
using Serilog;

namespace Dice.DynamicWindow.Controls.Config
{
    public partial class FormConfigLabel : Form
    {
        static readonly Serilog.ILogger _log = Log.ForContext<FormConfigLabel>();

        /// <summary>
        /// The label being edited; every handler writes straight into it rather than into a copy.
        /// </summary>
        private readonly DynamicLabel label;
        /// <summary>
        /// True only while Shown fills the controls, so the four coordinate handlers skip writing
        /// back while ranges and values are being set. The font, style and position handlers do not
        /// check it and may fire during filling.
        /// </summary>
        private bool _lock = false;

        /// <summary>
        /// Only stores the label; the controls are filled later, in the Shown handler.
        /// </summary>
        public FormConfigLabel( DynamicLabel label )
        {
            InitializeComponent( );
            this.label = label;
        }

        /// <summary>
        /// Builds one grid row per entry in Aspect.Langues. The key goes in Tag, the display value
        /// in cell 0, and the label's text for that key in cell 1, which stays empty if Langues
        /// lacks the key. With no ConfigContainer or Aspect the grid is left empty.
        /// </summary>
        private void FormConfigLabel_Shown( object sender, EventArgs e )
        {
            _lock = true;
            Text = string.Format( "Configuration du texte [{0}]", label.Name );

            // Checked only when opacity is exactly 1; checkBoxVisible_Click marks the unchecked
            // state with an opacity of 0.1.
            checkBoxVisible.Checked = label.Opacity == 1;
            dataGridViewTextes.Rows.Clear( );
            foreach ( KeyValuePair<string, string> t in label.ConfigContainer?.Aspect?.Langues ?? new Dictionary<string, string>( ) )
            {
                DataGridViewRow line = new DataGridViewRow( )
                {
                    Tag = t.Key
                };
                line.Cells.Add( new DataGridViewTextBoxCell( ) );
                line.Cells.Add( new DataGridViewTextBoxCell( ) );
                line.Cells[ 0 ].Value = t.Value;
                if ( label.Langues.TryGetValue( t.Key, out string val ) )
                {
                    line.Cells[ 1 ].Value = val;
                }
                dataGridViewTextes.Rows.Add( line );
            }

            // Cleared first so any alignment other than Left, Center or Right, such as Stretch,
            // leaves nothing selected.
            comboBoxPosition.SelectedIndex = -1;
            switch ( label.HorizontalContentAlignment )
            {
                case System.Windows.HorizontalAlignment.Left: comboBoxPosition.SelectedIndex = 0; break;
                case System.Windows.HorizontalAlignment.Center: comboBoxPosition.SelectedIndex = 1; break;
                case System.Windows.HorizontalAlignment.Right: comboBoxPosition.SelectedIndex = 2; break;
            }

            // Coordonnées
            if ( label.ConfigContainer?.Aspect != null )
            {
                // Ranges follow the Aspect size, and X and Y stop 10 short so a 10-pixel label
                // still fits. For a 1366*768 Aspect, X runs 0..1356 and Y runs 0..758; these
                // bounds match the designer defaults, which stay in force when there is no Aspect.
                numericUpDownX.Minimum = 0;
                numericUpDownX.Maximum = label.ConfigContainer.Aspect.Width - 10;
                numericUpDownY.Minimum = 0;
                numericUpDownY.Maximum = label.ConfigContainer.Aspect.Height - 10;
                numericUpDownLargeur.Minimum = 10;
                numericUpDownLargeur.Maximum = label.ConfigContainer.Aspect.Width;
                numericUpDownHauteur.Minimum = 10;
                numericUpDownHauteur.Maximum = label.ConfigContainer.Aspect.Height;
            }
            // Clamped because NumericUpDown rejects a Value outside Minimum..Maximum. A
            // Margin.Left of 2000 with a maximum of 1356 shows as 1356.
            numericUpDownX.Value = Math.Min( Math.Max( ( decimal )label.Margin.Left, numericUpDownX.Minimum ), numericUpDownX.Maximum );
            numericUpDownY.Value = Math.Min( Math.Max( ( decimal )label.Margin.Top, numericUpDownY.Minimum ), numericUpDownY.Maximum );
            numericUpDownLargeur.Value = Math.Min( Math.Max( ( decimal )label.Width, numericUpDownLargeur.Minimum ), numericUpDownLargeur.Maximum );
            numericUpDownHauteur.Value = Math.Min( Math.Max( ( decimal )label.Height, numericUpDownHauteur.Minimum ), numericUpDownHauteur.Maximum );

            // Couleur
            SolidColorBrush foreground = ( SolidColorBrush )label.Foreground;
            // Only the RGB channels are copied into the panel, so the brush's alpha is not shown.
            panelCouleur.BackColor = System.Drawing.Color.FromArgb( foreground.Color.R, foreground.Color.G, foreground.Color.B );

            // Police
            comboBoxPolice.Items.Clear( );
            // The font list comes from the installed GDI+ families, but the chosen name is later
            // applied as a WPF FontFamily.
            foreach ( System.Drawing.FontFamily family in System.Drawing.FontFamily.Families )
            {
                comboBoxPolice.Items.Add( family.Name );
            }
            // These assignments put the label's current values into the editable text of the combo
            // boxes, which can raise the TextChanged handlers below and reapply the same values to
            // the label.
            comboBoxPolice.SelectedText = label.FontFamily.ToString( );
            numericUpDownTailleFont.Value = ( decimal )label.FontSize;
            comboBoxStyle.SelectedText = label.FontStyle.ToString( );
            comboBoxEpaisseur.SelectedText = label.FontWeight.ToString( );
            comboBoxEtirement.SelectedText = label.FontStretch.ToString( );

            _lock = false;
        }

        // Visible
        private void checkBoxVisible_Click( object sender, EventArgs e )
        {
            // When unchecked, the label ends up Visible at 0.1 opacity, so it stays faintly
            // visible while being edited; Visibility is always Visible when this method returns.
            label.Visibility = checkBoxVisible.Checked ? Visibility.Visible : Visibility.Hidden;
            if ( label.Visibility == Visibility.Visible )
            {
                label.Opacity = 1.0;
            }
            else
            {
                label.Visibility = Visibility.Visible;
                label.Opacity = 0.1;
            }
        }

        /// <summary>
        /// RowIndex is -1 for the header, so those events are ignored. ColumnLangue is read-only,
        /// so edits come from the text column. A null cell value is stored as an empty string but
        /// shown as null Content, and any exception is logged rather than rethrown.
        /// </summary>
        private void dataGridViewTextes_CellValueChanged( object sender, DataGridViewCellEventArgs e )
        {
            try
            {
                if ( e.RowIndex >= 0 )
                {
                    string value = ( string )dataGridViewTextes.Rows[ e.RowIndex ].Cells[ e.ColumnIndex ].Value;
                    string id = dataGridViewTextes.Rows[ e.RowIndex ].Tag as string;
                    if ( id != null )
                    {
                        label.Langues[ id ] = value ?? string.Empty;
                    }
                    label.Content = value;
                }
            }
            catch ( Exception ex )
            {
                _log.Error( ex, "dataGridViewTextes_CellValueChanged" );
            }
        }

        /// <summary>
        /// Previews the text column of the first selected cell's row on the label whenever the
        /// current cell moves.
        /// </summary>
        private void dataGridViewTextes_CurrentCellChanged( object sender, EventArgs e )
        {
            if ( dataGridViewTextes.SelectedCells.Count > 0 )
            {
                label.Content = dataGridViewTextes.Rows[ dataGridViewTextes.SelectedCells[ 0 ].RowIndex ].Cells[ 1 ].Value as string;
            }
        }


        // Position
        private void comboBoxPosition_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Indexes 0, 1 and 2 match the three items Gauche, Centré and Droite; -1 changes
            // nothing.
            switch ( comboBoxPosition.SelectedIndex )
            {
                case 0: label.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left; break;
                case 1: label.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center; break;
                case 2: label.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right; break;
            }
        }

        // Attribut x dans margin
        private void numericUpDownX_ValueChanged( object sender, EventArgs e )
        {
            if ( !_lock )
            {
                // Margin is rebuilt keeping the current top edge and forcing the right and bottom
                // edges to 0.
                label.Margin = new Thickness( ( double )numericUpDownX.Value, label.Margin.Top, 0, 0 );
            }
        }

        // Attribut y dans margin
        private void numericUpDownY_ValueChanged( object sender, EventArgs e )
        {
            if ( !_lock )
            {
                // Mirror of the X handler: keeps the current left edge and forces the right and
                // bottom edges to 0.
                label.Margin = new Thickness( label.Margin.Left, ( double )numericUpDownY.Value, 0, 0 );
            }
        }

        // Largeur
        private void numericUpDownLargeur_ValueChanged( object sender, EventArgs e )
        {
            if ( !_lock )
            {
                // No cross-check with X here; whether the label fits inside the Aspect is tested
                // only when OK is clicked.
                label.Width = ( double )numericUpDownLargeur.Value;
            }
        }

        // Hauteur
        private void numericUpDownHauteur_ValueChanged( object sender, EventArgs e )
        {
            if ( !_lock )
            {
                label.Height = ( double )numericUpDownHauteur.Value;
            }
        }

        // Couleur du texte
        private void panelCouleur_Click( object sender, EventArgs e )
        {
            // The dialog result is ignored. After a cancel, Color still holds the panel colour, so
            // the brush below is rebuilt with the same RGB.
            colorDialog.Color = panelCouleur.BackColor;
            colorDialog.ShowDialog( );
            panelCouleur.BackColor = colorDialog.Color;

            SolidColorBrush brush = new SolidColorBrush( System.Windows.Media.Color.FromArgb( colorDialog.Color.A, colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B ) );
            label.Foreground = brush;
        }

        // Police
        private void comboBoxPolice_TextChanged( object sender, EventArgs e )
        {
            // Applied on every text change, so each partial name typed becomes a WPF FontFamily in
            // turn.
            label.FontFamily = new System.Windows.Media.FontFamily( comboBoxPolice.Text );
        }

        // Taille de la fonte
        private void numericUpDownTailleFont_ValueChanged( object sender, EventArgs e )
        {
            // Not clamped here; the value comes straight from the control's own range.
            label.FontSize = ( double )numericUpDownTailleFont.Value;
        }

        // Style
        private void comboBoxStyle_TextChanged( object sender, EventArgs e )
        {
            // Only the exact item strings match; any other text leaves the label's style as it
            // was.
            switch ( comboBoxStyle.Text )
            {
                case "Normal": label.FontStyle = FontStyles.Normal; break;
                case "Italic": label.FontStyle = FontStyles.Italic; break;
            }
        }

        // Epaisseur
        private void comboBoxEpaisseur_TextChanged( object sender, EventArgs e )
        {
            // Each string matches one comboBoxEpaisseur item and one FontWeights member; any other
            // text leaves the weight unchanged.
            switch ( comboBoxEpaisseur.Text )
            {
                case "Thin": label.FontWeight = FontWeights.Thin; break;
                case "ExtraLight": label.FontWeight = FontWeights.ExtraLight; break;
                case "Light": label.FontWeight = FontWeights.Light; break;
                case "Normal": label.FontWeight = FontWeights.Normal; break;
                case "Medium": label.FontWeight = FontWeights.Medium; break;
                case "SemiBold": label.FontWeight = FontWeights.SemiBold; break;
                case "Bold": label.FontWeight = FontWeights.Bold; break;
                case "ExtraBold": label.FontWeight = FontWeights.ExtraBold; break;
                case "Black": label.FontWeight = FontWeights.Black; break;
                case "ExtraBlack": label.FontWeight = FontWeights.ExtraBlack; break;
            }
        }

        // Etirement
        private void comboBoxEtirement_TextChanged( object sender, EventArgs e )
        {
            // Each string matches one comboBoxEtirement item and one FontStretches member; any
            // other text leaves the stretch unchanged.
            switch ( comboBoxEtirement.Text )
            {
                case "UltraCondensed": label.FontStretch = FontStretches.UltraCondensed; break;
                case "ExtraCondensed": label.FontStretch = FontStretches.ExtraCondensed; break;
                case "Condensed": label.FontStretch = FontStretches.Condensed; break;
                case "SemiCondensed": label.FontStretch = FontStretches.SemiCondensed; break;
                case "Normal": label.FontStretch = FontStretches.Normal; break;
                case "SemiExpanded": label.FontStretch = FontStretches.SemiExpanded; break;
                case "Expanded": label.FontStretch = FontStretches.Expanded; break;
                case "ExtraExpanded": label.FontStretch = FontStretches.ExtraExpanded; break;
                case "UltraExpanded": label.FontStretch = FontStretches.UltraExpanded; break;
            }
        }

        /// <summary>
        /// The dialog closes only when an Aspect exists and the rectangle fits inside it. With no
        /// Aspect the click leaves the dialog open.
        /// </summary>
        private void buttonOK_Click( object sender, EventArgs e )
        {
            if ( label.ConfigContainer?.Aspect != null )
            {
                decimal width = label.ConfigContainer.Aspect.Width;
                decimal height = label.ConfigContainer.Aspect.Height;
                decimal x = numericUpDownX.Value;
                decimal y = numericUpDownY.Value;
                decimal largeur = numericUpDownLargeur.Value;
                decimal hauteur = numericUpDownHauteur.Value;

                // For example, with a 1366*768 Aspect, X=1300 and a width of 100 give 1400 > 1366,
                // so the error shows and the dialog stays open with the edits still applied.
                if ( x < 0 || y < 0 || largeur < 10 || hauteur < 10 || x + largeur > width || y + hauteur > height )
                {
                    System.Windows.Forms.MessageBox.Show( string.Format( "Coordonnées incorrectes\nObjet trop petit (10*10), trop grand ou en dehors de l'écran ({0}*{1})", width, height ), "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return;
                }

                DialogResult = DialogResult.OK;
                Close( );
            }
        }
    }
}
