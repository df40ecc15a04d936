using System.Windows.Forms;
using Dice.DynamicWindow.Controls.Config;

namespace PersoCarte.Config;

/// <summary>
/// Asks the lock code before Paramètres opens, when the settings lock it.
/// </summary>
public static class FormCode
{
    /// <summary>
    /// OK without asking when the lock is off; otherwise OK only for the code kept in the settings,
    /// and an empty code matches nothing.
    /// </summary>
    public static DialogResult AskCode()
    {
        if (!App.Settings.CodeVerrouillage)
        {
            return DialogResult.OK;
        }

        string code = string.Empty;
        if (InputMessage.ShowDialog("Code de verrouillage :", "Paramètres", ref code) != DialogResult.OK)
        {
            return DialogResult.Cancel;
        }
        return !string.IsNullOrEmpty(App.Settings.CodeAcces) && code == App.Settings.CodeAcces
            ? DialogResult.OK
            : DialogResult.Abort;
    }
}
