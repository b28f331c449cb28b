// Stand-in for the hidden string store. It decodes nothing: each lookup gives back the id it was
// asked for, as invariant decimal text.
using System.Globalization;

internal static class k
{
  internal static string a(int id) => id.ToString(CultureInfo.InvariantCulture);
}

internal static class StringMessages
{
  internal static string Get(int id) => id.ToString(CultureInfo.InvariantCulture);
}
