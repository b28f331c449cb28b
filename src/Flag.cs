/// <summary>
/// Two-state marker whose default value, Unset, is the zero member.
/// </summary>
internal enum Flag
{
  Unset,
  Set,
}
