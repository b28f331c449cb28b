/*
 * Checks HashUtil's hashing, hex conversion, unique-name and text helpers, then FontFactory sizes
 * and styles, IntList growth and Module.Identity, through xUnit facts. Hash text is compared as
 * bare hex digits after filtering, so the assertions hold whatever separators it carries.
 * Flag.Unset selects MD5 and Flag.Set selects SHA1, and a Flag value outside those two throws
 * ApplicationException.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

public class HelperTests
{
  /// <summary>
  /// MD5 digest of the text abc as lower-case hex.
  /// </summary>
  private const string Md5OfAbc = "900150983cd24fb0d6963f7d28e17f72";

  /// <summary>The hex digits of a text, whatever separator the hidden strings leave between them.</summary>
  private static string HexDigits(string text) => new string(text.Where(Uri.IsHexDigit).ToArray());

  [Fact]
  public void Hashes_with_MD5_when_unset_and_SHA1_when_set()
  {
    // Fixes HashText against the standard MD5 and SHA1 digests of abc, so any change to the text
    // encoding or the digest breaks these lines.
    Assert.Equal(Md5OfAbc, HexDigits(HashUtil.HashText("abc", Flag.Unset)));
    Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", HexDigits(HashUtil.HashText("abc", Flag.Set)));
    Assert.Equal(16, HashUtil.ComputeHash("abc", Flag.Unset).Length);
    Assert.Equal(20, HashUtil.GetHashSize(Flag.Set));
    // é and è must hash differently, so the encoding keeps these non-ASCII characters apart.
    Assert.NotEqual(HashUtil.HashText("caf\u00e9", Flag.Unset), HashUtil.HashText("caf\u00e8", Flag.Unset));
    Assert.IsAssignableFrom<MD5>(HashUtil.CreateHashAlgorithm(Flag.Unset));
    Assert.IsAssignableFrom<SHA1>(HashUtil.CreateHashAlgorithm(Flag.Set));
    Assert.Throws<ApplicationException>(() => HashUtil.CreateHashAlgorithm((Flag) 2));
    Assert.Throws<ApplicationException>(() => HashUtil.GetHashSize((Flag) 2));
  }

  [Fact]
  public void Hash_to_numbers_reads_the_first_eight_MD5_bytes()
  {
    // Both numbers are the first eight MD5 bytes read with BitConverter in the machine's byte
    // order. HashToDecimal gives the unsigned reading.
    byte[] hash = HashUtil.ComputeHash("abc", Flag.Unset);

    Assert.Equal(BitConverter.ToInt64(hash, 0), HashUtil.HashToInt64("abc"));
    Assert.Equal(BitConverter.ToUInt64(hash, 0), HashUtil.HashToDecimal("abc"));
    Assert.Throws<ArgumentNullException>(() => HashUtil.HashToDecimal(null));
  }

  [Fact]
  public void Hex_text_is_lower_case_pairs()
  {
    // 0x0A keeps its leading zero as 0a. Converting back refuses upper case, an odd length and
    // null.
    Assert.Equal("0aff", HexDigits(HashUtil.ToHexString(new byte[] { 0x0A, 0xFF })));
    Assert.Throws<ArgumentException>(() => HashUtil.ToHexString(new byte[0]));
    Assert.Equal(new byte[] { 0x0A, 0xFF }, HashUtil.HexToBytes("0aff"));
    Assert.Throws<ArgumentException>(() => HashUtil.HexToBytes("0AFF"));
    Assert.Throws<ArgumentException>(() => HashUtil.HexToBytes("0af"));
    Assert.Throws<ArgumentNullException>(() => HashUtil.HexToBytes(null));
  }

  [Fact]
  public void Unique_name_takes_the_first_free_one()
  {
    // With no names taken, the result is reported unchanged. Once that result is taken, a
    // different name comes back with the flag false, and the plain form returns the same name for
    // the same inputs.
    var none = new ReadOnlyCollection<string>(new string[0]);
    bool unchanged = false;
    string first = HashUtil.GenerateUniqueNameWithFlag(none, "name", "parent", false, ref unchanged);
    Assert.True(unchanged);

    string second = HashUtil.GenerateUniqueNameWithFlag(new ReadOnlyCollection<string>(new[] { first }), "name", "parent", true, ref unchanged);
    Assert.False(unchanged);
    Assert.NotEqual(first, second);
    Assert.Equal(second, HashUtil.GenerateUniqueName(new ReadOnlyCollection<string>(new[] { first }), "name", "parent", true));

    Assert.Throws<ArgumentNullException>(() => HashUtil.GenerateUniqueName(null, "name", "parent", true));
    Assert.Throws<ArgumentNullException>(() => HashUtil.GenerateUniqueName(none, null, "parent", true));
    Assert.Throws<ArgumentNullException>(() => HashUtil.GenerateUniqueName(none, "name", null, true));
  }

  [Fact]
  public void Text_helpers_trim_strip_marks_and_whitespace()
  {
    // Only the ends are trimmed: the inner space survives while the trailing tab goes.
    Assert.Equal("AB C", HashUtil.TrimToUpper("  ab c\t"));
    // é loses its accent, but ø stays because it does not decompose into a letter and a combining
    // mark.
    Assert.Equal("cafe \u00f8", HashUtil.RemoveDiacritics("caf\u00e9 \u00f8"));
    Assert.Equal("abc", HashUtil.RemoveWhitespace(" a  b\t\nc "));
    Assert.Throws<ArgumentNullException>(() => HashUtil.RemoveWhitespace(null));
  }

  [Fact]
  public void Fonts_keep_the_requested_size_and_style()
  {
    // The default is 9 points, and fonts made from a style alone keep that size.
    Assert.Equal(9f, FontFactory.DefaultFont().SizeInPoints);
    Assert.Equal(20f, FontFactory.FontOfSize(20f).SizeInPoints);
    Font bold = FontFactory.FontWithStyle(FontStyle.Bold);
    Assert.True(bold.Bold);
    Assert.Equal(9f, bold.SizeInPoints);
    Font italic = FontFactory.CreateFont(12f, FontStyle.Italic);
    Assert.True(italic.Italic);
    Assert.Equal(12f, italic.SizeInPoints);
  }

  [Fact]
  public void IntList_grows_past_sixteen()
  {
    // Add returns each item's index. Forty items push the list past sixteen, and item 19 holds 19
    // times 3, which is 57.
    var list = new IntList();
    for (int index = 0; index < 40; ++index)
      Assert.Equal(index, list.Add(index * 3));

    Assert.Equal(40, list.Count);
    Assert.Equal(57, list[19]);
    Assert.Equal(Enumerable.Range(0, 40).Select(index => index * 3), list.ToArray());
  }

  [Fact]
  public void Module_Identity_returns_its_argument()
  {
    Assert.Equal(-42, Module.Identity(-42));
  }
}
