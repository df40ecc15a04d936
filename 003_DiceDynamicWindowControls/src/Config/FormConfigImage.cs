/*
 * Lets the user edit a DynamicImage live: each control handler writes straight to the image, so
 * changes are visible before OK is pressed. On Shown, the resource list is read from the
 * "resources" element of the container's Aspect XML, then InitValues copies the image's state into
 * the controls, clamped to the Aspect size. The _lock flag stops the numeric and combo handlers
 * from writing back while code, rather than the user, changes the controls. OK only checks that
 * the box fits inside the Aspect before closing.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Dice.DynamicWindow.Controls.Config
{
    /// <summary>Fenêtre de configuration d'une image dynamique.</summary>
    public partial class FormConfigImage : Form
    {
        #region Fields

        /// <summary>
        /// The image being edited; every handler changes it directly rather than a copy.
        /// </summary>
        private readonly DynamicImage image;

        /// <summary>
        /// When true, the ValueChanged and SelectedIndexChanged handlers return at once. It starts
        /// false, and InitValues also clears it when it ends.
        /// </summary>
        private bool _lock;

        #endregion Fields

        #region Properties

        /// <summary>Nom de la ressource associée, ou null si l'image n'est pas stockée en ressource.</summary>
        public string ResourceName => asResourceCheckBox.Checked ? resourceComboBox.Text : null;

        #endregion Properties

        #region Constructor

        public FormConfigImage(DynamicImage image)
        {
            InitializeComponent();
            this.image = image;
        }

        #endregion Constructor

        private void FormConfigImage_Shown(object sender, EventArgs e)
        {
            Text = $"Configuration de l'image [{image.Name}]";

            if (image.ConfigContainer?.Aspect != null)
            {
                var elements = image.ConfigContainer.Aspect.Xml?.Root?.Element("resources");
                if (elements != null)
                {
                    foreach (var element in elements.Elements("image"))
                    {
                        var resourceName = element.Attribute("Name")?.Value;
                        if (resourceName != null)
                        {
                            // Setting SelectedIndex below raises SelectedIndexChanged, which loads
                            // that resource's config into the image because _lock is false here.
                            resourceComboBox.Items.Add(resourceName);
                            if (image.ResourceName == resourceName)
                            {
                                resourceComboBox.SelectedIndex = resourceComboBox.Items.Count - 1;
                            }
                        }
                    }
                }
            }
            // Changing Checked from false to true raises CheckedChanged; with a resource already
            // selected it just enables the combo and add button, otherwise it prompts.
            asResourceCheckBox.Checked = !string.IsNullOrEmpty(image.ResourceName);

            InitValues();
        }

        #region Controls

        private void checkBoxVisible_Click(object sender, EventArgs e)
        {
            // An unchecked box does not hide the image: it stays Visible at opacity 0.1, so it can
            // still be placed. InitValues reads it back as visible only when Opacity is exactly 1.
            image.Visibility = checkBoxVisible.Checked ? Visibility.Visible : Visibility.Collapsed;
            if (image.Visibility == Visibility.Visible)
            {
                image.Opacity = 1.0;
            }
            else
            {
                image.Visibility = Visibility.Visible;
                image.Opacity = 0.1;
            }
        }

        private void checkBoxImageAnimee_Click(object sender, EventArgs e)
        {
            image.Animated = checkBoxImageAnimee.Checked;
        }

        private void numericUpDownX_ValueChanged(object sender, EventArgs e)
        {
            if (_lock)
            {
                return;
            }
            // Only the left and top margin act as the position; the right and bottom margin are
            // reset to 0.
            image.Margin = new Thickness((double)numericUpDownX.Value, image.Margin.Top, 0.0, 0.0);
        }

        private void numericUpDownY_ValueChanged(object sender, EventArgs e)
        {
            if (_lock)
            {
                return;
            }
            image.Margin = new Thickness(image.Margin.Left, (double)numericUpDownY.Value, 0.0, 0.0);
        }

        private void numericUpDownLargeur_ValueChanged(object sender, EventArgs e)
        {
            if (_lock)
            {
                return;
            }
            image.Width = (double)numericUpDownLargeur.Value;
        }

        private void numericUpDownHauteur_ValueChanged(object sender, EventArgs e)
        {
            if (_lock)
            {
                return;
            }
            image.Height = (double)numericUpDownHauteur.Value;
        }

        private void buttonChargerImage_Click(object sender, EventArgs e)
        {
            // The filter depends on the animated box, e.g. checked offers only gif files plus "all
            // files".
            openFileDialogImage.DefaultExt = checkBoxImageAnimee.Checked ? "*.gif" : "*.png";
            openFileDialogImage.Filter = checkBoxImageAnimee.Checked ? "gif animé|*.gif|Tous (*.*)|*.*" : "Images|*.png;*.bmp;*.jpg;*.gif|Tous (*.*)|*.*";
            if (openFileDialogImage.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            image.SetImage(openFileDialogImage.FileName);
            // Re-applies the dialog's size after SetImage.
            image.Width = (int)numericUpDownLargeur.Value;
            image.Height = (int)numericUpDownHauteur.Value;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Without an Aspect there are no bounds to check, so the dialog stays open.
            if (image.ConfigContainer?.Aspect == null)
            {
                return;
            }

            var maxWidth = image.ConfigContainer.Aspect.Width;
            var maxHeight = image.ConfigContainer.Aspect.Height;

            var x = numericUpDownX.Value;
            var y = numericUpDownY.Value;
            var width = numericUpDownLargeur.Value;
            var height = numericUpDownHauteur.Value;

            // Example with a 1366*768 Aspect: x 1300 and width 100 give 1400 > 1366, so the
            // message is shown and the dialog stays open.
            if (x < 0 || y < 0 || width < 10 || height < 10 || x + width > maxWidth || y + height > maxHeight)
            {
                MessageBox.Show($"Coordonnées incorrectes\nObjet trop petit (10*10), trop grand ou en dehors de l'écran ({maxWidth}*{maxHeight})", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion Controls

        #region Ressource

        private void asResourceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Held during the prompts so that selecting an entry in the combo does not trigger a
            // load through SelectedIndexChanged.
            _lock = true;
            try
            {
                // Checking the box with nothing selected offers to create a resource named after
                // the image when no entry has that name.
                if (asResourceCheckBox.Checked && resourceComboBox.SelectedIndex == -1 && !resourceComboBox.Items.Contains(image.Name))
                {
                    var result = MessageBox.Show($"Voulez-vous ajouter une ressource avec le nom {image.Name} ?", "Image", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (result)
                    {
                        case DialogResult.Cancel:
                            // Unchecking here raises this handler again; with Checked false it
                            // skips the prompts and disables the combo and button. Answering No
                            // leaves the box checked with no selection.
                            asResourceCheckBox.Checked = false;
                            break;

                        case DialogResult.Yes:
                            AddResourceName(image.Name);
                            break;
                    }
                }
                else if (asResourceCheckBox.Checked && resourceComboBox.SelectedIndex == -1 && resourceComboBox.Items.Contains(image.Name))
                {
                    var result = MessageBox.Show($"Voulez-vous utiliser la ressource avec le nom {image.Name} ?", "Image", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (result)
                    {
                        case DialogResult.Cancel:
                            asResourceCheckBox.Checked = false;
                            break;

                        case DialogResult.Yes:
                            resourceComboBox.SelectedIndex = resourceComboBox.Items.IndexOf(image.Name);
                            // Called directly because the selection above was made under _lock,
                            // which blocked the load that SelectedIndexChanged would do.
                            LoadRessource(resourceComboBox.Text);
                            break;
                    }
                }

                resourceComboBox.Enabled = asResourceCheckBox.Checked;
                addResourceButton.Enabled = asResourceCheckBox.Checked;
            }
            finally
            {
                _lock = false;
            }
        }

        private void resourceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores code-driven changes under _lock and the cleared state (-1).
            if (_lock || resourceComboBox.SelectedIndex == -1)
            {
                return;
            }

            LoadRessource(resourceComboBox.Text);
        }

        private void addResourceButton_Click(object sender, EventArgs e)
        {
            string newName = null;
            // Only an OK answer adds the name; AddResourceName ignores a null name.
            if (InputMessage.ShowDialog("Nom de la ressource :", "Nouvelle ressource", ref newName) == DialogResult.OK)
            {
                AddResourceName(newName);
            }
        }

        #endregion Ressource

        #region Méthodes privées

        /// <summary>
        /// Ranges are set before the values because NumericUpDown rejects a Value outside
        /// Minimum..Maximum. X and Y stop 10 short of the Aspect edge so a minimum 10-pixel box
        /// still fits.
        /// </summary>
        private void InitValues()
        {
            checkBoxVisible.Checked = image.Opacity == 1;
            checkBoxImageAnimee.Checked = image.Animated;

            if (image.ConfigContainer?.Aspect != null)
            {
                numericUpDownX.Minimum = 0;
                numericUpDownX.Maximum = image.ConfigContainer.Aspect.Width - 10;

                numericUpDownY.Minimum = 0;
                numericUpDownY.Maximum = image.ConfigContainer.Aspect.Height - 10;

                numericUpDownLargeur.Minimum = 10;
                numericUpDownLargeur.Maximum = image.ConfigContainer.Aspect.Width;

                numericUpDownHauteur.Minimum = 10;
                numericUpDownHauteur.Maximum = image.ConfigContainer.Aspect.Height;

                // Clamps the image's values into range, e.g. Margin.Left -5 becomes 0 and a width
                // of 2000 in a 1366-wide Aspect becomes 1366. Setting a Value raises ValueChanged,
                // which writes the clamped value back to the image when _lock is false.
                numericUpDownX.Value = Math.Min(Math.Max((decimal)image.Margin.Left, numericUpDownX.Minimum), numericUpDownX.Maximum);
                numericUpDownY.Value = Math.Min(Math.Max((decimal)image.Margin.Top, numericUpDownY.Minimum), numericUpDownY.Maximum);
                numericUpDownLargeur.Value = Math.Min(Math.Max((decimal)image.Width, numericUpDownLargeur.Minimum), numericUpDownLargeur.Maximum);
                numericUpDownHauteur.Value = Math.Min(Math.Max((decimal)image.Height, numericUpDownHauteur.Minimum), numericUpDownHauteur.Maximum);
            }
            _lock = false;
        }

        /// <summary>
        /// Loads the named resource's config into the image and refreshes the controls from it; if
        /// no config element is found, nothing changes.
        /// </summary>
        private void LoadRessource(string resourceName)
        {
            var element = image.ConfigContainer?.Aspect?.GetResourceImageConfig(resourceName);
            if (element != null)
            {
                image.LoadConfigData(element);
                InitValues();
            }
        }

        /// <summary>
        /// Adds the name only once and then selects it. Outside _lock, the selection raises
        /// SelectedIndexChanged and loads that resource.
        /// </summary>
        private void AddResourceName(string name)
        {
            if (name != null)
            {
                if (resourceComboBox.Items.IndexOf(name) == -1)
                {
                    resourceComboBox.Items.Add(name);
                }
                resourceComboBox.SelectedIndex = resourceComboBox.Items.IndexOf(name);
            }
        }

        #endregion Méthodes privées
    }
}
