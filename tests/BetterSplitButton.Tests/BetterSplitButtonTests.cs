/*
 * Drives a TestButton on a shown ControlHost form through pointer moves, key presses, clicks and
 * property changes. It then checks the button's private mState (read as BlockStage), the events
 * raised, where the menu opens, the button size and pixels painted by PaintToBitmap. States moves
 * the button through six stages in a fixed order, and the painting test loops over it once per
 * check. Each test creates and disposes its own host, so no form, open menu or pointer position
 * carries over to the next test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentOwl.BetterSplitButton;
using Xunit;

public class BetterSplitButtonTests
{
  /// <summary>A point inside the split glyph, and inside a state image of the SplitImageList.</summary>
  private static readonly Point Glyph = new Point(117, 10);

  /// <summary>
  /// The caller owns the returned bitmap; the tests hand it to Image or to an ImageList.
  /// </summary>
  private static Bitmap Solid(Color color, int size)
  {
    var bitmap = new Bitmap(size, size);
    using (var graphics = Graphics.FromImage(bitmap))
      graphics.Clear(color);
    return bitmap;
  }

  /// <summary>
  /// Paints into a new bitmap on each call, so the pixel shows the state at that moment. The Color
  /// is a value, so it outlives the disposed bitmap.
  /// </summary>
  private static Color PixelOf(TestButton button, Point point)
  {
    using (var bitmap = button.PaintToBitmap())
      return bitmap.GetPixel(point.X, point.Y);
  }

  /// <summary>
  /// Compares ARGB values, because Color equality also compares names: a named Color.Lime would not
  /// equal a painted pixel with the same value.
  /// </summary>
  private static void AssertColor(Color expected, Color actual) => Assert.Equal(expected.ToArgb(), actual.ToArgb());

  /// <summary>Brings the hosted button into each state by pointer, keyboard, menu and Enabled.</summary>
  private static IEnumerable<BlockStage> States(ControlHost host)
  {
    // The iterator is lazy: each step runs only when the foreach asks for the next stage. Each
    // step leaves the button where the next one expects it.
    host.PointAway();
    yield return BlockStage.Initial;
    host.PointAtMain();
    yield return BlockStage.Header;
    host.HoldSpace();
    yield return BlockStage.Data;
    // Space is released before the pointer moves, so the split stage comes from hovering and not
    // from a key still held down.
    host.Button.ReleaseKey(Keys.Space);
    host.PointAtSplit();
    yield return BlockStage.Tables;
    // Clicking the split part opens host.Menu, which the caller set as ContextMenuStrip.
    host.Button.ClickWithMouse();
    yield return BlockStage.Copy;
    // With the menu closed and the button disabled, the stage is Done even though the pointer is
    // still over the split part.
    host.Menu.Close();
    host.Button.Enabled = false;
    yield return BlockStage.Done;
    // Runs only when the caller's foreach asks past Done. Re-enabling the button lets the test
    // walk States a second time.
    host.Button.Enabled = true;
  }

  [Theory]
  [InlineData(FlatStyle.Standard)]
  [InlineData(FlatStyle.Flat)]
  [InlineData(FlatStyle.Popup)]
  public void Paints_each_look_in_every_state(FlatStyle style)
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      button.FlatStyle = style;
      button.ContextMenuStrip = host.Menu;
      button.Text = "Go";
      button.Image = Solid(Color.Lime, 6);
      button.ImageAlign = ContentAlignment.TopLeft;
      // Both probe points fall inside the 6-pixel lime image placed at TopLeft; the Flat look is
      // probed two pixels further in.
      var imagePoint = style == FlatStyle.Flat ? new Point(7, 7) : new Point(5, 5);
      // Column where the divider between the two parts is checked; Flat is one pixel to the left
      // of Standard and Popup.
      int divider = style == FlatStyle.Flat ? 105 : 106;

      foreach (BlockStage state in States(host))
      {
        Assert.Equal(state, button.State);
        using (Bitmap bitmap = button.PaintToBitmap())
        {
          // The split glyph is drawn in ForeColor, and in SystemColors.ControlDark when the button
          // is disabled.
          AssertColor(state == BlockStage.Done ? SystemColors.ControlDark : button.ForeColor, bitmap.GetPixel(Glyph.X, Glyph.Y));
          // The image is checked only while the button is enabled.
          if (state != BlockStage.Done)
            AssertColor(Color.Lime, bitmap.GetPixel(imagePoint.X, imagePoint.Y));
          // The divider colour is checked only in the two split stages, Tables and Copy.
          if (state == BlockStage.Tables || state == BlockStage.Copy)
            AssertColor(SystemColors.ButtonShadow, bitmap.GetPixel(divider, 11));
        }
      }

      // The split part shows the SplitImageList image of the state, in the order of BlockStage.
      Color[] colors = { Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Cyan, Color.Magenta };
      // Six 8×8 images, one for each stage. The (int) cast below assumes the stages have the
      // values 0 to 5, since the colors array has six entries.
      var images = new ImageList { ImageSize = new Size(8, 8) };
      foreach (Color color in colors)
        images.Images.Add(Solid(color, 8));
      button.SplitImageList = images;
      // This second pass works because the first pass re-enabled the button when it finished.
      foreach (BlockStage state in States(host))
        AssertColor(colors[(int) state], PixelOf(button, Glyph));

      // The content is drawn whatever the TextImageRelation, not only with Overlay.
      button.TextImageRelation = TextImageRelation.ImageBeforeText;
      // Runs after States has finished, so the button is enabled, the menu is closed and the
      // pointer is over the split part.
      AssertColor(Color.Lime, PixelOf(button, imagePoint));
    }
  }

  /// <summary>
  /// When the pointer is over the main part, a flat button paints a lighter background. With red at
  /// 220, lightening would go past 255, and the test expects the channel to stop at 255 instead of
  /// wrapping. Point (3,3) lies inside the default 1-pixel border.
  /// </summary>
  [Fact]
  public void Hot_flat_background_is_lightened_within_255()
  {
    using (var host = new ControlHost())
    {
      host.Button.FlatStyle = FlatStyle.Flat;
      host.Button.BackColor = Color.FromArgb(220, 0, 0);
      host.PointAtMain();

      Assert.Equal(BlockStage.Header, host.Button.State);
      AssertColor(Color.FromArgb(255, 0, 0), PixelOf(host.Button, new Point(3, 3)));
    }
  }

  [Fact]
  public void Main_part_click_raises_Click_and_sets_the_dialog_result()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      int clicks = 0;
      button.Click += (sender, e) => clicks++;
      // The handler throws, so any SplitButtonClick raised from the main part would fail the test.
      button.SplitButtonClick += (sender, e) => throw new InvalidOperationException();
      button.DialogResult = DialogResult.OK;

      host.PointAtMain();
      button.ClickWithMouse();
      Assert.Equal(1, clicks);
      // A DialogResult other than None on the button is passed to the form that hosts it.
      Assert.Equal(DialogResult.OK, host.Form.DialogResult);

      button.PerformClick();
      Assert.Equal(2, clicks);

      // Making the button the form's AcceptButton makes WinForms call NotifyDefault(true), which
      // TestButton records.
      host.Form.AcceptButton = button;
      Assert.True(button.Notified);
    }
  }

  [Fact]
  public void Split_part_click_opens_the_menu_below_with_the_pressed_split_look()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      var events = new List<string>();
      button.Click += (sender, e) => events.Add("Click");
      button.SplitButtonClick += (sender, e) => events.Add("SplitButtonClick");
      button.BeforeMenuShown += (sender, e) => events.Add("BeforeMenuShown");
      button.ContextMenuStrip = host.Menu;

      host.PointAtSplit();
      button.ClickWithMouse();

      // A split click raises SplitButtonClick and then BeforeMenuShown, but not Click.
      Assert.Equal(new[] { "SplitButtonClick", "BeforeMenuShown" }, events);
      Assert.True(host.Menu.Visible);
      // The menu's top-left corner sits at the button's bottom-left corner, in screen coordinates.
      Assert.Equal(button.PointToScreen(new Point(0, button.Height)), host.Menu.Bounds.Location);
      Assert.Equal(BlockStage.Copy, button.State);

      // A click on the main part while the menu is open does nothing.
      host.PointAtMain();
      // While the menu is open, a main-part click raises nothing.
      button.PerformClick();
      Assert.Equal(2, events.Count);

      host.Menu.Close();
      // Lets the menu's closing be processed before State is read; the pointer is over the main
      // part, so the state is Header.
      Application.DoEvents();
      Assert.Equal(BlockStage.Header, button.State);
    }
  }

  [Fact]
  public void Menu_opens_above_where_it_would_run_off_the_screen()
  {
    using (var host = new ControlHost())
    {
      // Puts the button's bottom 20 pixels above the limit that the menu must not pass.
      int limit = SystemInformation.PrimaryMonitorMaximizedWindowSize.Height - SystemInformation.CaptionHeight;
      // Moves the form so the button's bottom edge lies 20 pixels above the limit. For example,
      // with a limit of 1000 and the bottom at 300, Top grows by 680 and the bottom lands at 980.
      // The test relies on the two-item menu being taller than 20 pixels.
      host.Form.Top += limit - 20 - host.Button.PointToScreen(new Point(0, host.Button.Height)).Y;
      Application.DoEvents();
      host.Button.ContextMenuStrip = host.Menu;
      host.PointAtSplit();
      host.Button.ClickWithMouse();

      Assert.True(host.Menu.Visible);
      // The menu opens above the button instead: its top sits one menu height above the button's
      // top edge.
      Assert.Equal(host.Button.PointToScreen(new Point(0, -host.Menu.Height)), host.Menu.Bounds.Location);
    }
  }

  [Fact]
  public void AlwaysDropDown_opens_the_menu_from_the_main_part()
  {
    using (var host = new ControlHost())
    {
      int splitClicks = 0;
      host.Button.SplitButtonClick += (sender, e) => splitClicks++;
      host.Button.ContextMenuStrip = host.Menu;
      // With AlwaysDropDown set, a main-part click acts like a split click.
      host.Button.AlwaysDropDown = true;

      host.PointAtMain();
      host.Button.ClickWithMouse();

      Assert.Equal(1, splitClicks);
      Assert.True(host.Menu.Visible);
    }
  }

  [Fact]
  public void Space_clicks_and_ctrl_space_opens_and_closes_the_menu()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      int clicks = 0;
      button.Click += (sender, e) => clicks++;
      button.ContextMenuStrip = host.Menu;

      host.HoldSpace();
      button.ReleaseKey(Keys.Space);
      // Pressing and releasing Space raises Click once.
      Assert.Equal(1, clicks);

      button.PressKey(Keys.Space | Keys.Control);
      button.ReleaseKey(Keys.Space | Keys.Control);
      // Ctrl+Space opens the menu without a Click; pressing it again below closes the menu, and
      // clicks stays at 1.
      Assert.True(host.Menu.Visible);
      Assert.Equal(BlockStage.Copy, button.State);

      button.PressKey(Keys.Space | Keys.Control);
      button.ReleaseKey(Keys.Space | Keys.Control);
      Assert.False(host.Menu.Visible);
      Assert.Equal(1, clicks);
    }
  }

  [Fact]
  public void Releasing_ctrl_while_space_is_held_opens_the_menu()
  {
    using (var host = new ControlHost())
    {
      host.Button.ContextMenuStrip = host.Menu;
      host.HoldSpace();
      // Space is still held without Ctrl, and releasing the Ctrl key alone is enough to open the
      // menu.
      host.Button.ReleaseKey(Keys.ControlKey);

      Assert.True(host.Menu.Visible);
    }
  }

  [Fact]
  public void Enter_clicks_and_BlockEnterAndSpaceBar_swallows_both()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      int clicks = 0;
      button.Click += (sender, e) => clicks++;
      // Cues is returned by the ShowFocusCues override, which decides whether Enter is handled.
      button.Cues = true;

      Assert.True(button.CmdKey(Keys.Return));
      Assert.Equal(1, clicks);

      button.BlockEnterAndSpaceBar = true;
      // ProcessCmdKey still returns true for both keys, so the form never sees them, but no Click
      // is raised.
      Assert.True(button.CmdKey(Keys.Return));
      Assert.True(button.CmdKey(Keys.Space));
      Assert.Equal(1, clicks);

      // Without focus cues Enter is left to the form.
      button.BlockEnterAndSpaceBar = false;
      button.Cues = false;
      Assert.False(button.CmdKey(Keys.Return));
      Assert.Equal(1, clicks);
    }
  }

  [Fact]
  public void Mnemonic_with_Alt_opens_the_menu_and_alone_clicks()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      int clicks = 0;
      button.Click += (sender, e) => clicks++;
      button.ContextMenuStrip = host.Menu;
      button.Text = "&Go";

      button.PressKey(Keys.G | Keys.Alt);
      // Alt is down from the PressKey call, so the mnemonic opens the menu instead of clicking.
      // The character 'g' matches the '&G' in the text.
      Assert.True(button.Mnemonic('g'));
      Assert.True(host.Menu.Visible);
      Assert.Equal(0, clicks);
      host.Menu.Close();

      button.ReleaseKey(Keys.G);
      // After a key release without Alt, the same mnemonic clicks. Below, 'x' is not the mnemonic,
      // so it is not handled.
      Assert.True(button.Mnemonic('g'));
      Assert.Equal(1, clicks);
      Assert.False(button.Mnemonic('x'));
    }
  }

  [Fact]
  public void Double_click_is_raised_only_when_enabled_and_on_the_split_part_twice()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      var events = new List<string>();
      button.DoubleClick += (sender, e) => events.Add("DoubleClick");
      button.SplitButtonDoubleClick += (sender, e) => events.Add("SplitButtonDoubleClick");

      host.PointAtMain();
      button.DoubleClickHere();
      // No double-click events are raised until DoubleClickEnabled is set.
      Assert.Empty(events);

      button.DoubleClickEnabled = true;
      button.DoubleClickHere();
      Assert.Equal(new[] { "DoubleClick" }, events);

      host.PointAtSplit();
      button.DoubleClickHere();
      // On the split part, DoubleClick is raised first and then SplitButtonDoubleClick.
      Assert.Equal(new[] { "DoubleClick", "DoubleClick", "SplitButtonDoubleClick" }, events);
    }
  }

  [Theory]
  [InlineData(FlatStyle.Standard, 4)]
  [InlineData(FlatStyle.Flat, 6)]
  public void AutoSize_fits_content_padding_borders_and_split(FlatStyle style, int border)
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      button.FlatStyle = style;
      button.Text = "Hello";
      button.Padding = new Padding(1, 2, 3, 4);
      button.AutoEllipsis = true;
      button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      button.AutoSize = true;

      // Measures the text with the flags and unbounded size that the expected size below is built
      // from.
      Size text = TextRenderer.MeasureText("Hello", button.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
      // Width is text plus 2 plus padding 1+3 plus two borders plus 24 for the split part; height
      // is text plus padding 2+4 plus two borders. For Standard, with border 4, that is text+38 by
      // text+14. For Flat, with border 6, it is text+42 by text+18.
      Assert.Equal(new Size(text.Width + 2 + 4 + 2 * border + 24, text.Height + 6 + 2 * border), button.Size);
      // Turning AutoSize on turned AutoEllipsis off.
      Assert.False(button.AutoEllipsis);
    }
  }

  [Fact]
  public void AutoSize_GrowOnly_never_shrinks()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      button.Size = new Size(200, 40);
      button.Text = "Hi";
      // AutoSizeMode is not set here, so the test checks the default mode: short text keeps the
      // larger manual size.
      button.AutoSize = true;
      Assert.Equal(new Size(200, 40), button.Size);

      button.Text = new string('W', 40);
      Assert.True(button.Width > 200);
      // Long text widens the button, but the height stays at 40.
      Assert.Equal(40, button.Height);
    }
  }

  [Fact]
  public void Image_comes_from_Image_else_ImageList_by_index_else_by_key()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      var list = new ImageList { ImageSize = new Size(6, 6) };
      list.Images.Add("red", Solid(Color.Red, 6));
      list.Images.Add("blue", Solid(Color.Blue, 6));
      button.ImageList = list;
      button.ImageAlign = ContentAlignment.TopLeft;
      var point = new Point(5, 5);

      button.ImageKey = "blue";
      AssertColor(Color.Blue, PixelOf(button, point));

      button.ImageIndex = 0;
      // Setting ImageIndex clears ImageKey, and setting ImageKey below resets ImageIndex to -1.
      Assert.Equal(string.Empty, button.ImageKey);
      AssertColor(Color.Red, PixelOf(button, point));

      button.ImageKey = "blue";
      Assert.Equal(-1, button.ImageIndex);

      // Image takes precedence over the ImageList.
      button.Image = Solid(Color.Lime, 6);
      AssertColor(Color.Lime, PixelOf(button, point));

      button.ImageIndex = 5;
      // An index past the end of the two-image list reads back as the last index, 1. Only values
      // below -1 throw.
      Assert.Equal(1, button.ImageIndex);
      Assert.Throws<ArgumentException>(() => button.ImageIndex = -2);
    }
  }

  [Fact]
  public void FlatAppearance_drives_the_flat_look()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      button.FlatStyle = FlatStyle.Flat;
      // With BorderColor left as Color.Empty, the flat border takes ForeColor.
      AssertColor(button.ForeColor, PixelOf(button, new Point(0, 0)));

      button.FlatAppearance.BorderSize = 3;
      button.FlatAppearance.BorderColor = Color.Blue;
      button.FlatAppearance.MouseOverBackColor = Color.Green;
      button.FlatAppearance.MouseDownBackColor = Color.Yellow;

      host.PointAway();
      // With BorderSize 3, pixels 0 to 2 are border, so (2,2) is border and (3,3) is background.
      AssertColor(Color.Blue, PixelOf(button, new Point(2, 2)));
      AssertColor(button.BackColor, PixelOf(button, new Point(3, 3)));
      host.PointAtMain();
      AssertColor(Color.Green, PixelOf(button, new Point(3, 3)));
      host.HoldSpace();
      // Space held gives the pressed background, probed at (4,4).
      AssertColor(Color.Yellow, PixelOf(button, new Point(4, 4)));
    }
  }

  [Fact]
  public void FlatAppearance_and_BackColor_serialize_only_when_changed_and_reset()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(button);
      PropertyDescriptor appearance = properties["FlatAppearance"];
      PropertyDescriptor backColor = properties["BackColor"];

      Assert.False(appearance.ShouldSerializeValue(button));
      button.FlatAppearance.MouseOverBackColor = Color.Green;
      Assert.True(appearance.ShouldSerializeValue(button));
      // ResetValue puts MouseOverBackColor back to Color.Empty, after which nothing is serialized.
      appearance.ResetValue(button);
      Assert.False(appearance.ShouldSerializeValue(button));
      Assert.Equal(Color.Empty, button.FlatAppearance.MouseOverBackColor);

      Assert.True(button.UseVisualStyleBackColor);
      Assert.False(backColor.ShouldSerializeValue(button));
      button.BackColor = Color.Red;
      // Setting BackColor clears UseVisualStyleBackColor.
      Assert.False(button.UseVisualStyleBackColor);
      Assert.True(backColor.ShouldSerializeValue(button));
      backColor.ResetValue(button);
      Assert.False(backColor.ShouldSerializeValue(button));
    }
  }

  [Fact]
  public void State_follows_pointer_keyboard_menu_and_Enabled()
  {
    using (var host = new ControlHost())
    {
      TestButton button = host.Button;
      button.ContextMenuStrip = host.Menu;

      host.PointAtSplit();
      Assert.Equal(BlockStage.Tables, button.State);
      host.PointAtMain();
      Assert.Equal(BlockStage.Header, button.State);
      host.HoldSpace();
      Assert.Equal(BlockStage.Data, button.State);
      button.ReleaseKey(Keys.Space);
      Assert.Equal(BlockStage.Header, button.State);

      button.Enabled = false;
      host.PointAtMain();
      // While disabled, the state is Done wherever the pointer is; re-enabling restores the hover
      // state.
      Assert.Equal(BlockStage.Done, button.State);
      button.Enabled = true;
      Assert.Equal(BlockStage.Header, button.State);

      // Only the button that opened a shared menu shows the pressed split look.
      var other = new TestButton { Location = new Point(150, 10), ContextMenuStrip = host.Menu };
      host.Form.Controls.Add(other);
      host.PointAtSplit();
      button.ClickWithMouse();
      // Both buttons share host.Menu, but only the button that opened it shows Copy; the other
      // stays Initial after UpdateState.
      other.UpdateState();
      Assert.Equal(BlockStage.Copy, button.State);
      Assert.Equal(BlockStage.Initial, other.State);

      host.Menu.Close();
      host.PointAway();
      Assert.Equal(BlockStage.Initial, button.State);
    }
  }

  [Fact]
  public void SplitSize_stays_within_0_and_Width()
  {
    using (var host = new ControlHost())
    {
      host.Button.SplitSize = 500;
      // SplitSize is held between 0 and Width: 500 becomes Width and -5 becomes 0.
      Assert.Equal(host.Button.Width, host.Button.SplitSize);
      host.Button.SplitSize = -5;
      Assert.Equal(0, host.Button.SplitSize);
    }
  }

  [Fact]
  public void Toolbox_bitmap_is_found()
  {
    // Looks up the 16×16 bitmap as a manifest resource named relative to the type's namespace;
    // false asks for the small image.
    Image image = ToolboxBitmapAttribute.GetImageFromResource(typeof(BetterSplitButton), "Resources.BetterSplitButton.bmp", false);
    var attribute = (ToolboxBitmapAttribute) Attribute.GetCustomAttribute(typeof(BetterSplitButton), typeof(ToolboxBitmapAttribute));

    Assert.Equal(new Size(16, 16), image.Size);
    Assert.NotNull(attribute.GetImage(typeof(BetterSplitButton)));
  }
}
