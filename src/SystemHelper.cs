using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.VisualBasic.Devices;

/// <summary>
/// File and memory queries of the running system.
/// </summary>
internal static class SystemHelper
{
  /// <summary>
  /// Computes the MD5 hash of a file's bytes.
  /// </summary>
  /// <param name="filePath">Path of the file.</param>
  /// <param name="hash">The hash as 32 lower-case hex digits without separators.</param>
  /// <returns>False when the file cannot be read.</returns>
  internal static bool TryGetFileHash(string filePath, ref string hash)
  {
    byte[] digest;
    try
    {
      using (Stream stream = File.OpenRead(filePath))
      using (HashAlgorithm algorithm = HashUtil.CreateHashAlgorithm(Flag.Unset))
        digest = algorithm.ComputeHash(stream);
    }
    catch (IOException)
    {
      return false;
    }
    catch (UnauthorizedAccessException)
    {
      return false;
    }

    var builder = new StringBuilder(digest.Length * 2);
    foreach (byte value in digest)
      builder.Append(value.ToString("x2", CultureInfo.InvariantCulture));
    hash = builder.ToString();
    return true;
  }

  /// <summary>
  /// Returns the available physical memory in bytes.
  /// </summary>
  internal static long GetAvailableMemory() => (long) new ComputerInfo().AvailablePhysicalMemory;
}
