using System;

/// <summary>
/// Code tables of the inflater and the canonical Huffman trees built from code lengths.
/// </summary>
internal static class DeflateTables
{
  /// <summary>
  /// Order in which the lengths of the 19 code-length codes are sent.
  /// </summary>
  internal static readonly int[] CodeLengthOrder = new int[19]
  {
    16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15
  };

  /// <summary>
  /// Base distance of distance codes 0 to 29.
  /// </summary>
  internal static readonly int[] DistanceBases = new int[30]
  {
    1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537,
    2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
  };

  /// <summary>
  /// Extra bits of distance codes 0 to 29.
  /// </summary>
  internal static readonly int[] DistanceExtraBits = new int[30]
  {
    0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13
  };

  /// <summary>
  /// Trees of the fixed codes: literal/length codes 0-143 of length 8, 144-255 of 9, 256-279 of 7
  /// and 280-287 of 8; 30 distance codes of length 5.
  /// </summary>
  internal static readonly HuffmanTree FixedTrees = DeflateTables.BuildFixedTrees();

  /// <summary>
  /// Builds the literal and distance trees of a block from their code lengths.
  /// </summary>
  internal static HuffmanTree BuildTrees(CodeLength[] literalLengths, CodeLength[] distanceLengths)
  {
    return new HuffmanTree()
    {
      LiteralRoot = DeflateTables.BuildTree(literalLengths),
      DistanceRoot = DeflateTables.BuildTree(distanceLengths)
    };
  }

  /// <summary>
  /// Builds the canonical Huffman tree for the code lengths; a length of 0 leaves the symbol out.
  /// Codes of one length are given in symbol order, and each is walked from its top bit, 0 to the
  /// Left and 1 to the Right.
  /// </summary>
  internal static HuffmanNode BuildTree(CodeLength[] codes)
  {
    int maxLength = 0;
    foreach (CodeLength code in codes)
      maxLength = Math.Max(maxLength, code.Length);
    int[] lengthCounts = new int[maxLength + 1];
    foreach (CodeLength code in codes)
      ++lengthCounts[code.Length];
    lengthCounts[0] = 0;
    // The first code of each length follows the last code of the length below, shifted left by one.
    int[] nextCode = new int[maxLength + 1];
    for (int length = 1, value = 0; length <= maxLength; ++length)
    {
      value = value + lengthCounts[length - 1] << 1;
      nextCode[length] = value;
    }
    HuffmanNode root = new HuffmanNode();
    foreach (CodeLength code in codes)
    {
      if (code.Length == 0)
        continue;
      int value = nextCode[code.Length]++;
      HuffmanNode node = root;
      for (int bit = code.Length - 1; bit >= 0; --bit)
      {
        if ((value >> bit & 1) == 0)
          node = node.Left ?? (node.Left = new HuffmanNode());
        else
          node = node.Right ?? (node.Right = new HuffmanNode());
      }
      node.IsLeaf = true;
      node.Symbol = (ushort) code.Symbol;
    }
    return root;
  }

  /// <summary>
  /// Pairs each length with its index as the symbol.
  /// </summary>
  internal static CodeLength[] ToCodeLengths(int[] lengths)
  {
    CodeLength[] codes = new CodeLength[lengths.Length];
    for (int index = 0; index < lengths.Length; ++index)
      codes[index].Length = lengths[index];
    DeflateTables.AssignSymbols(codes);
    return codes;
  }

  /// <summary>
  /// Sets each entry's symbol to its index.
  /// </summary>
  internal static void AssignSymbols(CodeLength[] codes)
  {
    for (int index = 0; index < codes.Length; ++index)
      codes[index].Symbol = index;
  }

  /// <summary>
  /// Gives the base length and the extra bits of length symbols 257 to 285.
  /// </summary>
  internal static void GetLengthBase(int symbol, out int baseLength, out int extraBits)
  {
    if (symbol < 265)
    {
      // 257 to 264 are the lengths 3 to 10 with no extra bits.
      baseLength = symbol - 254;
      extraBits = 0;
    }
    else if (symbol == 285)
    {
      baseLength = 258;
      extraBits = 0;
    }
    else
    {
      // Each group of four symbols from 265 on has one more extra bit, and its bases step by
      // 2^extraBits: 265 to 268 give 11, 13, 15, 17 with 1 bit, up to 281 to 284 with 5 bits.
      extraBits = (symbol - 261) / 4;
      baseLength = (4 + (symbol - 265) % 4 << extraBits) + 3;
    }
  }

  private static HuffmanTree BuildFixedTrees()
  {
    int[] literalLengths = new int[288];
    for (int symbol = 0; symbol < literalLengths.Length; ++symbol)
      literalLengths[symbol] = symbol < 144 ? 8 : symbol < 256 ? 9 : symbol < 280 ? 7 : 8;
    int[] distanceLengths = new int[30];
    for (int symbol = 0; symbol < distanceLengths.Length; ++symbol)
      distanceLengths[symbol] = 5;
    return DeflateTables.BuildTrees(DeflateTables.ToCodeLengths(literalLengths), DeflateTables.ToCodeLengths(distanceLengths));
  }
}
