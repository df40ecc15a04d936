/*
 * Edits the position, size and visibility of one DynamicUserControl through a WinForms dialog. The
 * constructor stores the target control. On Shown, the spinners take their bounds from the
 * container's Aspect and start from the control's current Margin and size, and only after that are
 * edits passed through. Each spinner and the check box then write straight to the control as the
 * user edits, so changes appear live. OK only checks that the final rectangle fits the Aspect area
 * before closing.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Dice.DynamicWindow.Controls.Config
{
    public partial class FormConfigUserControl : Form
    {
        private readonly DynamicUserControl userControl;

        public FormConfigUserControl(DynamicUserControl userControl)
        {
            InitializeComponent();
            this.userControl = userControl;
        }

        /// <summary>
        /// Starts true so that the ValueChanged events raised while Shown sets Minimum, Maximum and
        /// Value do not write back to the control. It is cleared at the end of Shown, even when
        /// there is no Aspect.
        /// </summary>
        private bool _lock = true;

        private void FormConfigUserControl_Shown(object sender, EventArgs e)
        {
            // Titre fenêtre
            Text = $"Configuration du contrôle [{userControl.Name}]";

            // Afficher/masquer
            checkBoxVisible.Checked = userControl.Opacity == 1;

            // Coordonnées
            if (userControl.ConfigContainer?.Aspect != null)
            {
                // Spinner bounds follow the Aspect area and replace the 1500 maximum set in the
                // designer; without an Aspect the spinners keep those designer bounds.
                numericUpDownX.Minimum = 0;
                numericUpDownX.Maximum = userControl.ConfigContainer.Aspect.Width;

                numericUpDownY.Minimum = 0;
                numericUpDownY.Maximum = userControl.ConfigContainer.Aspect.Height;

                numericUpDownLargeur.Minimum = 0;
                numericUpDownLargeur.Maximum = userControl.ConfigContainer.Aspect.Width;

                numericUpDownHauteur.Minimum = 0;
                numericUpDownHauteur.Maximum = userControl.ConfigContainer.Aspect.Height;

                // Current values are clamped into the new bounds, because setting Value outside
                // Minimum..Maximum throws; for example, a Margin.Left of 2000 with an Aspect width
                // of 1920 shows 1920.
                numericUpDownX.Value = Math.Min(Math.Max((decimal)userControl.Margin.Left, numericUpDownX.Minimum), numericUpDownX.Maximum);
                numericUpDownY.Value = Math.Min(Math.Max((decimal)userControl.Margin.Top, numericUpDownY.Minimum), numericUpDownY.Maximum);
                numericUpDownLargeur.Value = Math.Min(Math.Max((decimal)userControl.Width, numericUpDownLargeur.Minimum), numericUpDownLargeur.Maximum);
                numericUpDownHauteur.Value = Math.Min(Math.Max((decimal)userControl.Height, numericUpDownHauteur.Minimum), numericUpDownHauteur.Maximum);
            }
            _lock = false;
        }

        private void checkBoxVisible_Click(object sender, EventArgs e)
        {
            // An unchecked box does not hide the control: Visibility is set back to Visible with
            // Opacity 0.1, and Shown reads any opacity other than 1 as unchecked.
            userControl.Visibility = checkBoxVisible.Checked ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            if (userControl.Visibility == System.Windows.Visibility.Visible)
            {
                userControl.Opacity = 1;
            }
            else
            {
                userControl.Visibility = System.Windows.Visibility.Visible;
                userControl.Opacity = 0.1;
            }
        }

        private void numericUpDownX_ValueChanged(object sender, EventArgs e)
        {
            if (!_lock)
            {
                // X becomes the left margin and Top is kept, while the right and bottom margins
                // are reset to 0.
                userControl.Margin = new System.Windows.Thickness(
                    (double)numericUpDownX.Value,
                    userControl.Margin.Top,
                    0,
                    0
                    );
            }
        }

        private void numericUpDownY_ValueChanged(object sender, EventArgs e)
        {
            if (!_lock)
            {
                userControl.Margin = new System.Windows.Thickness(
                    userControl.Margin.Left,
                    (double)numericUpDownY.Value,
                    0,
                    0
                    );
            }
        }

        private void numericUpDownLargeur_ValueChanged(object sender, EventArgs e)
        {
            if (!_lock)
            {
                // Width and height are written as typed, with no check here; the size limits are
                // only enforced when OK is clicked.
                userControl.Width = (double)numericUpDownLargeur.Value;
            }
        }

        private void numericUpDownHauteur_ValueChanged(object sender, EventArgs e)
        {
            if (!_lock)
            {
                userControl.Height = (double)numericUpDownHauteur.Value;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (userControl.ConfigContainer?.Aspect != null)
            {
                decimal max_width = userControl.ConfigContainer.Aspect.Width;
                decimal max_height = userControl.ConfigContainer.Aspect.Height;
                decimal value_X = numericUpDownX.Value;
                decimal value_Y = numericUpDownY.Value;
                decimal value_Width = numericUpDownLargeur.Value;
                decimal value_Height = numericUpDownHauteur.Value;

                // The rectangle must have X and Y of at least 0, be at least 10 by 10, and end
                // inside the Aspect area; for example, with an Aspect width of 1920, X 1800 and
                // Largeur 200 give 2000 and are rejected.
                if (value_X < 0 || value_Y < 0 || value_Width < 10 || value_Height < 10
                    || value_X + value_Width > max_width
                    || value_Y + value_Height > max_height)
                {
                    MessageBox.Show(
                        $"Coordonnées incorrectes\nObjet trop petit (10*10), trop grand ou en dehors de l'écran ({max_width}*{max_height})",
                        "Erreur",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    // buttonOK carries DialogResult.OK from the designer, so resetting the result
                    // to None keeps the dialog open for correction; without an Aspect this block
                    // never runs and the button's own OK result closes the form.
                    DialogResult = DialogResult.None;
                    return;
                }

                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
