/*
 * Builds a small form with two split buttons and logs their events to the console. The standard
 * one opens a three-item context menu whose item clicks are also logged. The flat one has no menu.
 * Each button logs its Click, SplitButtonClick and BeforeMenuShown events under its own Name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentOwl.BetterSplitButton;

/// <summary>
/// Shows two split buttons on a form and writes each event they raise to the console.
/// </summary>
internal static class Program
{
  [STAThread]
  private static void Main()
  {
    var menu = new ContextMenuStrip();
    menu.Items.Add("Open");
    menu.Items.Add("Save");
    menu.Items.Add("Close");
    menu.ItemClicked += (sender, e) => Console.WriteLine("Menu item clicked: " + e.ClickedItem.Text);

    // The ampersand in "&Standard" makes S the button's mnemonic, and the ampersand itself is not
    // shown.
    var standard = new BetterSplitButton { Name = "standard", Text = "&Standard", Location = new Point(12, 12), ContextMenuStrip = menu };
    var flat = new BetterSplitButton { Name = "flat", Text = "Flat", Location = new Point(12, 48), FlatStyle = FlatStyle.Flat };

    var form = new Form { Text = "BetterSplitButton example", ClientSize = new Size(160, 84) };
    foreach (var button in new[] { standard, flat })
    {
      // Each loop pass gets a fresh button variable, so every lambda logs the Name of its own
      // button.
      button.Click += (sender, e) => Console.WriteLine(button.Name + ": Click");
      button.SplitButtonClick += (sender, e) => Console.WriteLine(button.Name + ": SplitButtonClick");
      button.BeforeMenuShown += (sender, e) => Console.WriteLine(button.Name + ": BeforeMenuShown");
      form.Controls.Add(button);
    }

    // Runs the message loop until the form is closed; all console output comes from handlers
    // called inside it.
    Application.Run(form);
  }
}
