using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Better SplitButton fonts.
/// </summary>
internal static class FontFactory
{
#region Fields

    /// <summary>
    /// Title font size.
    /// </summary>
    private const float TitleFontSize = 9f;

    /// <summary>
    /// Segoe UI.
    /// </summary>
    private const string SegoeUi = "Segoe UI";

    /// <summary>
    /// Trebuchet MS.
    /// </summary>
    private const string TrebuchetMs = "Trebuchet MS";

    /// <summary>
    /// Tahoma.
    /// </summary>
    private const string Tahoma = "Tahoma";

    /// <summary>
    /// Verdana.
    /// </summary>
    private const string Verdana = "Verdana";

    /// <summary>
    /// Segoe UI supported.
    /// </summary>
    private static bool segoeUiSupported = true;

    /// <summary>
    /// Trebuchet MS supported.
    /// </summary>
    private static bool trebuchetMsSupported = true;

    /// <summary>
    /// Tahoma supported.
    /// </summary>
    private static bool tahomaSupported = true;

    /// <summary>
    /// Verdana supported.
    /// </summary>
    private static bool verdanaSupported = true;

#endregion

#region Methods

    /// <summary>
    /// Create a font from best supported font family.
    /// </summary>
    /// <returns>
    /// Created font.
    /// </returns>
    public static Font DefaultFont()
    {
        return CreateFont(TitleFontSize, FontStyle.Regular);
    }

    /// <summary>
    /// Create a font from best supported font family.
    /// </summary>
    /// <param name="size">
    /// Size.
    /// </param>
    /// <returns>
    /// Created font.
    /// </returns>
    public static Font FontOfSize(float size)
    {
        return CreateFont(size, FontStyle.Regular);
    }

    /// <summary>
    /// Create a font from best supported font family.
    /// </summary>
    /// <param name="style">
    /// Style.
    /// </param>
    /// <returns>
    /// Created font.
    /// </returns>
    public static Font FontWithStyle(FontStyle style)
    {
        return CreateFont(TitleFontSize, style);
    }

    /// <summary>
    /// Create a font from best supported font family.
    /// </summary>
    /// <param name="size">
    /// Size.
    /// </param>
    /// <param name="style">
    /// Style.
    /// </param>
    /// <returns>
    /// Created font.
    /// </returns>
    public static Font CreateFont(float size, FontStyle style)
    {
        Font font;

        // Families are tried in a fixed order of preference. A family that is not installed is
        // marked unsupported for the rest of the process and is skipped in later calls, so the
        // flags are never set back to true.
        if (segoeUiSupported)
        {
            // The out argument writes the support flag directly into the static field for this
            // family.
            if (TryCreateFont(k.a(24180), size, style, out font, out segoeUiSupported))
            {
                return font;
            }
        }

        if (trebuchetMsSupported)
        {
            if (TryCreateFont(k.a(24189), size, style, out font, out trebuchetMsSupported))
            {
                return font;
            }
        }

        if (tahomaSupported)
        {
            if (TryCreateFont(k.a(24074), size, style, out font, out tahomaSupported))
            {
                return font;
            }
        }

        if (verdanaSupported)
        {
            if (TryCreateFont(k.a(24081), size, style, out font, out verdanaSupported))
            {
                return font;
            }
        }

        // The last resort is the default family at the requested size and style.
        return new Font(Control.DefaultFont.Name, size, style);
    }
#endregion

#region Private Methods

    /// <summary>
    /// Test the <see cref="Font"/> param.
    /// </summary>
    /// <param name="name">
    /// Name.
    /// </param>
    /// <param name="size">
    /// Size.
    /// </param>
    /// <param name="style">
    /// Style.
    /// </param>
    /// <param name="font">
    /// Created font.
    /// </param>
    /// <param name="supported">
    /// Supported.
    /// </param>
    /// <returns>
    /// True if supported otherwise false.
    /// </returns>
    private static bool TryCreateFont(string name, float size, FontStyle style, out Font font, out bool supported)
    {
        try
        {
            font = new Font(name, size, style);
        }
        catch (ArgumentException)
        {
            // The family lacks the requested style; it stays supported for other styles.
            font = null;
            supported = true;
            return false;
        }

        if (font != null)
        {
            // GDI+ substitutes another family instead of throwing when the name is not installed.
            // Comparing the resulting name detects that substitution.
            if (font.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                supported = true;
                return true;
            }

            // A substituted font is disposed here, so its handle does not leak when false is
            // returned.
            font.Dispose();
        }

        supported = false;
        return false;
    }
#endregion
}
