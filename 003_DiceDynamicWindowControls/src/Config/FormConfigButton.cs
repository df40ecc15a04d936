/*
 * A Windows Forms dialog edits a DynamicButton live: its visibility, its position (held in the
 * left and top margins), its size and its image. On Shown, the number boxes are bounded by the
 * container's Aspect size and loaded from the button. Then _lock is cleared, so later ValueChanged
 * events write straight to the button. OK checks that the rectangle fits inside Aspect before the
 * form closes. Annuler only returns Cancel and does no undo in this form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using CheckBox = System.Windows.Forms.CheckBox;
using MessageBox = System.Windows.Forms.MessageBox;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;


namespace Dice.DynamicWindow.Controls.Config;

public class FormConfigButton : Form
{
  private readonly DynamicButton bouton;
  private IContainer components;
  private GroupBox groupBoxCoord;
  private Label labelLargeur;
  private NumericUpDown numericUpDownLargeur;
  private Label labelHauteur;
  private NumericUpDown numericUpDownHauteur;
  private Label labelY;
  private NumericUpDown numericUpDownY;
  private Label labelX;
  private NumericUpDown numericUpDownX;
  public CheckBox checkBoxVisible;
  private OpenFileDialog openFileDialogImage;
  private Button buttonChargerImage;
  private Button buttonAnnuler;
  private Button buttonOK;
  /// <summary>
  /// Starts true so that ValueChanged events raised while Shown sets ranges and values do not write
  /// back to the button.
  /// </summary>
  private bool _lock = true;

  public FormConfigButton(DynamicButton bouton)
  {
    InitializeComponent();
    this.bouton = bouton;
  }

  private void FormConfigButton_Shown(object sender, EventArgs e)
  {
    Text = $"Configuration du bouton [{bouton.Name}]";
    checkBoxVisible.Checked = bouton.Opacity.Equals(1);
    // Without an Aspect, the boxes keep the designer's 0 to 1500 ranges and are not loaded from
    // the button.
    if (bouton.ConfigContainer?.Aspect != null)
    {
      numericUpDownX.Minimum = 0;
      numericUpDownX.Maximum = bouton.ConfigContainer.Aspect.Width - 10;
      numericUpDownY.Minimum = 0;
      numericUpDownY.Maximum = bouton.ConfigContainer.Aspect.Height - 10;
      numericUpDownLargeur.Minimum = 10;
      numericUpDownLargeur.Maximum = bouton.ConfigContainer.Aspect.Width;
      numericUpDownHauteur.Minimum = 10;
      numericUpDownHauteur.Maximum = bouton.ConfigContainer.Aspect.Height;
      // Each value is clamped into its range because assigning a NumericUpDown Value outside
      // Minimum..Maximum throws. For example, with Margin.Left 900 and an Aspect width of 800, X
      // becomes 790.
      numericUpDownX.Value = Math.Min(Math.Max((decimal)bouton.Margin.Left, numericUpDownX.Minimum),
        numericUpDownX.Maximum);
      numericUpDownY.Value = Math.Min(Math.Max((decimal)bouton.Margin.Top, numericUpDownY.Minimum),
        numericUpDownY.Maximum);
      numericUpDownLargeur.Value = Math.Min(Math.Max((decimal)bouton.Width, numericUpDownLargeur.Minimum),
        numericUpDownLargeur.Maximum);
      numericUpDownHauteur.Value = Math.Min(Math.Max((decimal)bouton.Height, numericUpDownHauteur.Minimum),
        numericUpDownHauteur.Maximum);
    }
    this._lock = false;
  }

  private void checkBoxVisible_Click(object sender, EventArgs e)
  {
    // Unchecking keeps the button Visible but at opacity 0.1, so it stays on screen. Shown then
    // reads it back as unchecked because its opacity is not 1.
    bouton.Visibility = checkBoxVisible.Checked ? Visibility.Visible : Visibility.Hidden;
    if (bouton.Visibility == Visibility.Visible)
    {
      bouton.Opacity = 1.0;
    }
    else
    {
      bouton.Visibility = Visibility.Visible;
      bouton.Opacity = 0.1;
    }
  }

  private void numericUpDownX_ValueChanged(object sender, EventArgs e)
  {
    if (this._lock)
      return;
    // The right and bottom margins are zeroed, so the left and top margins alone place the button.
    bouton.Margin = new Thickness((double)this.numericUpDownX.Value, this.bouton.Margin.Top, 0.0, 0.0);
  }

  private void numericUpDownY_ValueChanged(object sender, EventArgs e)
  {
    if (this._lock)
      return;
    this.bouton.Margin = new Thickness(this.bouton.Margin.Left, (double)this.numericUpDownY.Value, 0.0, 0.0);
  }

  private void numericUpDownLargeur_ValueChanged(object sender, EventArgs e)
  {
    if (this._lock)
      return;
    this.bouton.Width = (double)this.numericUpDownLargeur.Value;
  }

  private void numericUpDownHauteur_ValueChanged(object sender, EventArgs e)
  {
    if (this._lock)
      return;
    this.bouton.Height = (double)this.numericUpDownHauteur.Value;
  }

  private void buttonChargerImage_Click(object sender, EventArgs e)
  {
    this.openFileDialogImage.DefaultExt = "*.png";
    this.openFileDialogImage.Filter = "Images|*.png;*.bmp;*.jpg;*.gif|Tous (*.*)|*.*";
    if (this.openFileDialogImage.ShowDialog() != DialogResult.OK)
      return;
    // Only an OK from the file dialog passes a path to SetImage.
    this.bouton.SetImage(this.openFileDialogImage.FileName);
  }

  private void buttonOK_Click(object sender, EventArgs e)
  {
    if (bouton.ConfigContainer?.Aspect == null)
      return;

    var aspectWidth = bouton.ConfigContainer.Aspect.Width;
    var aspectHeight = bouton.ConfigContainer.Aspect.Height;

    var x = this.numericUpDownX.Value;
    var y = this.numericUpDownY.Value;
    var width = this.numericUpDownLargeur.Value;
    var height = this.numericUpDownHauteur.Value;

    // The boxes are checked one by one, but their sum can still overflow. With an Aspect width of
    // 800, X 790 plus width 20 gives 810, which is rejected.
    if (x < 0 || y < 0 || width < 10 || height < 10 || x + width > aspectWidth ||
        y + height > aspectHeight)
    {
      MessageBox.Show(
        $"Coordonnées incorrectes\nObjet trop petit (10*10), trop grand ou en dehors de l'écran ({aspectWidth}*{aspectHeight})",
        "Erreur",
        MessageBoxButtons.OK,
        MessageBoxIcon.Hand);
      // buttonOK's own DialogResult is applied before this handler runs, so resetting it to None
      // keeps the form open.
      this.DialogResult = DialogResult.None;
    }
    else
    {
      this.DialogResult = DialogResult.OK;
      this.Close();
    }
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Designer layout and event wiring. The 1500 maxima only hold until Shown replaces them with the
  /// Aspect bounds.
  /// </summary>
  private void InitializeComponent()
  {
    this.groupBoxCoord = new GroupBox();
    this.labelLargeur = new Label();
    this.numericUpDownLargeur = new NumericUpDown();
    this.labelHauteur = new Label();
    this.numericUpDownHauteur = new NumericUpDown();
    this.labelY = new Label();
    this.numericUpDownY = new NumericUpDown();
    this.labelX = new Label();
    this.numericUpDownX = new NumericUpDown();
    this.checkBoxVisible = new CheckBox();
    this.openFileDialogImage = new OpenFileDialog();
    this.buttonChargerImage = new Button();
    this.buttonAnnuler = new Button();
    this.buttonOK = new Button();
    this.groupBoxCoord.SuspendLayout();
    this.numericUpDownLargeur.BeginInit();
    this.numericUpDownHauteur.BeginInit();
    this.numericUpDownY.BeginInit();
    this.numericUpDownX.BeginInit();
    this.SuspendLayout();
    this.groupBoxCoord.Controls.Add(this.labelLargeur);
    this.groupBoxCoord.Controls.Add(this.numericUpDownLargeur);
    this.groupBoxCoord.Controls.Add(this.labelHauteur);
    this.groupBoxCoord.Controls.Add(this.numericUpDownHauteur);
    this.groupBoxCoord.Controls.Add(this.labelY);
    this.groupBoxCoord.Controls.Add(this.numericUpDownY);
    this.groupBoxCoord.Controls.Add(this.labelX);
    this.groupBoxCoord.Controls.Add(this.numericUpDownX);
    this.groupBoxCoord.Location = new Point(12, 37);
    this.groupBoxCoord.Name = "groupBoxCoord";
    this.groupBoxCoord.Size = new Size(292, 116);
    this.groupBoxCoord.TabIndex = 2;
    this.groupBoxCoord.TabStop = false;
    this.groupBoxCoord.Text = "Coordonnées :";
    this.labelLargeur.AutoSize = true;
    this.labelLargeur.Location = new Point(156, 57);
    this.labelLargeur.Name = "labelLargeur";
    this.labelLargeur.Size = new Size(49, 13);
    this.labelLargeur.TabIndex = 4;
    this.labelLargeur.Text = "Largeur :";
    this.numericUpDownLargeur.Location = new Point(211, 55);
    this.numericUpDownLargeur.Maximum = new Decimal(new int[4]
    {
      1500,
      0,
      0,
      0
    });
    this.numericUpDownLargeur.Name = "numericUpDownLargeur";
    this.numericUpDownLargeur.Size = new Size(75, 20);
    this.numericUpDownLargeur.TabIndex = 5;
    this.numericUpDownLargeur.ValueChanged += new EventHandler(this.numericUpDownLargeur_ValueChanged);
    this.labelHauteur.AutoSize = true;
    this.labelHauteur.Location = new Point(64, 83);
    this.labelHauteur.Name = "labelHauteur";
    this.labelHauteur.Size = new Size(51, 13);
    this.labelHauteur.TabIndex = 6;
    this.labelHauteur.Text = "Hauteur :";
    this.numericUpDownHauteur.Location = new Point(121, 81);
    this.numericUpDownHauteur.Maximum = new Decimal(new int[4]
    {
      1500,
      0,
      0,
      0
    });
    this.numericUpDownHauteur.Name = "numericUpDownHauteur";
    this.numericUpDownHauteur.Size = new Size(75, 20);
    this.numericUpDownHauteur.TabIndex = 7;
    this.numericUpDownHauteur.ValueChanged += new EventHandler(this.numericUpDownHauteur_ValueChanged);
    this.labelY.AutoSize = true;
    this.labelY.Location = new Point(95, 31);
    this.labelY.Name = "labelY";
    this.labelY.Size = new Size(20, 13);
    this.labelY.TabIndex = 0;
    this.labelY.Text = "Y :";
    this.numericUpDownY.Location = new Point(121, 29);
    this.numericUpDownY.Maximum = new Decimal(new int[4]
    {
      1500,
      0,
      0,
      0
    });
    this.numericUpDownY.Name = "numericUpDownY";
    this.numericUpDownY.Size = new Size(75, 20);
    this.numericUpDownY.TabIndex = 1;
    this.numericUpDownY.ValueChanged += new EventHandler(this.numericUpDownY_ValueChanged);
    this.labelX.AutoSize = true;
    this.labelX.Location = new Point(6, 57);
    this.labelX.Name = "labelX";
    this.labelX.Size = new Size(20, 13);
    this.labelX.TabIndex = 2;
    this.labelX.Text = "X :";
    this.numericUpDownX.Location = new Point(32, 55);
    this.numericUpDownX.Maximum = new Decimal(new int[4]
    {
      1500,
      0,
      0,
      0
    });
    this.numericUpDownX.Name = "numericUpDownX";
    this.numericUpDownX.Size = new Size(75, 20);
    this.numericUpDownX.TabIndex = 3;
    this.numericUpDownX.ValueChanged += new EventHandler(this.numericUpDownX_ValueChanged);
    this.checkBoxVisible.AutoSize = true;
    this.checkBoxVisible.CheckAlign = ContentAlignment.MiddleRight;
    this.checkBoxVisible.Location = new Point(12, 12);
    this.checkBoxVisible.Name = "checkBoxVisible";
    this.checkBoxVisible.Size = new Size(56, 17);
    this.checkBoxVisible.TabIndex = 0;
    this.checkBoxVisible.Text = "Visible";
    this.checkBoxVisible.UseVisualStyleBackColor = true;
    this.checkBoxVisible.Click += new EventHandler(this.checkBoxVisible_Click);
    this.openFileDialogImage.DefaultExt = "*.*";
    this.openFileDialogImage.Title = "Choisissez une image";
    this.buttonChargerImage.Location = new Point(177, 8);
    this.buttonChargerImage.Name = "buttonChargerImage";
    this.buttonChargerImage.Size = new Size(127, 23);
    this.buttonChargerImage.TabIndex = 1;
    this.buttonChargerImage.Text = "Charger une image";
    this.buttonChargerImage.UseVisualStyleBackColor = true;
    this.buttonChargerImage.Click += new EventHandler(this.buttonChargerImage_Click);
    this.buttonAnnuler.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
    this.buttonAnnuler.DialogResult = DialogResult.Cancel;
    this.buttonAnnuler.Location = new Point(161, 165);
    this.buttonAnnuler.Name = "buttonAnnuler";
    this.buttonAnnuler.Size = new Size(75, 23);
    this.buttonAnnuler.TabIndex = 4;
    this.buttonAnnuler.Text = "Annuler";
    this.buttonAnnuler.UseVisualStyleBackColor = true;
    this.buttonOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
    this.buttonOK.DialogResult = DialogResult.OK;
    this.buttonOK.Location = new Point(80, 165);
    this.buttonOK.Name = "buttonOK";
    this.buttonOK.Size = new Size(75, 23);
    this.buttonOK.TabIndex = 3;
    this.buttonOK.Text = "OK";
    this.buttonOK.UseVisualStyleBackColor = true;
    this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
    this.AcceptButton = this.buttonOK;
    this.AutoScaleDimensions = new SizeF(6f, 13f);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.CancelButton = this.buttonAnnuler;
    this.ClientSize = new Size(317, 200);
    this.Controls.Add(this.buttonAnnuler);
    this.Controls.Add(this.buttonOK);
    this.Controls.Add(this.buttonChargerImage);
    this.Controls.Add(this.groupBoxCoord);
    this.Controls.Add(this.checkBoxVisible);
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "FormConfigButton";
    this.ShowIcon = false;
    this.StartPosition = FormStartPosition.CenterScreen;
    this.Text = "Configuration d'un bouton";
    this.Shown += new EventHandler(this.FormConfigButton_Shown);
    this.groupBoxCoord.ResumeLayout(false);
    this.groupBoxCoord.PerformLayout();
    this.numericUpDownLargeur.EndInit();
    this.numericUpDownHauteur.EndInit();
    this.numericUpDownY.EndInit();
    this.numericUpDownX.EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}
