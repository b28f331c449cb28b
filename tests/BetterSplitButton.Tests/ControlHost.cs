using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ComponentOwl.BetterSplitButton;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A split button whose protected handlers the tests call as the framework would.
/// </summary>
public class TestButton : BetterSplitButton
{
  public bool Cues;
  public bool? Notified;

  protected override bool ShowFocusCues => Cues;

  public override void NotifyDefault(bool value)
  {
    Notified = value;
    base.NotifyDefault(value);
  }

  public BlockStage State => (BlockStage) typeof(BetterSplitButton).GetField("mState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);

  public void PressKey(Keys keyData) => OnKeyDown(new KeyEventArgs(keyData));

  public void ReleaseKey(Keys keyData) => OnKeyUp(new KeyEventArgs(keyData));

  public bool CmdKey(Keys keyData)
  {
    var message = new Message();
    return ProcessCmdKey(ref message, keyData);
  }

  public bool Mnemonic(char charCode) => ProcessMnemonic(charCode);

  /// <summary>Presses and releases the left button where the pointer is, as a mouse click does.</summary>
  public void ClickWithMouse()
  {
    var args = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
    OnMouseDown(args);
    OnClick(args);
    OnMouseUp(args);
    Application.DoEvents();
  }

  public void DoubleClickHere() => OnDoubleClick(EventArgs.Empty);

  public void MouseMoveHere() => OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));

  public Bitmap PaintToBitmap()
  {
    var bitmap = new Bitmap(Width, Height);
    using (var graphics = Graphics.FromImage(bitmap))
      OnPaint(new PaintEventArgs(graphics, ClientRectangle));
    return bitmap;
  }
}

/// <summary>
/// A shown form that hosts one TestButton at (10, 10) beside a TextBox that can take the focus.
/// </summary>
public sealed class ControlHost : IDisposable
{
  public readonly Form Form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(300, 100) };
  public readonly TestButton Button = new TestButton { Location = new Point(10, 10) };
  public readonly TextBox Other = new TextBox { Location = new Point(10, 60) };
  public readonly ContextMenuStrip Menu = new ContextMenuStrip();

  public ControlHost()
  {
    Menu.Items.Add("One");
    Menu.Items.Add("Two");
    Form.Controls.Add(Button);
    Form.Controls.Add(Other);
    Form.Show();
    Other.Focus();
    Application.DoEvents();
    PointAway();
  }

  /// <summary>Puts the pointer over the main part.</summary>
  public void PointAtMain() => PointAt(new Point(20, Button.Height / 2));

  /// <summary>Puts the pointer over the split part.</summary>
  public void PointAtSplit() => PointAt(new Point(Button.Width - 8, Button.Height / 2));

  public void PointAt(Point client)
  {
    Cursor.Position = Button.PointToScreen(client);
    Application.DoEvents();
    Button.MouseMoveHere();
  }

  /// <summary>Puts the pointer beside the button.</summary>
  public void PointAway() => PointAt(new Point(Button.Width + 40, 0));

  /// <summary>Gives the button the focus and holds Space down, which presses the main part.</summary>
  public void HoldSpace()
  {
    Button.Focus();
    Application.DoEvents();
    Button.PressKey(Keys.Space);
  }

  public void Dispose()
  {
    Menu.Close();
    Form.Dispose();
    Menu.Dispose();
    Application.DoEvents();
  }
}
