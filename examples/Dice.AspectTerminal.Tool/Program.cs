// The layout designer's part in design mode, and no more: loads an aspect file, shows one of its
// windows in design mode (a click on a control opens its dialog, whose OK writes the control back
// into the aspect) and saves the aspect file when the window is closed.
// Usage: Dice.AspectTerminal.Tool <aspect file> <window name>
using System.IO;
using System.Windows;
using Dice.DynamicWindow.Controls;
using Dice.DynamicWindow.Data;

namespace Dice.AspectTerminal.Tool;

public static class Program
{
    [STAThread]
    public static int Main(string[] args)
    {
        if (args.Length != 2 || !File.Exists(args[0]))
        {
            MessageBox.Show("Usage : Dice.AspectTerminal.Tool <fichier aspect> <nom de fenêtre>", "Dice.AspectTerminal.Tool");
            return 2;
        }

        Dice.DynamicWindow.Controls.DynamicWindow.IsModeDesign = true;
        DesignWindow window = new(new DynamicAspectData(), args[1]);
        window.Aspect.Load(Path.GetFullPath(args[0]));
        // The aspect's size is known once it is loaded.
        window.Width = (double)window.Aspect.Width;
        window.Height = (double)window.Aspect.Height;
        window.Closed += (sender, e) => window.Aspect.Save(args[0]);
        return new Application().Run(window);
    }
}

/// <summary>A window of the aspect, shown in design mode in a DynamicWindow of the tool's own.</summary>
public class DesignWindow : Dice.DynamicWindow.Controls.DynamicWindow
{
    public DesignWindow(DynamicAspectData aspect, string name)
    {
        Aspect = aspect;
        Title = $"{name} (mode design)";
        DynamicGrid grid = new() { Name = name };
        Content = grid;
        aspect.AddGrid(grid);
    }

    public override DynamicAspectData Aspect { get; protected set; }

    protected override object MajTextesDelegate(object args) => null;
}
