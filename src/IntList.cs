/*
 * Appends ints to an array that starts at 16 slots and doubles when full; ToArray copies only the
 * filled prefix.
 */
using System;

internal class IntList
{
  private int[] items;
  private int count;

  public IntList() => this.items = new int[16];

  public int Count => this.count;

  public int this[int index] => this.items[index];

  public int Add(int value)
  {
    if (this.count == this.items.Length)
    {
      int[] grown = new int[this.count * 2];
      Array.Copy(this.items, 0, grown, 0, this.count);
      this.items = grown;
    }
    this.items[this.count] = value;
    // Returns the slot just filled, so the first Add returns 0.
    return this.count++;
  }

  public int[] ToArray()
  {
    int[] result = new int[this.count];
    Array.Copy(this.items, 0, result, 0, this.count);
    return result;
  }
}
