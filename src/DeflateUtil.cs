using System;
using System.IO;

/// <summary>
/// Inflates compressed streams.
/// </summary>
internal sealed class DeflateUtil
{
  /// <summary>
  /// Inflates the source stream into the destination stream.
  /// </summary>
  /// <param name="source">Compressed source stream.</param>
  /// <param name="destination">Destination stream.</param>
  public static void CopyStream(Stream source, Stream destination)
  {
    // Inflates in 4096-byte chunks until Read returns zero, which marks the end of the compressed
    // data.
    byte[] buffer = new byte[4096];
    Inflater inflater = new Inflater(source);
    int count;
    while ((count = inflater.Read(buffer, 0, buffer.Length)) > 0)
      destination.Write(buffer, 0, count);
  }

  /// <summary>
  /// Pull-based inflater: each Read resumes the current block, reading a new header whenever
  /// blockType is negative.
  /// </summary>
  public sealed class Inflater
  {
    private BitReader bitReader;
    private HuffmanTree tree;
    private bool isFinalBlock;
    private int storedRemaining;
    private long blockStart;
    private long blockEnd;
    private bool isEndOfStream;
    private int copyLength;
    private bool isEndOfBlock;

    /// <summary>
    /// Window of previously inflated bytes.
    /// </summary>
    private OutputWindow window = new OutputWindow(32769);

    /// <summary>
    /// Type of the current block, or -1 when a block header must be read.
    /// </summary>
    private int blockType = -1;

    /// <summary>
    /// Distance to copy from.
    /// </summary>
    private int copyDistance = -1;

    public Inflater(Stream stream) => this.bitReader = new BitReader(stream);

    public int Read(byte[] buffer, int offset, int count)
    {
      if (count == 0 || isEndOfStream)
        return 0;
      int total = 0;
      while (total < count)
      {
        // A failed header read means the final block was already consumed, so the stream is over.
        while (blockType < 0 && !isEndOfStream)
          isEndOfStream = !ReadBlockHeader();
        if (isEndOfStream)
          break;
        int read = InflateBlock(buffer, offset + total, count - total);
        // A zero result means the block is exhausted; resetting blockType forces the next header
        // read.
        if (read <= 0)
          blockType = -1;
        else
          total += read;
      }
      return total;
    }

    private bool ReadBlockHeader()
    {
      // No header is read after the final block, which ends the stream.
      if (isFinalBlock)
        return false;
      blockStart = bitReader.bitPosition;
      isFinalBlock = bitReader.ReadBits(1) > 0;
      blockType = bitReader.ReadBits(3);
      // Block type 3 holds raw bytes; the stream is realigned to a byte boundary before the 16-bit
      // length field.
      if (blockType == 3)
      {
        bitReader.AlignToByte();
        // The length is stored XORed with a fixed mask, so it is XORed again here to recover it.
        storedRemaining = bitReader.ReadBits(16) ^ 33561;
        tree = null;
        // Marked as ended so the Huffman path in InflateBlock never runs for raw blocks.
        isEndOfBlock = true;
      }
      else if (blockType == 2)
      {
        storedRemaining = 0;
        // Type 2 uses the shared fixed trees, so no tables are read from the stream.
        tree = DeflateTables.FixedTrees;
        isEndOfBlock = false;
      }
      else if (blockType == 5)
      {
        CodeLength[] literalLengths;
        CodeLength[] distanceLengths;
        this.ReadDynamicTables(bitReader, out literalLengths, out distanceLengths);
        storedRemaining = 0;
        // Type 5 builds per-block trees from the code lengths that were just read.
        tree = DeflateTables.BuildTrees(literalLengths, distanceLengths);
        isEndOfBlock = false;
      }
      blockEnd = bitReader.bitPosition;
      return true;
    }

    private int InflateBlock(byte[] buffer, int offset, int count)
    {
      int start = offset;
      if (blockType == 3)
      {
        // Raw bytes also go into the window so later copies can refer back to them.
        if (storedRemaining > 0)
        {
          int length = bitReader.ReadBytes(buffer, offset, Math.Min(count, storedRemaining));
          window.WriteBytes(buffer, offset, length);
          storedRemaining -= length;
          offset += length;
        }
      }
      else if (!isEndOfBlock)
      {
        // Finishes a copy left over from the previous Read whose buffer filled before the copy was
        // done.
        if (copyLength > 0)
          this.CopyFromWindow(buffer, ref offset, ref count);
        while (count > 0)
        {
          int symbol = DecodeSymbol(bitReader, tree.LiteralRoot);
          // Symbol 256 ends the block; Read then moves on to the next header.
          isEndOfBlock = symbol == 256;
          if (isEndOfBlock)
            break;
          if (symbol < 256)
          {
            buffer[offset++] = (byte) symbol;
            window.WriteByte((byte) symbol);
            count--;
          }
          else if (symbol <= 285)
          {
            int length = DecodeLength(bitReader, symbol);
            int distance = DecodeDistance(bitReader, tree.DistanceRoot);
            copyDistance = distance;
            copyLength = length;
            this.CopyFromWindow(buffer, ref offset, ref count);
          }
        }
      }
      blockEnd = bitReader.bitPosition;
      return offset - start;
    }

    /// <summary>
    /// Copies up to count bytes of the pending match; any remainder stays in copyLength for the
    /// next call.
    /// </summary>
    private void CopyFromWindow(byte[] buffer, ref int offset, ref int count)
    {
      int length = Math.Min(copyLength, count);
      // When distance is shorter than length the source overlaps the output, so the last distance
      // bytes repeat. For example, distance 2 with length 5 over "ab" yields "ababa".
      byte[] bytes = this.window.GetLastBytes(this.copyDistance, Math.Min(length, this.copyDistance));
      count -= length;
      copyLength -= length;
      while (length > bytes.Length)
      {
        Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        offset += bytes.Length;
        length -= bytes.Length;
        this.window.WriteBytes(bytes, 0, bytes.Length);
      }
      Array.Copy(bytes, 0, buffer, offset, length);
      offset += length;
      this.window.WriteBytes(bytes, 0, length);
    }

    public bool SkipBytes(int count)
    {
      byte[] buffer = new byte[1024];
      while (count > 0)
      {
        int read = this.Read(buffer, 0, Math.Min(1024, count));
        if (read <= 0)
          break;
        count -= read;
      }
      // True only when every requested byte was consumed before the end of the stream.
      return count <= 0;
    }

    public void Drain()
    {
      byte[] buffer = new byte[1024];
      while (this.Read(buffer, 0, 1024) > 0)
        ;
    }

    private static int DecodeSymbol(BitReader reader, HuffmanNode node)
    {
      // Walks one bit per level: bit 1 goes Right, bit 0 goes Left, until a leaf is reached.
      while (node != null && !node.IsLeaf)
        node = reader.ReadBits(1) > 0 ? node.Right : node.Left;
      return node.Symbol;
    }

    private static int DecodeLength(BitReader reader, int symbol)
    {
      int baseLength;
      int extraBits;
      DeflateTables.GetLengthBase(symbol, out baseLength, out extraBits);
      if (extraBits > 0)
        return baseLength + reader.ReadBits(extraBits);
      return baseLength;
    }

    private static int DecodeDistance(BitReader reader, HuffmanNode root)
    {
      int code = DecodeSymbol(reader, root);
      int baseDistance = DeflateTables.DistanceBases[code];
      int extraBits = DeflateTables.DistanceExtraBits[code];
      if (extraBits <= 0)
        return baseDistance;
      return baseDistance + reader.ReadBits(extraBits);
    }

    private void ReadDynamicTables(BitReader reader, out CodeLength[] literalLengths, out CodeLength[] distanceLengths)
    {
      // Header counts are biased: 257 to 288 literal codes, 1 to 32 distance codes, and 4 to 19
      // code-length codes.
      int literalCount = reader.ReadBits(5) + 257;
      int distanceCount = reader.ReadBits(5) + 1;
      int codeLengthCount = reader.ReadBits(4) + 4;
      int[] order = DeflateTables.CodeLengthOrder;
      int[] codeLengthLengths = new int[19];
      // Code-length lengths arrive in the permuted order from DeflateTables.CodeLengthOrder; unsent
      // entries stay 0.
      for (int index = 0; index < codeLengthCount; ++index)
        codeLengthLengths[order[index]] = reader.ReadBits(3);
      CodeLength[] codeLengths = DeflateTables.ToCodeLengths(codeLengthLengths);
      HuffmanNode codeLengthRoot = DeflateTables.BuildTree(codeLengths);
      // Literal and distance lengths are read as one run, because repeat codes may cross the
      // boundary between them.
      int[] lengths = ReadCodeLengths(reader, codeLengthRoot, literalCount + distanceCount);
      literalLengths = new CodeLength[literalCount];
      for (int index = 0; index < literalCount; ++index)
        literalLengths[index].Length = lengths[index];
      DeflateTables.AssignSymbols(literalLengths);
      distanceLengths = new CodeLength[distanceCount];
      for (int index = 0; index < distanceCount; ++index)
        distanceLengths[index].Length = lengths[index + literalCount];
      DeflateTables.AssignSymbols(distanceLengths);
    }

    private static int[] ReadCodeLengths(BitReader reader, HuffmanNode root, int count)
    {
      int[] lengths = new int[count];
      int index = 0;
      while (index < count)
      {
        int symbol = DecodeSymbol(reader, root);
        if (symbol < 16)
        {
          lengths[index] = symbol;
        }
        else if (symbol == 16)
        {
          // Symbol 16 repeats the previous length 3 to 6 times. It reads index - 1, so it requires
          // at least one earlier length.
          int repeat = reader.ReadBits(2) + 3;
          for (int offset = 0; offset < repeat; ++offset)
            lengths[index + offset] = lengths[index - 1];
          // Subtracts one because the shared ++index at the bottom of the loop adds it back.
          index += repeat - 1;
        }
        else if (symbol == 17)
        {
          // Symbols 17 (3 to 10) and 18 (11 to 138) are zero runs; they only advance, since the
          // array starts zeroed.
          int repeat = reader.ReadBits(3) + 3;
          index += repeat - 1;
        }
        else if (symbol == 18)
        {
          int repeat = reader.ReadBits(7) + 11;
          index += repeat - 1;
        }
        ++index;
      }
      return lengths;
    }
  }

  /// <summary>A bit reader.</summary>
  private sealed class BitReader
  {
    /// <summary>The bits buffered.</summary>
    private uint bitBuffer;

    /// <summary>The number of buffered bits already consumed.</summary>
    private int bitsUsed;

    /// <summary>The number of bits in the buffer.</summary>
    private int bitCount;
    private Stream stream;

    /// <summary>The number of bits consumed from the stream.</summary>
    internal long bitPosition;

    /// <summary>
    /// Initializes a new instance of the <see cref="BitReader"/> class.
    /// </summary>
    /// <param name="stream">The stream to which this bit reader is bound.</param>
    internal BitReader(Stream stream) => this.stream = stream;

    /// <summary>
    /// Reads in the given number of bits and returns them.
    /// </summary>
    internal int ReadBits(int count)
    {
      this.bitPosition += count;
      // Only the bits not yet buffered are fetched, eight at a time, appended above the existing
      // bits in LSB-first order.
      int needed = count - (this.bitCount - this.bitsUsed);
      while (needed > 0)
      {
        this.bitBuffer |= checked ((uint) this.stream.ReadByte()) << this.bitCount;
        this.bitCount += 8;
        needed -= 8;
      }
      // Masks the low count bits; for example, count 3 gives mask 0b111.
      int value = (int) (this.bitBuffer >> this.bitsUsed) & (1 << count) - 1;
      this.bitsUsed += count;
      if (this.bitCount == this.bitsUsed)
      {
        this.bitsUsed = this.bitCount = 0;
        this.bitBuffer = 0U;
      }
      else if (this.bitsUsed >= 8)
      {
        this.bitBuffer >>= this.bitsUsed;
        this.bitCount -= this.bitsUsed;
        this.bitsUsed = 0;
      }
      return value;
    }

    /// <summary>
    /// Skips to the next byte boundary.
    /// </summary>
    internal void AlignToByte()
    {
      // Unread bits in the partial byte are counted as consumed so bitPosition stays consistent
      // after aligning.
      if (this.bitCount != this.bitsUsed)
        this.bitPosition += this.bitCount - this.bitsUsed;
      this.bitCount = this.bitsUsed = 0;
      this.bitBuffer = 0U;
    }

    /// <summary>
    /// Reads bytes from the backing stream and returns how many were read.
    /// </summary>
    internal int ReadBytes(byte[] buffer, int offset, int count)
    {
      // Reads again after a short read, until count bytes have come or the stream has ended.
      int read = 0, last;
      while (read < count && (last = this.stream.Read(buffer, offset + read, count - read)) > 0)
        read += last;
      // Advances by the bytes actually read, converted to bits.
      this.bitPosition += read << 3;
      return read;
    }
  }

  /// <summary>
  /// Circular byte cache for storing and copying previously inflated data.
  /// </summary>
  private sealed class OutputWindow
  {
    /// <summary>Byte array containing inflated data.</summary>
    private byte[] buffer;

    /// <summary>Current write index in the buffer.</summary>
    private int position;

    /// <summary>Size of the buffer.</summary>
    internal int bufferSize;

    /// <summary>Number of bytes inflated thus far.</summary>
    internal long totalWritten;

    /// <summary>
    /// Initializes a new instance of the <see cref="OutputWindow"/> class.
    /// </summary>
    internal OutputWindow(int size)
    {
      this.bufferSize = size;
      this.buffer = new byte[size];
    }

    /// <summary>
    /// Writes a byte to the buffer and updates the window and the written count.
    /// </summary>
    internal void WriteByte(byte value)
    {
      this.buffer[this.position++] = value;
      if (this.position >= this.bufferSize)
        this.position = 0;
      ++this.totalWritten;
    }

    /// <summary>
    /// Write a sequence of bytes copied from a buffer at the current end
    /// of the window.
    /// </summary>
    /// <param name="source">Buffer to read from.</param>
    /// <param name="offset">Index of first byte to copy.</param>
    /// <param name="count">Number of bytes to write.</param>
    /// <remarks>The length can be zero</remarks>
    internal void WriteBytes(byte[] source, int offset, int count)
    {
      this.totalWritten += count;
      if (count >= this.bufferSize)
      {
        // When a write is at least the window size, only its last bufferSize bytes are kept.
        Array.Copy(source, offset + count - this.bufferSize, this.buffer, 0, this.bufferSize);
        this.position = 0;
        return;
      }
      // A write past the end is split, with the second part wrapping to the start of the buffer.
      if (this.position + count > this.bufferSize)
      {
        int firstPart = this.bufferSize - this.position;
        int secondPart = this.position + count - this.bufferSize;
        Array.Copy(source, offset, this.buffer, this.position, firstPart);
        Array.Copy(source, offset + firstPart, this.buffer, 0, secondPart);
        this.position = secondPart;
        return;
      }
      Array.Copy(source, offset, this.buffer, this.position, count);
      this.position += count;
      if (this.position == this.bufferSize)
        this.position = 0;
    }

    /// <summary>
    /// Copies data from the buffer to a byte array.
    /// </summary>
    /// <param name="distance">Distance to copy from.</param>
    /// <param name="length">Number of bytes to copy.</param>
    internal byte[] GetLastBytes(int distance, int length)
    {
      byte[] result = new byte[length];
      if (this.position >= distance)
      {
        Array.Copy(this.buffer, this.position - distance, result, 0, length);
        return result;
      }
      // The source begins before the write position, so it is read from the tail of the buffer and
      // may continue at its start.
      int wrapped = distance - this.position;
      if (wrapped < length)
      {
        Array.Copy(this.buffer, this.bufferSize - wrapped, result, 0, wrapped);
        Array.Copy(this.buffer, 0, result, wrapped, length - wrapped);
      }
      else
        Array.Copy(this.buffer, this.bufferSize - wrapped, result, 0, length);
      return result;
    }
  }
}
