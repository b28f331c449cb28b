/// <summary>
/// Literal and distance Huffman trees of a block.
/// </summary>
internal sealed class HuffmanTree
{
  /// <summary>
  /// Root of literal tree.
  /// </summary>
  internal HuffmanNode LiteralRoot;

  /// <summary>
  /// Root of distance tree.
  /// </summary>
  internal HuffmanNode DistanceRoot;
}
