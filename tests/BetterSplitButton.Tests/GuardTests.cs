/*
 * Exercises the static Guard checks through xUnit facts, one fact per family: booleans, null and
 * type, collections, array bounds, geometry, equality and ranges, floating-point ranges, strings,
 * hex and Base64 text, files and memory allocation. Each fact pairs calls that must return quietly
 * with Assert.Throws calls that pin the exact exception type. A change that swaps
 * ArgumentException for ArgumentNullException or ArgumentOutOfRangeException therefore fails here.
 * The string and allocation facts read the ref message of the Try methods, expecting it empty on
 * success and non-empty on failure. The file fact builds a temporary folder and file and removes
 * them in a finally block, so its checks run against real disk state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Xunit;

/// <summary>
/// Holds no state: every fact builds its own inputs, so the facts can run in any order.
/// </summary>
public class GuardTests
{
  [Fact]
  public void Bool_checks_throw_on_the_wrong_value()
  {
    // Matching booleans pass and mismatching ones throw ArgumentException. The NoMessage variant
    // throws the same type, so callers can switch between the variants without changing a catch.
    Guard.ThrowIfMismatch(true, true, "value", "precondition");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfMismatch(true, false, "value", "precondition"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfMismatchNoMessage(false, true, "value"));
    // ThrowIfTrue and ThrowIfFalse mirror each other. Their WithMessage forms keep the same
    // exception type.
    Guard.ThrowIfTrue(false, "value");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfTrue(true, "value"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfTrueWithMessage(true, "value", "precondition"));
    Guard.ThrowIfFalse(true, "value");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfFalse(false, "value"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfFalseWithMessage(false, "value", "precondition"));
  }

  [Fact]
  public void Null_and_type_checks()
  {
    // Any non-null object passes, even a boxed int. Null throws ArgumentNullException, not the
    // broader ArgumentException.
    Guard.ThrowIfNull(1, "value");
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNull(null, "value"));
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNullWithMessage(null, "value", "precondition"));

    // Assignability is enough, not an exact type: a List<int> passes against the IList interface.
    Guard.ThrowIfNotOfType(new List<int>(), typeof(IList), "value");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotOfType("text", typeof(int), "value"));
    // A null value normally fails with ArgumentNullException. The WithFlag form called with true
    // lets null pass instead.
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNotOfType(null, typeof(int), "value"));
    Guard.ThrowIfNotOfTypeWithFlag(null, typeof(int), "value", true);

    // The 5 is boxed as int and matches the second allowed type, while 5.0 is a double and matches
    // neither. An empty type list throws ArgumentException and a null list throws
    // ArgumentNullException. Yet the WithFlag form with true accepts a null value even with a null
    // list.
    Guard.ThrowIfNotOfAnyType(5, new[] { typeof(string), typeof(int) }, "value");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotOfAnyType(5.0, new[] { typeof(string), typeof(int) }, "value"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotOfAnyType(5, new Type[0], "value"));
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNotOfAnyType(5, null, "value"));
    Guard.ThrowIfNotOfAnyTypeWithFlag(null, null, "value", true);
  }

  [Fact]
  public void Collection_checks()
  {
    // The generic form refuses even a non-empty ArrayList with ArgumentException.
    // ThrowIfEmptyCollection is the form that accepts an untyped collection.
    Guard.ThrowIfEmpty<int>(new List<int> { 1 }, "items");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfEmpty<int>(new List<int>(), "items"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfEmpty<int>(new ArrayList { 1 }, "items"));
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfEmpty<int>(null, "items"));
    Guard.ThrowIfEmptyCollection(new ArrayList { 1 }, "items");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfEmptyCollection(new int[0], "items"));

    // Both count bounds are inclusive: with a minimum of 2 and a maximum of 3, lengths 2 and 3
    // pass while 1 and 4 throw.
    Guard.ThrowIfCountOutOfRange(new int[2], 2, 3, "items");
    Guard.ThrowIfCountOutOfRange(new int[3], 2, 3, "items");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfCountOutOfRange(new int[1], 2, 3, "items"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfCountOutOfRange(new int[4], 2, 3, "items"));

    // Membership is checked by value. A null item throws ArgumentNullException rather than simply
    // counting as absent.
    Guard.ThrowIfNotContained(new List<string> { "a" }, "a", "items", "item");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotContained(new List<string> { "a" }, "b", "items", "item"));
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNotContained(new List<string> { "a" }, null, "items", "item"));
  }

  [Fact]
  public void Array_bounds_are_checked_per_dimension()
  {
    // The array is 3 by 5, and the passing call gives rank 2 with values that fit that shape.
    // Changed per-dimension values fail, a declared rank of 1 fails for this two-dimensional array
    // even with wide values, and a null array throws ArgumentNullException.
    var array = new int[3, 5];
    Guard.ThrowIfInvalidArrayBounds(array, 2, new[] { 3, 5 }, new[] { 3, 5 }, "array");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfInvalidArrayBounds(array, 2, new[] { 1, 1 }, new[] { 3, 4 }, "array"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfInvalidArrayBounds(array, 2, new[] { 4, 1 }, new[] { 9, 9 }, "array"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfInvalidArrayBounds(array, 1, new[] { 0 }, new[] { 9 }, "array"));
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfInvalidArrayBounds(null, 1, new[] { 0 }, new[] { 9 }, "array"));
  }

  [Fact]
  public void Geometry_checks_refuse_negative_values()
  {
    // Zero counts as non-negative, so Padding(0) and Size.Empty pass, while one negative side or
    // dimension is enough to fail.
    Guard.ThrowIfNegativePadding(new Padding(0), "padding");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNegativePadding(new Padding(0, 0, 0, -1), "padding"));
    Guard.ThrowIfNegativeSize(Size.Empty, "size");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNegativeSize(new Size(1, -1), "size"));
    Guard.ThrowIfNegativeRectangle(new Rectangle(0, 0, 1, 1), "rectangle");
    // A rectangle fails on a negative location as well as on a negative height.
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNegativeRectangle(new Rectangle(-1, 0, 5, 5), "rectangle"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNegativeRectangle(new Rectangle(0, 0, 5, -5), "rectangle"));
  }

  [Fact]
  public void Equality_and_range_checks()
  {
    Guard.ThrowIfNotEqual("a", "a", "actual", "other");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotEqual("a", "b", "actual", "other"));
    Guard.ThrowIfEqual("a", "b", "actual", "other");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfEqual("a", "a", "actual", "other"));
    // A null first value is refused with ArgumentNullException instead of being compared.
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfEqual<string>(null, "a", "actual", "other"));

    // Inclusive bounds pass, exclusive ones fail.
    Guard.ThrowIfOutOfRange(0, 0, 10, "value");
    Guard.ThrowIfOutOfRange(10, 0, 10, "value");
    Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ThrowIfOutOfRange(11, 0, 10, "value"));
    // With the Core flag true, both bounds become exclusive: 5 passes in 0 to 10, but 0 and 10
    // throw.
    Guard.ThrowIfOutOfRangeCore(5, 0, 10, true, "value");
    Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ThrowIfOutOfRangeCore(0, 0, 10, true, "value"));
    Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ThrowIfOutOfRangeCore(10, 0, 10, true, "value"));
  }

  [Fact]
  public void Double_and_float_ranges_refuse_NaN_and_infinity_before_the_range()
  {
    // 1.0 equals the maximum and passes. With the Core flag set, the same value throws, so the
    // flag makes the bounds exclusive here too.
    Guard.ThrowIfOutOfRangeDouble(1.0, 0.0, 1.0, "value");
    Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ThrowIfOutOfRangeDouble(1.5, 0.0, 1.0, "value"));
    Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ThrowIfOutOfRangeDoubleCore(1.0, 0.0, 1.0, true, "value"));
    // NaN and infinities throw plain ArgumentException, not ArgumentOutOfRangeException, which
    // tells them apart from values that are merely out of range.
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfOutOfRangeDouble(double.NaN, 0.0, 1.0, "value"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfOutOfRangeDouble(double.NegativeInfinity, 0.0, 1.0, "value"));

    // The float checks mirror the double ones, including exclusive bounds under the Core flag and
    // the separate finiteness check.
    Guard.ThrowIfOutOfRangeFloat(0.5f, 0f, 1f, "value");
    Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ThrowIfOutOfRangeFloatCore(0f, 0f, 1f, true, "value"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfOutOfRangeFloat(float.NaN, 0f, 1f, "value"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotFiniteFloat(float.PositiveInfinity, "value"));
  }

  [Fact]
  public void String_checks()
  {
    // Null and empty give different exception types.
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNullOrEmptyString(null, "text"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNullOrEmptyString(string.Empty, "text"));

    // Start 1 and 3 fit within the three characters of abc. A start of 4 past the end gives
    // ArgumentException, while a negative start gives ArgumentOutOfRangeException.
    Guard.ThrowIfSubstringOutOfRange("abc", 1, 3, "text");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfSubstringOutOfRange("abc", 4, 5, "text"));
    Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ThrowIfSubstringOutOfRange("abc", -1, 3, "text"));

    // The same message variable is reused. It must be empty after a match and filled after a miss.
    // An unparsable pattern and a null input both return false instead of throwing.
    string message = null;
    Assert.True(Guard.TryMatchPattern("abc", "b+", "text", ref message));
    Assert.Equal(string.Empty, message);
    Assert.False(Guard.TryMatchPattern("abc", "x", "text", ref message));
    Assert.NotEmpty(message);
    Assert.False(Guard.TryMatchPattern("abc", "(", "text", ref message));
    Assert.False(Guard.TryMatchPattern(null, "b", "text", ref message));
    // The ^ anchors the match at the start, so abc fails although it contains b.
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotMatchingPattern("abc", "^b", "text"));

    // XML names may not start with a digit. The resulting XmlException is kept as the inner
    // exception of the ArgumentException.
    Guard.ThrowIfNotXmlName("name1", "text");
    var exception = Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotXmlName("1name", "text"));
    Assert.IsType<XmlException>(exception.InnerException);

    // The e-mail and URI patterns are hidden strings: only the null and empty paths are asserted.
    Assert.False(Guard.IsEmailAddress(null));
    // An empty address throws ArgumentException, whereas a null URI throws ArgumentNullException.
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotEmailAddress(string.Empty, "text"));
    Assert.False(Guard.IsUriString(null));
    Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNotUriString(null, "text"));
  }

  [Fact]
  public void Hex_checks_want_lower_case_pairs_of_the_right_length()
  {
    string message = null;
    // Hex digits must be lower case and come in pairs: 09a has an odd count and 09AF uses
    // capitals. A negative expected count also fails.
    Assert.True(Guard.TryValidateHexString("09af", "text", ref message));
    Assert.False(Guard.TryValidateHexString("09a", "text", ref message));
    Assert.False(Guard.TryValidateHexString("09AF", "text", ref message));
    Assert.False(Guard.TryValidateHexDigits("09af", -1, "text", ref message));
    // 09af is two digit pairs, so an expected count of 2 passes and 3 throws, which shows the
    // count is in pairs, not digits.
    Guard.ThrowIfNotHexDigits("09af", 2, "text");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotHexDigits("09af", 3, "text"));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotHexString("0g", "text"));

    // 32 hex digits fit the Unset flag and 40 fit the Set flag, matching the 16-byte and 20-byte
    // hash sizes HashUtil reports.
    string md5 = new string('a', 32);
    Guard.ThrowIfInvalidEncoding(md5, Flag.Unset, "hash");
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfInvalidEncoding(md5, Flag.Set, "hash"));
    Assert.True(Guard.TryValidateEncoding(new string('0', 40), Flag.Set, "hash", ref message));
  }

  [Fact]
  public void Base64_wants_groups_of_four_and_at_most_two_pads()
  {
    // QUJD is one full group of four and QQ== pads to four. QQ= is three characters, Q=== carries
    // three pads, QU=D puts a pad before data, and * is outside the alphabet. Empty and null are
    // both false.
    Assert.True(Guard.IsBase64String("QUJD"));
    Assert.True(Guard.IsBase64String("QQ=="));
    Assert.False(Guard.IsBase64String("QQ="));
    Assert.False(Guard.IsBase64String("Q==="));
    Assert.False(Guard.IsBase64String("QU=D"));
    Assert.False(Guard.IsBase64String("QUJ*"));
    Assert.False(Guard.IsBase64String(string.Empty));
    Assert.False(Guard.IsBase64String(null));
    Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotBase64("QQ=", "text"));
  }

  [Fact]
  public void File_checks_on_a_real_file_and_folder()
  {
    // A fresh GUID folder avoids clashing with other runs. Writing ASCII makes the file's bytes
    // exactly abc, so its digest is fixed.
    string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(folder);
    string file = Path.Combine(folder, "data.txt");
    File.WriteAllText(file, "abc", Encoding.ASCII);
    try
    {
      Assert.True(Guard.IsValidFileName("data.txt"));
      // A slash is not allowed inside a file name.
      Assert.False(Guard.IsValidFileName("a/b"));
      string message = null;
      Assert.False(Guard.TryValidateFileName(null, "name", ref message));
      Assert.Throws<ArgumentException>(() => Guard.ThrowIfInvalidFileName(string.Empty, "name"));

      // A folder path throws ArgumentException, while a path that does not exist throws
      // FileNotFoundException.
      Guard.ThrowIfNotExistingFile(file, "file");
      Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotExistingFile(folder, "file"));
      Assert.Throws<FileNotFoundException>(() => Guard.ThrowIfNotExistingFile(file + ".missing", "file"));

      // The file holds "abc", whose MD5 is known.
      Guard.ThrowIfNameMismatch(file, "900150983cd24fb0d6963f7d28e17f72");
      // Zeros of the right length fail. The upper-case form of the correct digest also fails, so
      // the comparison is case-sensitive against lower-case hex.
      Assert.Throws<ArgumentException>(() => Guard.ThrowIfNameMismatch(file, new string('0', 32)));
      Assert.Throws<ArgumentException>(() => Guard.ThrowIfNameMismatch(file, "900150983CD24FB0D6963F7D28E17F72"));

      // The path pattern is a hidden string: only what does not rest on it is asserted.
      Assert.False(Guard.IsExistingDirectory(file));
      // A file path and null both give false rather than an exception.
      Assert.False(Guard.IsExistingDirectory(null));
      Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfInvalidPath(null, "path"));
      Assert.Throws<ArgumentException>(() => Guard.ThrowIfNotExistingDirectory(string.Empty, "path"));
    }
    finally
    {
      // The recursive delete removes the file with its folder even when an assertion has failed.
      Directory.Delete(folder, true);
    }
  }

  [Fact]
  public void Allocation_is_valid_only_within_the_available_memory()
  {
    // Requests are sized from the host's own free memory: half must pass and double must fail,
    // whatever the machine.
    long available = SystemHelper.GetAvailableMemory();
    Assert.True(available > 0);

    string message = null;
    Assert.True(Guard.TryCheckAllocation(available / 2, ref message));
    Assert.Equal(string.Empty, message);
    Assert.False(Guard.TryCheckAllocation(available * 2, ref message));
    Assert.NotEmpty(message);
    // Zero bytes is a valid request and a negative size throws ArgumentException. The Throw form
    // reports an over-large request with ApplicationException.
    Assert.True(Guard.IsAllocationValid(0));
    Assert.Throws<ApplicationException>(() => Guard.ThrowIfAllocationInvalid(available * 2));
    Assert.Throws<ArgumentException>(() => Guard.IsAllocationValid(-1));
  }
}
