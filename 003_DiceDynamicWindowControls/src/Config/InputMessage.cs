/*
 * Shows a modal prompt with a caption, a message and a text box preloaded with a value, and
 * returns the dialog result.
 */
using System.Windows.Forms;

namespace Dice.DynamicWindow.Controls.Config
{
    public partial class InputMessage : Form
    {
        /// <summary>
        /// value is replaced by the typed text only when the result is OK; cancelling leaves the
        /// caller's string unchanged.
        /// </summary>
        public static DialogResult ShowDialog(string message, string caption, ref string value)
        {
            using InputMessage form = new InputMessage()
            {
                Text = caption,
            };
            form.label.Text = message;
            form.textBox.Text = value;
            DialogResult result = form.ShowDialog();
            if(result == DialogResult.OK)
            {
                value = form.textBox.Text;
            }
            return result;
        }
        /// <summary>
        /// Private, so the form is only created through the static ShowDialog.
        /// </summary>
        private InputMessage()
        {
            InitializeComponent();
        }
    }
}
