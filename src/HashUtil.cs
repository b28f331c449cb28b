using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections.ObjectModel;
using System.Globalization;
using ComponentOwl.BetterSplitButton.Collections;

/// <summary>
/// Hashing and string helpers.
/// </summary>
internal static class HashUtil
{
    #region PublicMethods

    /// <summary>
    /// Hash using a <see cref="HashAlgorithm"/>.
    /// </summary>
    /// <param name="text">
    /// Source.
    /// </param>
    /// <param name="algorithm">
    /// <see cref="HashAlgorithm"/> type.
    /// </param>
    /// <returns>
    /// Hash.
    /// </returns>
    public static string HashText(string text, Flag algorithm)
    {
        // The digest is lowercase hex without separators, so MD5 gives 32 characters and SHA-1
        // gives 40.
        return ToHexString(ComputeHash(text, algorithm));
    }

    /// <summary>
    /// Convert a <see cref="string"/> to an <see cref="Int64"/> value.
    /// </summary>
    /// <param name="text">
    /// Value.
    /// </param>
    /// <returns>
    /// Converted value.
    /// </returns>
    public static long HashToInt64(string text)
    {
        Guard.ThrowIfNull(text, k.a(24561));
        // Only the first 8 of the 16 MD5 bytes are read, so distinct texts can map to the same
        // value. Byte order follows the machine's endianness.
        return BitConverter.ToInt64(HashUtil.ComputeHash(text, Flag.Unset), 0);
    }

    /// <summary>
    /// Convert a <see cref="string"/> to a <see cref="Decimal"/> value.
    /// </summary>
    /// <param name="text">
    /// Value.
    /// </param>
    /// <returns>
    /// Converted value.
    /// </returns>
    public static decimal HashToDecimal(string text)
    {
        Guard.ThrowIfNull(text, k.a(24561));
        // The unsigned read keeps the result non-negative, from 0 to 18446744073709551615.
        // Converting ulong to decimal loses nothing.
        return BitConverter.ToUInt64(HashUtil.ComputeHash(text, Flag.Unset), 0);
    }

    /// <summary>
    /// Hash using a <see cref="HashAlgorithm"/>.
    /// </summary>
    /// <param name="text">
    /// Source.
    /// </param>
    /// <param name="algorithm">
    /// <see cref="HashAlgorithm"/> type.
    /// </param>
    /// <returns>
    /// Hash.
    /// </returns>
    public static byte[] ComputeHash(string text, Flag algorithm)
    {
        HashAlgorithm hash = CreateHashAlgorithm(algorithm);
        byte[] result;

        // UTF-8 gives ASCII text the same bytes as ASCII encoding, and every other character
        // bytes of its own, so texts that differ only in those characters hash apart.
        result = hash.ComputeHash(Encoding.UTF8.GetBytes(text));
        // Clear releases the algorithm's resources once the digest has been taken. The returned
        // array is its own copy and stays valid.
        hash.Clear();

        return result;
    }

    /// <summary>
    /// Convert a byte array to a string.
    /// </summary>
    /// <param name="bytes">
    /// Byte array to convert.
    /// </param>
    /// <returns>
    /// String value.
    /// </returns>
    public static string ToHexString(byte[] bytes)
    {
        // Empty input throws here instead of returning an empty string.
        Guard.ThrowIfEmptyCollection(bytes, k.a(24235));
        // BitConverter.ToString yields pairs joined by a separator, e.g. "0A-FF". Removing the
        // separator and lowering the case gives "0aff".
        return BitConverter.ToString(bytes).Replace(k.a(24241), string.Empty).ToLowerInvariant();
    }

    /// <summary>
    /// Convert a string to a new byte array.
    /// </summary>
    /// <param name="text">
    /// String value to convert.
    /// </param>
    /// <returns>
    /// Converted bytes.
    /// </returns>
    public static byte[] HexToBytes(string text)
    {
        Guard.ThrowIfNull(text, k.a(24243));
        // The byte count is half the text length rounded down. With an odd length, the last
        // character is never parsed.
        var length = text.Length >> 1;
        Guard.ThrowIfNotHexDigits(text, length, k.a(24243));

        // Upper-casing before parsing is not required by the HexNumber style, which accepts both
        // cases. The value decoded is the same either way.
        text = text.ToUpperInvariant();
        var buffer = new byte[length];

        for (int index = 0; index < length; index++)
        {
            // Each byte comes from the two characters at position 2*index, e.g. "0aff" becomes {
            // 0x0A, 0xFF }.
            buffer[index] = byte.Parse(text.Substring(index << 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        return buffer;
    }

    /// <summary>
    /// Make a key.
    /// </summary>
    /// <param name="names">
    /// Key collection.
    /// </param>
    /// <param name="name">
    /// Name key.
    /// </param>
    /// <param name="parent">
    /// Name parent.
    /// </param>
    /// <param name="caseSensitive">
    /// Distinguish between upper, lower case.
    /// </param>
    /// <returns>
    /// Key.
    /// </returns>
    public static string GenerateUniqueName(ReadOnlyCollection<string> names, string name, string parent, bool caseSensitive)
    {
        bool unchanged = false;
        return GenerateUniqueNameWithFlag(names, name, parent, caseSensitive, ref unchanged);
    }

    /// <summary>
    /// Make a key.
    /// </summary>
    /// <param name="names">
    /// Key collection.
    /// </param>
    /// <param name="name">
    /// Name key.
    /// </param>
    /// <param name="parent">
    /// Name parent.
    /// </param>
    /// <param name="caseSensitive">
    /// Distinguish between upper, lower case.
    /// </param>
    /// <param name="unchanged">
    /// True if the key needed no number.
    /// </param>
    /// <returns>
    /// Key.
    /// </returns>
    public static string GenerateUniqueNameWithFlag(ReadOnlyCollection<string> names, string name, string parent, bool caseSensitive, ref bool unchanged)
    {
        Guard.ThrowIfNull(names, k.a(24247));
        Guard.ThrowIfNull(name, k.a(24253));
        Guard.ThrowIfNull(parent, k.a(24132));

        // The comparison runs against normalized copies: uppercase when case-insensitive. The
        // caller's spelling of name and parent is kept in the returned value.
        Set<string> set = new Set<string>();
        string key;
        string parentKey;

        if (caseSensitive)
        {
            foreach (string item in names)
            {
                set.Add(item);
            }

            key = name;
            parentKey = parent;
        }
        else
        {
            foreach (string item in names)
            {
                set.Add(item.ToUpperInvariant());
            }

            key = name.ToUpperInvariant();
            parentKey = parent.ToUpperInvariant();
        }

        string buffer;

        // The first try uses no number. It succeeds only if the plain formatted name is free.
        buffer = string.Format(k.a(24139), key, parentKey);
        if (!set.Contains(buffer))
        {
            unchanged = true;
            // The result is rebuilt from the original name and parent, so case folding never leaks
            // into the returned key.
            buffer = string.Format(k.a(24139), name, parent);
        }
        else
        {
            unchanged = false;
            // Numbering starts at 1 and takes the first free slot. The loop ends because the set
            // is finite, so at most names.Count + 1 tries are made.
            for (int number = 1; ; number++)
            {
                buffer = string.Format(k.a(24146), key, number, parentKey);
                if (!set.Contains(buffer))
                {
                    buffer = string.Format(k.a(24146), name, number, parent);
                    break;
                }
            }
        }

        return buffer;
    }

    /// <summary>
    /// Convert a <see cref="string"/> to uppercase format.
    /// </summary>
    /// <param name="text">
    /// Source.
    /// </param>
    /// <returns>
    /// Converted.
    /// </returns>
    public static string TrimToUpper(string text)
    {
        Guard.ThrowIfNull(text, k.a(24561));
        return text.Trim().ToUpperInvariant();
    }

    /// <summary>
    /// Remove diacritics from a <see cref="string"/>.
    /// </summary>
    /// <param name="text">
    /// Value.
    /// </param>
    /// <returns>
    /// Converted value.
    /// </returns>
    public static string RemoveDiacritics(string text)
    {
        Guard.ThrowIfNull(text, k.a(24561));

        // FormD splits precomposed letters into a base letter plus combining marks, e.g. "é"
        // becomes "e" followed by U+0301. The marks are then dropped below.
        var normalized = text.Normalize(NormalizationForm.FormD);

        var builder = new StringBuilder();
        for (int index = 0; index < normalized.Length; index++)
        {
            char character = normalized[index];
            UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(character);
            // Only NonSpacingMark is removed. Spacing and enclosing marks, and letters with no
            // decomposition such as "ø", remain.
            if (category != UnicodeCategory.NonSpacingMark)
            {
                builder.Append(character);
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Remove spaces from a <see cref="string"/>.
    /// </summary>
    /// <param name="text">
    /// Source.
    /// </param>
    /// <returns>
    /// Removed.
    /// </returns>
    public static string RemoveWhitespace(string text)
    {
        Guard.ThrowIfNull(text, k.a(24561));
        for (int index = 0; index < text.Length; index++)
        {
            if (char.IsWhiteSpace(text, index))
            {
                // Removing shifts the following characters left. Stepping index back re-examines
                // the character that moved into this position.
                text = text.Remove(index, 1);
                index--;
            }
        }

        return text;
    }
    #endregion

    #region InternalMethods

    /// <summary>
    /// Create an instance from a <see cref="Flag"/> value.
    /// </summary>
    /// <param name="algorithm">
    /// Name.
    /// </param>
    /// <returns>
    /// Created instance.
    /// </returns>
    internal static HashAlgorithm CreateHashAlgorithm(Flag algorithm)
    {
        HashAlgorithm hash;

        switch (algorithm)
        {
            case Flag.Unset:
                hash = MD5.Create();
                break;

            case Flag.Set:
                hash = SHA1.Create();
                break;

            default:
                throw new ApplicationException(k.a(24156));
        }

        // Creation already yields an initialized instance. This call resets state and has no
        // effect on a fresh one.
        hash.Initialize();
        return hash;
    }

    /// <summary>
    /// Get hash length.
    /// </summary>
    /// <param name="algorithm">
    /// Name function.
    /// </param>
    /// <returns>
    /// Bytes length.
    /// </returns>
    internal static int GetHashSize(Flag algorithm)
    {
        // The sizes match the digest lengths in bytes: MD5 is 16 and SHA-1 is 20. They must stay
        // in step with CreateHashAlgorithm.
        switch (algorithm)
        {
            case Flag.Unset:
                return 16;

            case Flag.Set:
                return 20;

            default:
                throw new ApplicationException(k.a(24156));
        }
    }
#endregion
}
