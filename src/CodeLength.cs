/// <summary>
/// Code length of a Huffman symbol.
/// </summary>
internal struct CodeLength
{
  /// <summary>
  /// Symbol and its Huffman code length, paired so lengths can be assigned per symbol.
  /// </summary>
  public int Symbol;
  public int Length;
}
