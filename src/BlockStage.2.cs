/// <summary>
/// Stages in the order they are declared: Initial, Header, Data, Tables, Copy, Done.
/// </summary>
internal enum BlockStage
{
  Initial,
  Header,
  Data,
  Tables,
  Copy,
  Done,
}
