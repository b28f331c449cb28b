/*
 * Checks the inflater against input built in two ways. Compress takes DeflateStream output and
 * rewrites its block header into the inflater's own 4-bit form, while Stored builds stored blocks
 * by hand. Inflate passes a whole stream through DeflateUtil.CopyStream. The last two tests drive
 * DeflateUtil.Inflater directly through Read, SkipBytes and Drain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

public class DeflateUtilTests
{
  /// <summary>
  /// Compresses the text with DeflateStream into one final block, then rewrites its 3-bit header
  /// (final bit, 2-bit type: 1 fixed, 2 dynamic) as the inflater's 4-bit one (final bit, 3-bit
  /// type: 2 fixed, 5 dynamic), every later bit shifted by one.
  /// </summary>
  private static byte[] Compress(string text, out int type)
  {
    var compressed = new MemoryStream();
    using (var deflate = new DeflateStream(compressed, CompressionMode.Compress))
    {
      byte[] bytes = Encoding.ASCII.GetBytes(text);
      deflate.Write(bytes, 0, bytes.Length);
    }
    var bits = new List<bool>();
    foreach (byte value in compressed.ToArray())
      for (int bit = 0; bit < 8; ++bit)
        bits.Add((value >> bit & 1) != 0);
    // DeflateStream's first bit must be the final-block flag, because the rewritten header always
    // sets it.
    Assert.True(bits[0]);
    // Deflate's 2-bit type is read low bit first: bits[1] means fixed and bits[2] means dynamic.
    // These map to the inflater's 2 and 5, and any other type maps to 0.
    type = bits[1] ? 2 : bits[2] ? 5 : 0;
    // Header bits are written low bit first; for example, dynamic 5 gives true, true, false, true.
    var output = new List<bool> { true, (type & 1) != 0, (type & 2) != 0, (type & 4) != 0 };
    // Drops the old 3-bit header; every later bit, including the last byte's padding, moves one
    // place later.
    output.AddRange(bits.Skip(3));
    // Rounds up to whole bytes: 81 bits need 11 bytes.
    var result = new byte[(output.Count + 7) / 8];
    for (int index = 0; index < output.Count; ++index)
      if (output[index])
        result[index / 8] |= (byte) (1 << index % 8);
    return result;
  }

  /// <summary>A stored block: header byte, then the length XORed with 33561, then the bytes.</summary>
  private static byte[] Stored(string text, bool final)
  {
    byte[] bytes = Encoding.ASCII.GetBytes(text);
    // Only the low 16 bits are written, low byte first. For "abc", 3 ^ 33561 = 33562, which is
    // written as 0x1A then 0x83.
    int length = bytes.Length ^ 33561;
    // 7 and 6 differ only in the low bit, the final-block flag.
    return new byte[] { (byte) (final ? 7 : 6), (byte) length, (byte) (length >> 8) }.Concat(bytes).ToArray();
  }

  private static string Inflate(byte[] data) => Inflate(new MemoryStream(data));

  private static string Inflate(Stream source)
  {
    var output = new MemoryStream();
    DeflateUtil.CopyStream(source, output);
    return Encoding.ASCII.GetString(output.ToArray());
  }

  private static string Words(int count)
  {
    string[] words = { "split", "button", "menu", "click", "paint", "state", "border", "image", "glyph", "focus" };
    // The fixed seed makes the text, and so DeflateStream's choice of block type, the same on
    // every run.
    var random = new Random(7);
    var builder = new StringBuilder();
    for (int index = 0; index < count; ++index)
      builder.Append(words[random.Next(words.Length)]).Append(random.Next(3) == 0 ? ", " : " ");
    return builder.ToString();
  }

  /// <summary>A stream whose Read gives at most one byte a call.</summary>
  private sealed class OneByteStream : MemoryStream
  {
    public OneByteStream(byte[] data) : base(data) { }

    public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(1, count));
  }

  [Fact]
  public void Inflates_a_stored_block()
  {
    Assert.Equal("stored bytes", Inflate(Stored("stored bytes", true)));
    // One-byte reads make the inflater loop over short reads from its source.
    Assert.Equal("stored bytes", Inflate(new OneByteStream(Stored("stored bytes", true))));
  }

  [Fact]
  public void Inflates_a_fixed_block_with_back_references()
  {
    string text = "abcabcabcabcabc, hello hello hello";
    byte[] data = Compress(text, out int type);

    // The test depends on DeflateStream choosing a fixed block for this short, repetitive text.
    Assert.Equal(2, type);
    Assert.Equal(text, Inflate(data));
  }

  [Fact]
  public void Inflates_a_dynamic_block()
  {
    string text = Words(400);
    byte[] data = Compress(text, out int type);

    Assert.Equal(5, type);
    Assert.Equal(text, Inflate(data));
  }

  [Fact]
  public void Inflates_several_blocks_in_one_stream()
  {
    // Two non-final stored blocks are followed by a final compressed block, and the output must be
    // their texts joined in order.
    byte[] data = Stored("first, ", false).Concat(Stored("second, ", false)).Concat(Compress("third third third", out _)).ToArray();

    Assert.Equal("first, second, third third third", Inflate(data));
  }

  [Fact]
  public void Read_in_small_chunks_resumes_a_copy()
  {
    // A run of 600 'a's is longer than one match can copy (258 at most), and the 7-byte buffer
    // below cuts copies short, so later Read calls must resume them.
    string text = "x" + new string('a', 600) + Words(50);
    var inflater = new DeflateUtil.Inflater(new MemoryStream(Compress(text, out _)));
    var builder = new StringBuilder();
    var buffer = new byte[7];
    int read;
    while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
      builder.Append(Encoding.ASCII.GetString(buffer, 0, read));

    Assert.Equal(text, builder.ToString());
    // Once the stream has ended, Read keeps returning 0.
    Assert.Equal(0, inflater.Read(buffer, 0, buffer.Length));
  }

  [Fact]
  public void SkipBytes_is_true_only_when_every_byte_was_skipped_and_Drain_ends_the_stream()
  {
    byte[] data = Compress("0123456789" + Words(200), out _);
    var inflater = new DeflateUtil.Inflater(new MemoryStream(data));
    var buffer = new byte[4];

    // Skips "012345", so the next four bytes read are "6789".
    Assert.True(inflater.SkipBytes(6));
    Assert.Equal(4, inflater.Read(buffer, 0, 4));
    Assert.Equal("6789", Encoding.ASCII.GetString(buffer));
    inflater.Drain();
    Assert.Equal(0, inflater.Read(buffer, 0, 4));

    var shortInflater = new DeflateUtil.Inflater(new MemoryStream(Stored("abc", true)));
    // A 3-byte stored block cannot supply 4 bytes, so SkipBytes returns false.
    Assert.False(shortInflater.SkipBytes(4));
  }
}
