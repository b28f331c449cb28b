/// <summary>
/// Node of a Huffman tree.
/// </summary>
internal sealed class HuffmanNode
{
  /// <summary>
  /// True when the node is a leaf.
  /// </summary>
  internal bool IsLeaf;

  /// <summary>
  /// Symbol at leaf.
  /// </summary>
  internal ushort Symbol;

  /// <summary>
  /// Node if bit is 0.
  /// </summary>
  internal HuffmanNode Left;

  /// <summary>
  /// Node if bit is 1.
  /// </summary>
  internal HuffmanNode Right;
}
