using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ComponentOwl.BetterSplitButton.Collections;

/// <summary>
/// Contains methods to check the validity of arguments, strings, paths and values.
/// </summary>
internal static class Guard
{
	#region Private constant fields

	/// <summary>
	/// The memory in bytes that must remain available beyond a requested allocation.
	/// </summary>
	private const long ReservedMemory = 16 * 1024 * 1024;

	/// <summary>
	/// The padding character of base64 strings.
	/// </summary>
	private const char Equal = '=';

	/// <summary>
	/// The regular expression pattern used to match a path with an optional directory part and an optional extension.
	/// </summary>
	private const string HostFilename = @"^(?<1>.*[\\/])(?<2>.+)\.(?<3>.+)?$|^(?<1>.*[\\/])(?<2>.+)$|^(?<2>.+)\.(?<3>.+)?$|^(?<2>.+)$";

	/// <summary>
	/// The regular expression pattern used to match a URI.
	/// </summary>
	private const string Uri = @"(([a-zA-Z][0-9a-zA-Z+\-\.]*:)?/{0,2}[0-9a-zA-Z;/?:@&=+$\.\-_!~*'()%]+)?(#[0-9a-zA-Z;/?:@&=+$\.\-_!~*'()%]+)?";

	/// <summary>
	/// The regular expression pattern used to match an e-mail address.
	/// </summary>
	private const string EmailAddress = @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?";

	#endregion

	#region Private static fields

	private static readonly Set<char> InvalidFileNameChars;
	private static readonly Set<char> Base64Chars;

	#endregion

	#region Private static constructors

	static Guard()
	{
		// Only the 64 alphabet characters are listed. Padding '=' is absent because IsBase64String
		// trims it before checking characters, so an '=' anywhere but the end fails.
		Base64Chars = new Set<char>
		{
			'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z',
			'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z',
			'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '+', '/',
		};

		// Filled from Path.GetInvalidFileNameChars, not GetInvalidPathChars, so directory
		// separators also count as invalid here. The set therefore suits bare file names, not full
		// paths.
		InvalidFileNameChars = new Set<char>();

		foreach (var invalidFileNameChar in Path.GetInvalidFileNameChars())
		{
			InvalidFileNameChars.Add(invalidFileNameChar);
		}
	}

	#endregion

	#region Public static methods

	/// <summary>
	/// Checks whether a <see cref="bool"/> value equals the expected value. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="actual">The tested <see cref="bool"/> value.</param>
	/// <param name="expected">The expected <see cref="bool"/> value.</param>
	/// <param name="variableName">The name of the tested <see cref="bool"/> variable.</param>
	public static void ThrowIfMismatchNoMessage(bool actual, bool expected, string variableName)
	{
		ThrowIfMismatch(actual, expected, variableName, string.Empty);
	}

	/// <summary>
	/// Checks whether a <see cref="bool"/> value equals the expected value. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="actual">The tested <see cref="bool"/> value.</param>
	/// <param name="expected">The expected <see cref="bool"/> value.</param>
	/// <param name="variableName">The name of the tested <see cref="bool"/> variable.</param>
	/// <param name="precondition">The precondition that will be prepended to the error message.</param>
	/// <exception cref="ArgumentException">Thrown if <paramref name="actual"/> isn't equal to <paramref name="expected"/>.</exception>
	public static void ThrowIfMismatch(bool actual, bool expected, string variableName, string precondition)
	{
		// precondition must be non-null because its Length is read. An empty string leaves the
		// message without a leading precondition line.
		if (actual != expected)
		{
			var message = new StringBuilder();

			// The error message might be prepended by a precondition.
			if (precondition.Length != 0)
			{
				message.AppendLine(precondition);
			}

			message.AppendFormat(StringMessages.Get(21990), variableName, expected);

			throw new ArgumentException(message.ToString());
		}
	}

	/// <summary>
	/// Throws an exception if the <see cref="bool"/> value is <see langword="true"/>.
	/// </summary>
	/// <param name="value">The tested <see cref="bool"/> value.</param>
	/// <param name="variableName">The name of the tested <see cref="bool"/> variable or property.</param>
	public static void ThrowIfTrue(bool value, string variableName)
	{
		ThrowIfTrueWithMessage(value, variableName, string.Empty);
	}

	/// <summary>
	/// Throws an exception if the <see cref="bool"/> value is <see langword="true"/>.
	/// </summary>
	/// <param name="value">The tested <see cref="bool"/> value.</param>
	/// <param name="variableName">The name of the tested <see cref="bool"/> variable or property.</param>
	/// <param name="precondition">A precondition that is part of the error message.</param>
	public static void ThrowIfTrueWithMessage(bool value, string variableName, string precondition)
	{
		ThrowIfMismatch(value, false, variableName, precondition);
	}

	/// <summary>
	/// Throws an exception if the <see cref="bool"/> value is <see langword="false"/>.
	/// </summary>
	/// <param name="value">The tested <see cref="bool"/> value.</param>
	/// <param name="variableName">The name of the tested <see cref="bool"/> variable or property.</param>
	public static void ThrowIfFalse(bool value, string variableName)
	{
		ThrowIfFalseWithMessage(value, variableName, string.Empty);
	}

	/// <summary>
	/// Throws an exception if the <see cref="bool"/> value is <see langword="false"/>.
	/// </summary>
	/// <param name="value">The tested <see cref="bool"/> value.</param>
	/// <param name="variableName">The name of the tested <see cref="bool"/> variable or property.</param>
	/// <param name="precondition">A precondition that is part of the error message.</param>
	public static void ThrowIfFalseWithMessage(bool value, string variableName, string precondition)
	{
		ThrowIfMismatch(value, true, variableName, precondition);
	}

	/// <summary>
	/// Checks whether the current state of an array is valid. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="array">The array variable itself or a public property that returns an array.</param>
	/// <param name="expectedRank">The expected number of dimensions of the array.</param>
	/// <param name="minLengths">A <see cref="Array"/> containing the minimum permitted length of every dimension.</param>
	/// <param name="maxLengths">A <see cref="Array"/> containing the maximum permitted length of every dimension.</param>
	/// <param name="variableName">The name of the tested array variable or property.</param>
	/// <exception cref="ArgumentNullException">Thrown if <paramref name="array"/> is <see langword="null"/>.</exception>
	/// <exception cref="ArgumentException">Thrown if the array is invalid.</exception>
	public static void ThrowIfInvalidArrayBounds(Array array, int expectedRank, int[] minLengths, int[] maxLengths, string variableName)
	{
		ThrowIfNull(array, variableName);

		// The rank is checked before the loop so GetLength is never asked for a dimension the
		// array lacks.
		if (array.Rank != expectedRank)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(22011), variableName));
		}

		// minLengths and maxLengths must each hold at least expectedRank entries; both bounds are
		// inclusive. For example, a 3x5 array with min {1,1} and max {3,4} fails on dimension 1.
		for (var dimension = 0; dimension < expectedRank; dimension++)
		{
			var dimensionLength = array.GetLength(dimension);

			if (dimensionLength < minLengths[dimension] || dimensionLength > maxLengths[dimension])
			{
				throw new ArgumentException(String.Format(StringMessages.Get(21938), variableName));
			}
		}
	}

	/// <summary>
	/// Checks whether the variable is a non-empty <see cref="ICollection{T}"/>.
	/// </summary>
	/// <typeparam name="TItem">The data type of the items in the <see cref="ICollection{T}"/>.</typeparam>
	/// <param name="collection">The <see cref="ICollection{T}"/> variable itself or a public property that returns an <see cref="ICollection{T}"/>.</param>
	/// <param name="variableName">The name of the tested variable or property.</param>
	/// <exception cref="ArgumentException">Thrown if the <see cref="ICollection{T}"/> is empty.</exception>
	public static void ThrowIfEmpty<TItem>(object collection, string variableName)
	{
		// ThrowIfNotOfType also rejects null, so a null collection raises ArgumentNullException
		// before Count is read.
		ThrowIfNotOfType(collection, typeof(ICollection<TItem>), variableName);

		if (((ICollection<TItem>)collection).Count == 0)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21883), variableName));
		}
	}

	/// <summary>
	/// Checks whether the variable is a non-empty <see cref="ICollection"/>.
	/// </summary>
	/// <param name="collection">The <see cref="ICollection"/> variable itself or a public property that returns an <see cref="ICollection"/>.</param>
	/// <param name="variableName">The name of the tested variable or property.</param>
	/// <exception cref="ArgumentException">Thrown if the <see cref="ICollection"/> is empty.</exception>
	public static void ThrowIfEmptyCollection(object collection, string variableName)
	{
		// Null is rejected here as well, so the cast below cannot fail.
		ThrowIfNotOfType(collection, typeof(ICollection), variableName);

		if (((ICollection)collection).Count == 0)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21883), variableName));
		}
	}

	/// <summary>
	/// Checks whether the <see cref="ICollection"/> variable has at least the desired minimum and not more than the desired maximum count of items.
	/// </summary>
	/// <param name="collection">The <see cref="ICollection"/> variable itself or a public property that returns an <see cref="ICollection"/>.</param>
	/// <param name="minCount">The minimum permitted count of items in the <see cref="ICollection"/>.</param>
	/// <param name="maxCount">The maximum permitted count of items in the <see cref="ICollection"/>.</param>
	/// <param name="variableName">The name of the tested <see cref="ICollection"/> variable or property.</param>
	/// <exception cref="ArgumentException">Thrown if the <see cref="ICollection"/> has fewer or more items than allowed.</exception>
	public static void ThrowIfCountOutOfRange(object collection, int minCount, int maxCount, string variableName)
	{
		ThrowIfNotOfType(collection, typeof(ICollection), variableName);

		var count = ((ICollection)collection).Count;

		// Both bounds are inclusive; minCount 0 with maxCount 0 accepts only an empty collection.
		if (count < minCount || count > maxCount)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21793), variableName, count, minCount, maxCount));
		}
	}

	/// <summary>
	/// Checks whether the <see cref="ICollection{T}"/> contains the item. Otherwise an exception is thrown.
	/// </summary>
	/// <typeparam name="TItem">The data type of the items in the <see cref="ICollection{T}"/>.</typeparam>
	/// <param name="collection">The collection to search.</param>
	/// <param name="item">The item to look for.</param>
	/// <param name="collectionName">The name of the collection variable.</param>
	/// <param name="itemName">The name of the item variable.</param>
	public static void ThrowIfNotContained<TItem>(ICollection<TItem> collection, TItem item, string collectionName, string itemName)
	{
		ThrowIfNull(collection, collectionName);
		// A boxed value type is never null, so this check only affects reference types.
		ThrowIfNull(item, itemName);

		if (!collection.Contains(item))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21759), collectionName, itemName));
		}
	}

	/// <summary>
	/// Checks whether the <see cref="Padding"/> variable is valid. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="value">The padding variable itself or a public property that returns a <see cref="Padding"/>.</param>
	/// <param name="variableName">The name of the tested <see cref="Padding"/> variable or property.</param>
	/// <exception cref="ArgumentException">Thrown if the <see cref="Padding"/> is invalid.</exception>
	public static void ThrowIfNegativePadding(Padding value, string variableName)
	{
		// Zero on any side is accepted; only negative values are rejected.
		if (value.Left < 0 || value.Top < 0 || value.Right < 0 || value.Bottom < 0)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21680), variableName, value));
		}
	}

	/// <summary>
	/// Checks whether the <see cref="Size"/> variable is valid. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="value">The <see cref="Size"/> variable itself or a public property that returns an <see cref="Size"/>.</param>
	/// <param name="variableName">The name of the tested <see cref="Size"/> variable or property.</param>
	/// <exception cref="ArgumentException">Thrown if the <see cref="Size"/> is smaller than allowed.</exception>
	public static void ThrowIfNegativeSize(Size value, string variableName)
	{
		if (value.Width < 0 || value.Height < 0)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21610), variableName, value));
		}
	}

	/// <summary>
	/// Checks whether the <see cref="Rectangle"/> variable is valid. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="value">The rectangle variable itself or a public property that returns an <see cref="Rectangle"/>.</param>
	/// <param name="variableName">The name of the tested <see cref="Rectangle"/> variable or property.</param>
	/// <exception cref="ArgumentException">Thrown if the <see cref="Rectangle"/> is invalid.</exception>
	public static void ThrowIfNegativeRectangle(Rectangle value, string variableName)
	{
		// Left and Top must be non-negative too, so a rectangle placed at negative coordinates is
		// rejected even with a positive size.
		if (value.Left < 0 || value.Top < 0 || value.Width < 0 || value.Height < 0)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21537), variableName, value));
		}
	}

	/// <summary>
	/// Checks whether two values are equal in terms of <see cref="object.Equals(object)"/>. Otherwise an exception is thrown.
	/// </summary>
	/// <typeparam name="TValue">The data type of the values.</typeparam>
	/// <param name="actual">The value to test.</param>
	/// <param name="other">The value to compare to.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	/// <param name="variableToCompareName">The name of the variable to compare the value to.</param>
	public static void ThrowIfNotEqual<TValue>(TValue actual, TValue other, string variableName, string variableToCompareName)
	{
		// Only actual must be non-null because Equals is called on it; other may be null.
		ThrowIfNull(actual, variableName);

		if (!actual.Equals(other))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(22509), variableName, variableToCompareName));
		}
	}

	/// <summary>
	/// Checks whether two values are not equal in terms of <see cref="object.Equals(object)"/>. Otherwise an exception is thrown.
	/// </summary>
	/// <typeparam name="TValue">The data type of the values.</typeparam>
	/// <param name="actual">The value to test.</param>
	/// <param name="other">The value to compare to.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	/// <param name="variableToCompareName">The name of the variable to compare the value to.</param>
	public static void ThrowIfEqual<TValue>(TValue actual, TValue other, string variableName, string variableToCompareName)
	{
		ThrowIfNull(actual, variableName);

		if (actual.Equals(other))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(22423), variableName, variableToCompareName));
		}
	}

	/// <summary>
	/// Checks whether the path points to an existing directory. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="path">The path to check.</param>
	/// <param name="variableName">The name of the <paramref name="path"/> variable.</param>
	/// <exception cref="ArgumentException">Thrown if the path points to a file.</exception>
	/// <exception cref="FileNotFoundException">Thrown if the directory doesn't exist.</exception>
	public static void ThrowIfNotExistingDirectory(string path, string variableName)
	{
		ThrowIfInvalidPath(path, variableName);

		// FileInfo.Attributes yields (FileAttributes)(-1) for a path that does not exist. That
		// value is excluded so a missing path reaches the Directory.Exists check below instead of
		// being reported as a file.
		var fileInfo = new FileInfo(path);

		// ReSharper disable once BitwiseOperatorOnEnumWithoutFlags
		if ((fileInfo.Attributes != (FileAttributes)(-1)) && (fileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(22341)));
		}

		// Reached for directories and for missing paths; a missing path raises
		// FileNotFoundException.
		if (!Directory.Exists(path))
		{
			throw new FileNotFoundException(String.Format(StringMessages.Get(22385), variableName));
		}
	}

	/// <summary>
	/// Checks whether the path points to an existing directory.
	/// </summary>
	/// <param name="path">The path to check.</param>
	/// <returns><see langword="true"/> if the directory exists, otherwise <see langword="false"/>.</returns>
	public static bool IsExistingDirectory(string path)
	{
		// Returns false instead of throwing for null or invalid paths, mirroring
		// ThrowIfNotExistingDirectory.
		var isValid = IsValidPath(path);

		if (!isValid)
		{
			return false;
		}

		var fileInfo = new FileInfo(path);

		// ReSharper disable once BitwiseOperatorOnEnumWithoutFlags
		if ((fileInfo.Attributes != (FileAttributes)(-1)) && (fileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
		{
			return false;
		}

		return Directory.Exists(path);
	}

	/// <summary>
	/// Checks whether the path points to an existing file. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="filePath">The file path to check.</param>
	/// <param name="variableName">The name of the <paramref name="filePath"/> variable.</param>
	/// <exception cref="ArgumentException">Thrown if the path points to a directory.</exception>
	/// <exception cref="FileNotFoundException">Thrown if the file doesn't exist.</exception>
	public static void ThrowIfNotExistingFile(string filePath, string variableName)
	{
		// The path is not validated first, so a null or malformed path makes the FileInfo
		// constructor throw its own exception.
		var fileInfo = new FileInfo(filePath);

		// ReSharper disable once BitwiseOperatorOnEnumWithoutFlags
		if ((fileInfo.Attributes != (FileAttributes)(-1)) && (fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(22297), variableName));
		}

		// Reached for plain files and for missing paths, because the -1 attribute value is
		// excluded above.
		if (!File.Exists(filePath))
		{
			throw new FileNotFoundException(String.Format(StringMessages.Get(22385), variableName));
		}
	}

	/// <summary>
	/// Checks whether the hash of an existing file matches the expected hash string. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="filePath">The path of the file.</param>
	/// <param name="expected">The expected hash string.</param>
	public static void ThrowIfNameMismatch(string filePath, string expected)
	{
		// The file must exist before hashing, and expected must have the length produced by
		// HashUtil for Flag.Unset.
		ThrowIfNotExistingFile(filePath, StringMessages.Get(22209));
		ThrowIfInvalidEncoding(expected, Flag.Unset, StringMessages.Get(22214));

		string actual = null;

		// Failure to compute the hash is an InvalidOperationException, which is kept apart from a
		// hash mismatch.
		if (!SystemHelper.TryGetFileHash(filePath, ref actual))
		{
			throw new InvalidOperationException(String.Format(StringMessages.Get(22219), filePath));
		}

		// The comparison is ordinal, so letter case must match exactly. ThrowIfInvalidEncoding has
		// already restricted expected to lower case hex.
		if (!actual.Equals(expected, StringComparison.Ordinal))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(22152), filePath, expected));
		}
	}

	/// <summary>
	/// Checks whether the file name is valid. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="fileName">The file name to check.</param>
	/// <param name="variableName">The name of the <paramref name="fileName"/> variable.</param>
	public static void ThrowIfInvalidFileName(string fileName, string variableName)
	{
		string message = null;

		if (!TryValidateFileName(fileName, variableName, ref message))
		{
			throw new ArgumentException(message);
		}
	}

	/// <summary>
	/// Checks whether the file name is valid.
	/// </summary>
	/// <param name="fileName">The file name to check.</param>
	/// <returns><see langword="true"/> if the file name is valid, otherwise <see langword="false"/>.</returns>
	public static bool IsValidFileName(string fileName)
	{
		string message = null;

		return TryValidateFileName(fileName, StringMessages.Get(22119), ref message);
	}

	/// <summary>
	/// Checks whether the file name is valid.
	/// </summary>
	/// <param name="fileName">The file name to check.</param>
	/// <param name="variableName">The name of the <paramref name="fileName"/> variable.</param>
	/// <param name="message">Returns the reason describing why the file name is invalid.</param>
	/// <returns><see langword="true"/> if the file name is valid, otherwise <see langword="false"/>.</returns>
	public static bool TryValidateFileName(string fileName, string variableName, ref string message)
	{
		try
		{
			// The catch also covers ArgumentNullException, which derives from ArgumentException. A
			// null name therefore returns false with a message instead of throwing.
			ThrowIfNullOrEmptyString(fileName, variableName);
		}
		catch (ArgumentException exception)
		{
			message = exception.Message;
			return false;
		}

		// The scan stops at the first invalid character, and only that character is reported.
		for (var i = 0; i < fileName.Length; i++)
		{
			if (InvalidFileNameChars.Contains(fileName[i]))
			{
				message = String.Format(StringMessages.Get(22128), variableName, fileName[i]);

				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Checks whether the path is valid. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="path">The path to check.</param>
	/// <param name="variableName">The name of the <paramref name="path"/> variable.</param>
	/// <exception cref="ArgumentException">Thrown if the path is invalid.</exception>
	public static void ThrowIfInvalidPath(string path, string variableName)
	{
		// Null or empty is reported with its own message before the pattern test, which would give
		// a less specific one.
		ThrowIfNullOrEmptyString(path, variableName);

		if (!IsValidPath(path))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(22059), variableName));
		}
	}

	/// <summary>
	/// Checks whether the path points to an existing file or directory. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="path">The path to check.</param>
	/// <param name="variableName">The name of the <paramref name="path"/> variable.</param>
	/// <exception cref="FileNotFoundException">Thrown if neither a file nor a directory exists at the path.</exception>
	public static void ThrowIfNotExistingFileOrDirectory(string path, string variableName)
	{
		ThrowIfInvalidPath(path, variableName);

		// No -1 check is made here. The value -1 has every bit set, including Directory, so a
		// missing path takes the Directory.Exists branch, which returns false.
		var fileInfo = new FileInfo(path);

		bool exists;

		// ReSharper disable once BitwiseOperatorOnEnumWithoutFlags
		if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
		{
			exists = Directory.Exists(path);
		}
		else
		{
			exists = File.Exists(path);
		}

		if (!exists)
		{
			throw new FileNotFoundException(String.Format(StringMessages.Get(22385), variableName));
		}
	}

	/// <summary>
	/// Checks whether the path points to an existing file or directory.
	/// </summary>
	/// <param name="path">The path to check.</param>
	/// <param name="variableName">The name of the <paramref name="path"/> variable.</param>
	/// <returns><see langword="true"/> if a file or directory exists at the path, otherwise <see langword="false"/>.</returns>
	public static bool ExistsAsFileOrDirectory(string path, string variableName)
	{
		var isValid = IsValidPath(path);

		if (!isValid)
		{
			return false;
		}

		var fileInfo = new FileInfo(path);

		// ReSharper disable once BitwiseOperatorOnEnumWithoutFlags
		if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
		{
			return Directory.Exists(path);
		}

		return File.Exists(path);
	}

	/// <summary>
	/// Checks whether the path is valid.
	/// </summary>
	/// <param name="path">The path to check.</param>
	/// <returns><see langword="true"/> if the path is valid, otherwise <see langword="false"/>.</returns>
	public static bool IsValidPath(string path)
	{
		var message = string.Empty;

		// Goes through TryMatchPattern, so a null path returns false instead of throwing.
		return TryMatchPattern(path, StringMessages.Get(20944), StringMessages.Get(22209), ref message);
	}

	/// <summary>
	/// Checks whether enough memory is available for an allocation. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="size">The size of the allocation in bytes.</param>
	/// <exception cref="ApplicationException">Thrown if not enough memory is available.</exception>
	public static void ThrowIfAllocationInvalid(long size)
	{
		string message = null;

		if (!TryCheckAllocation(size, ref message))
		{
			throw new ApplicationException(message);
		}
	}

	/// <summary>
	/// Checks whether enough memory is available for an allocation.
	/// </summary>
	/// <param name="size">The size of the allocation in bytes.</param>
	/// <returns><see langword="true"/> if enough memory is available, otherwise <see langword="false"/>.</returns>
	public static bool IsAllocationValid(long size)
	{
		string message = null;

		return TryCheckAllocation(size, ref message);
	}

	/// <summary>
	/// Checks whether enough memory is available for an allocation.
	/// </summary>
	/// <param name="size">The size of the allocation in bytes.</param>
	/// <param name="message">Returns the reason describing why the allocation is not possible or empty if it is.</param>
	/// <returns><see langword="true"/> if enough memory is available, otherwise <see langword="false"/>.</returns>
	public static bool TryCheckAllocation(long size, ref string message)
	{
		// A negative size is a caller error and throws, even from the non-throwing
		// IsAllocationValid.
		ThrowIfFalse(size >= 0, StringMessages.Get(20908));

		// A fixed 16 MiB reserve must remain free after the allocation. For example, a 100 MiB
		// request needs at least 116 MiB available.
		if (size + ReservedMemory <= SystemHelper.GetAvailableMemory())
		{
			message = string.Empty;
			return true;
		}

		message = StringMessages.Get(20925);
		return false;
	}

	/// <summary>
	/// Checks whether a base64 string is valid. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The base64 string to check.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfNotBase64(string value, string variableName)
	{
		if (!IsBase64String(value))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(20828), variableName));
		}
	}

	/// <summary>
	/// Checks whether a base64 string is valid.
	/// </summary>
	/// <param name="value">The base64 string to check.</param>
	/// <returns><see langword="true"/> if <paramref name="value"/> is valid otherwise <see langword="false"/>.</returns>
	public static bool IsBase64String(string value)
	{
		if (value == null)
		{
			return false;
		}

		// These substrings are stripped before the length test, so they do not count toward the
		// multiple of four.
		value = value.Replace(StringMessages.Get(20746), string.Empty).Replace(StringMessages.Get(20748), string.Empty);

		// Base64 is written in groups of four characters, so a length such as 6 is rejected. An
		// empty string is also rejected.
		if (value.Length == 0 || value.Length % 4 != 0)
		{
			return false;
		}

		var length = value.Length;

		// At most two padding characters may end a group. For example, "QQ==" trims to "QQ" and
		// passes, while three '=' fail.
		value = value.TrimEnd(Equal);

		if (length - value.Length > 2)
		{
			return false;
		}

		foreach (var character in value)
		{
			if (!Base64Chars.Contains(character))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Checks whether a string is an e-mail address. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfNotEmailAddress(string value, string variableName)
	{
		// Null and empty input get their own messages before the pattern test.
		ThrowIfNullOrEmptyString(value, variableName);

		if (!IsEmailAddress(value))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(20750), variableName));
		}
	}

	/// <summary>
	/// Checks whether a string is an e-mail address.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <returns><see langword="true"/> if <paramref name="value"/> is an e-mail address, otherwise <see langword="false"/>.</returns>
	public static bool IsEmailAddress(string value)
	{
		var message = string.Empty;

		// The pattern is matched with Regex.Match, which is not anchored, so a match anywhere in
		// the string succeeds.
		return TryMatchPattern(value, StringMessages.Get(20797), StringMessages.Get(20548), ref message);
	}

	/// <summary>
	/// Checks whether a string is a hex encoded hash of the given algorithm. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="algorithm">The hash algorithm.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfInvalidEncoding(string value, Flag algorithm, string variableName)
	{
		string message = null;

		// The expected length comes from the hash size of the algorithm, so the same string can be
		// valid for one algorithm and not for another.
		if (!TryValidateHexDigits(value, HashUtil.GetHashSize(algorithm), variableName, ref message))
		{
			throw new ArgumentException(message);
		}
	}

	/// <summary>
	/// Checks whether a string is a hex encoded hash of the given algorithm.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="algorithm">The hash algorithm.</param>
	/// <param name="variableName">The name of the string variable.</param>
	/// <param name="message">Returns the reason describing why the string is invalid or empty if it's valid.</param>
	/// <returns><see langword="true"/> if <paramref name="value"/> is valid otherwise <see langword="false"/>.</returns>
	public static bool TryValidateEncoding(string value, Flag algorithm, string variableName, ref string message)
	{
		return TryValidateHexDigits(value, HashUtil.GetHashSize(algorithm), variableName, ref message);
	}

	/// <summary>
	/// Checks whether a string consists of hex digit pairs. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfNotHexString(string value, string variableName)
	{
		string message = null;

		if (!TryValidateHexString(value, variableName, ref message))
		{
			throw new ArgumentException(message);
		}
	}

	/// <summary>
	/// Checks whether a string encodes the given number of bytes as hex digits. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="byteCount">The number of encoded bytes.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfNotHexDigits(string value, int byteCount, string variableName)
	{
		string message = null;

		if (!TryValidateHexDigits(value, byteCount, variableName, ref message))
		{
			throw new ArgumentException(message);
		}
	}

	/// <summary>
	/// Checks whether a string consists of hex digit pairs.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="variableName">The name of the string variable.</param>
	/// <param name="message">Returns the reason describing why the string is invalid or empty if it's valid.</param>
	/// <returns><see langword="true"/> if <paramref name="value"/> is valid otherwise <see langword="false"/>.</returns>
	public static bool TryValidateHexString(string value, string variableName, ref string message)
	{
		// The byte count is derived from the string itself, so besides null only odd length and
		// non-hex characters can fail. For example, length 5 gives 2 bytes, expects 4 characters
		// and fails.
		return TryValidateHexDigits(value, value == null ? 0 : value.Length >> 1, variableName, ref message);
	}

	/// <summary>
	/// Checks whether a string encodes the given number of bytes as lower case hex digits.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="byteCount">The number of encoded bytes.</param>
	/// <param name="variableName">The name of the string variable.</param>
	/// <param name="message">Returns the reason describing why the string is invalid or empty if it's valid.</param>
	/// <returns><see langword="true"/> if <paramref name="value"/> is valid otherwise <see langword="false"/>.</returns>
	public static bool TryValidateHexDigits(string value, int byteCount, string variableName, ref string message)
	{
		try
		{
			ThrowIfNull(value, StringMessages.Get(20564));
			// Both precondition failures become a false result with a message instead of an
			// exception.
			ThrowIfFalse(byteCount >= 0, StringMessages.Get(20570));
		}
		catch (ArgumentException exception)
		{
			message = exception.Message;
			return false;
		}

		// Two hex digits per byte; for example, 32 bytes require 64 characters.
		var expectedLength = byteCount << 1;

		if (value.Length != expectedLength)
		{
			message = String.Format(StringMessages.Get(20582), expectedLength, value.Length);
			return false;
		}

		for (var i = 0; i < value.Length; i++)
		{
			var character = value[i];

			// Only '0'-'9' and 'a'-'f' are accepted; upper case hex digits are rejected.
			if ((character < '0' || character > '9') && (character < 'a' || character > 'f'))
			{
				// The first invalid character and its index are reported.
				message = String.Format(StringMessages.Get(20510), variableName, value, character, i);
				return false;
			}
		}

		message = string.Empty;
		return true;
	}

	/// <summary>
	/// Checks whether a string matches a regular expression pattern. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="pattern">The regular expression pattern.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfNotMatchingPattern(string value, string pattern, string variableName)
	{
		var message = string.Empty;

		// Calls TryMatchPattern, so an invalid pattern raises ArgumentException with the pattern
		// in the message rather than a Regex error.
		if (!TryMatchPattern(value, pattern, variableName, ref message))
		{
			throw new ArgumentException(message);
		}
	}

	/// <summary>
	/// Checks whether a string is neither <see langword="null"/> nor empty. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="variableName">The name of the string variable.</param>
	/// <exception cref="ArgumentNullException">Thrown if <paramref name="value"/> is <see langword="null"/>.</exception>
	/// <exception cref="ArgumentException">Thrown if <paramref name="value"/> is empty.</exception>
	public static void ThrowIfNullOrEmptyString(string value, string variableName)
	{
		ThrowIfNull(value, variableName);

		if (value.Length == 0)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21487), variableName));
		}
	}

	/// <summary>
	/// Checks whether the length of a string lies within the given range. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="minLength">The minimum permitted length.</param>
	/// <param name="maxLength">The maximum permitted length.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfSubstringOutOfRange(string value, int minLength, int maxLength, string variableName)
	{
		ThrowIfNull(value, variableName);
		// minLength must lie in 0..maxLength, so a negative minimum throws
		// ArgumentOutOfRangeException.
		ThrowIfOutOfRange<int>(minLength, 0, maxLength, StringMessages.Get(21393));
		ThrowIfFalse(maxLength >= minLength, StringMessages.Get(21407));

		// Both bounds are inclusive.
		if (value.Length < minLength || value.Length > maxLength)
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21438), variableName, value.Length, minLength, maxLength));
		}
	}

	/// <summary>
	/// Checks whether a string matches a regular expression pattern.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="pattern">The regular expression pattern.</param>
	/// <param name="variableName">The name of the string variable.</param>
	/// <param name="message">Returns the reason describing why the string doesn't match or empty if it does.</param>
	/// <returns><see langword="true"/> if <paramref name="value"/> matches otherwise <see langword="false"/>.</returns>
	public static bool TryMatchPattern(string value, string pattern, string variableName, ref string message)
	{
		try
		{
			ThrowIfNull(value, variableName);
			ThrowIfNullOrEmptyString(pattern, StringMessages.Get(21262));
		}
		catch (ArgumentException exception)
		{
			message = exception.Message;
			return false;
		}

		try
		{
			// Matching the empty string compiles the pattern, so a malformed pattern is reported
			// as such rather than as a failed match on value.
			Regex.Match(string.Empty, pattern);
		}
		catch (ArgumentException)
		{
			message = String.Format(StringMessages.Get(21270), pattern);
			return false;
		}

		// Not anchored; patterns without ^ and $ accept any string containing a match.
		var match = Regex.Match(value, pattern);

		if (!match.Success)
		{
			message = String.Format(StringMessages.Get(21195), value, variableName, pattern);
			return false;
		}

		message = string.Empty;
		return true;
	}

	/// <summary>
	/// Checks whether a string is a URI. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <param name="variableName">The name of the string variable.</param>
	public static void ThrowIfNotUriString(string value, string variableName)
	{
		ThrowIfNullOrEmptyString(value, variableName);

		if (!IsUriString(value))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(21154), variableName));
		}
	}

	/// <summary>
	/// Checks whether a string is a URI.
	/// </summary>
	/// <param name="value">The string to check.</param>
	/// <returns><see langword="true"/> if <paramref name="value"/> is a URI, otherwise <see langword="false"/>.</returns>
	public static bool IsUriString(string value)
	{
		var message = string.Empty;

		// Goes through TryMatchPattern, so a null string returns false instead of throwing.
		return TryMatchPattern(value, StringMessages.Get(21062), StringMessages.Get(22209), ref message);
	}

	/// <summary>
	/// Checks whether the <see cref="object"/> variable is not <see langword="null"/>. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="value">The <see cref="object"/> variable itself or a public property that returns an <see cref="object"/>.</param>
	/// <param name="variableName">The name of the <see cref="object"/> variable or property.</param>
	/// <exception cref="ArgumentNullException">Thrown if <paramref name="value"/> is <see langword="null"/>.</exception>
	public static void ThrowIfNull(object value, string variableName)
	{
		ThrowIfNullWithMessage(value, variableName, null);
	}

	/// <summary>
	/// Checks whether the <see cref="object"/> variable is not <see langword="null"/>. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="value">The <see cref="object"/> variable itself or a public property that returns an <see cref="object"/>.</param>
	/// <param name="variableName">The name of the <see cref="object"/> variable or property.</param>
	/// <param name="precondition">A precondition that is part of the error message.</param>
	/// <exception cref="ArgumentNullException">Thrown if <paramref name="value"/> is <see langword="null"/>.</exception>
	public static void ThrowIfNullWithMessage(object value, string variableName, string precondition)
	{
		if (value == null)
		{
			string message;

			if (!string.IsNullOrEmpty(precondition))
			{
				// The single-string ArgumentNullException constructor treats its argument as the
				// parameter name. The precondition text therefore ends up in ParamName together
				// with the variable name.
				message = precondition + Environment.NewLine + StringMessages.Get(21043) + variableName;
			}
			else
			{
				message = variableName;
			}

			throw new ArgumentNullException(message);
		}
	}

	/// <summary>
	/// Checks whether the value is an instance of the type. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <param name="itemType">The required type.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	public static void ThrowIfNotOfType(object value, Type itemType, string variableName)
	{
		ThrowIfNotOfTypeWithFlag(value, itemType, variableName, false);
	}

	/// <summary>
	/// Checks whether the value is an instance of the type. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <param name="itemType">The required type.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	/// <param name="allowNull">Indicates whether the value may be <see langword="null"/>.</param>
	public static void ThrowIfNotOfTypeWithFlag(object value, Type itemType, string variableName, bool allowNull)
	{
		ThrowIfNotOfAnyTypeWithFlag(value, new Type[] { itemType }, variableName, allowNull);
	}

	/// <summary>
	/// Checks whether the value is an instance of one of the types. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <param name="itemTypes">The permitted types.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	public static void ThrowIfNotOfAnyType(object value, ICollection<Type> itemTypes, string variableName)
	{
		ThrowIfNotOfAnyTypeWithFlag(value, itemTypes, variableName, false);
	}

	/// <summary>
	/// Checks whether the value is an instance of one of the types. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <param name="itemTypes">The permitted types.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	/// <param name="allowNull">Indicates whether the value may be <see langword="null"/>.</param>
	/// <exception cref="ArgumentException">Thrown if the value is of none of the permitted types.</exception>
	public static void ThrowIfNotOfAnyTypeWithFlag(object value, ICollection<Type> itemTypes, string variableName, bool allowNull)
	{
		// With allowNull, a null value returns before itemTypes is examined, so itemTypes may even
		// be null in that case.
		if (allowNull && value == null)
		{
			return;
		}

		ThrowIfNull(value, variableName);
		ThrowIfNull(itemTypes, StringMessages.Get(24004));
		// An empty type list is a caller error; without this check no type could ever match.
		ThrowIfFalse(itemTypes.Count != 0, StringMessages.Get(24017));

		foreach (var itemType in itemTypes)
		{
			// IsInstanceOfType accepts derived types and implemented interfaces, not only exact
			// matches.
			if (itemType.IsInstanceOfType(value))
			{
				return;
			}
		}

		var typeNames = new StringBuilder();

		foreach (var itemType in itemTypes)
		{
			typeNames.AppendFormat(StringMessages.Get(24041), itemType.FullName);
		}

		// Drops the two characters of the separator appended after the last type name. This cannot
		// underflow because itemTypes holds at least one entry.
		typeNames.Remove(typeNames.Length - 2, 2);

		throw new ArgumentException(String.Format(StringMessages.Get(24049), variableName, value.GetType().FullName, typeNames));
	}

	/// <summary>
	/// Checks whether the value lies within the inclusive range. Otherwise an exception is thrown.
	/// </summary>
	/// <typeparam name="TValue">The data type of the value.</typeparam>
	/// <param name="value">The value to check.</param>
	/// <param name="min">The lower bound.</param>
	/// <param name="max">The upper bound.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	public static void ThrowIfOutOfRange<TValue>(TValue value, TValue min, TValue max, string variableName) where TValue : IComparable
	{
		// A boxed value type is never null, so this only rejects null references.
		ThrowIfNull(value, variableName);
		ThrowIfOutOfRangeCore(value, min, max, false, variableName);
	}

	/// <summary>
	/// Checks whether the value lies within the range. Otherwise an exception is thrown.
	/// </summary>
	/// <typeparam name="TValue">The data type of the value.</typeparam>
	/// <param name="value">The value to check.</param>
	/// <param name="min">The lower bound.</param>
	/// <param name="max">The upper bound.</param>
	/// <param name="exclusive">Indicates whether the bounds themselves are excluded from the range.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	/// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="value"/> is out of range.</exception>
	public static void ThrowIfOutOfRangeCore<TValue>(TValue value, TValue min, TValue max, bool exclusive, string variableName) where TValue : IComparable
	{
		ThrowIfNull(value, variableName);

		bool isOutOfRange;

		if (exclusive)
		{
			// With exclusive set, the bounds themselves fail; for example, 0 in (0, 10) is out of
			// range.
			isOutOfRange = value.CompareTo(min) <= 0 || value.CompareTo(max) >= 0;
		}
		else
		{
			// Inclusive: 0 and 10 both pass for the range 0..10.
			isOutOfRange = value.CompareTo(min) < 0 || value.CompareTo(max) > 0;
		}

		if (isOutOfRange)
		{
			throw new ArgumentOutOfRangeException(String.Format(StringMessages.Get(23991), variableName, value, min, max));
		}
	}

	/// <summary>
	/// Checks whether the <see cref="double"/> value is finite and lies within the inclusive range. Otherwise an exception is thrown.
	/// </summary>
	public static void ThrowIfOutOfRangeDouble(double value, double min, double max, string variableName)
	{
		ThrowIfOutOfRangeDoubleCore(value, min, max, false, variableName);
	}

	/// <summary>
	/// Checks whether the <see cref="double"/> value is finite and lies within the range. Otherwise an exception is thrown.
	/// </summary>
	public static void ThrowIfOutOfRangeDoubleCore(double value, double min, double max, bool exclusive, string variableName)
	{
		// The finite check runs first so that NaN and infinity raise ArgumentException with their
		// own messages. Otherwise they would reach CompareTo, and NaN would be reported as an
		// ordinary range violation.
		ThrowIfNotFiniteDouble(value, variableName);
		ThrowIfOutOfRangeCore<double>(value, min, max, exclusive, variableName);
	}

	/// <summary>
	/// Checks whether the <see cref="double"/> value is neither NaN nor infinite. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	public static void ThrowIfNotFiniteDouble(double value, string variableName)
	{
		if (double.IsNaN(value))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(23924), variableName));
		}

		if (double.IsInfinity(value))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(23841), variableName));
		}
	}

	/// <summary>
	/// Checks whether the <see cref="float"/> value is finite and lies within the inclusive range. Otherwise an exception is thrown.
	/// </summary>
	public static void ThrowIfOutOfRangeFloat(float value, float min, float max, string variableName)
	{
		ThrowIfOutOfRangeFloatCore(value, min, max, false, variableName);
	}

	/// <summary>
	/// Checks whether the <see cref="float"/> value is finite and lies within the range. Otherwise an exception is thrown.
	/// </summary>
	public static void ThrowIfOutOfRangeFloatCore(float value, float min, float max, bool exclusive, string variableName)
	{
		// As with double, non-finite values are rejected before the range comparison.
		ThrowIfNotFiniteFloat(value, variableName);
		ThrowIfOutOfRangeCore<float>(value, min, max, exclusive, variableName);
	}

	/// <summary>
	/// Checks whether the <see cref="float"/> value is neither NaN nor infinite. Otherwise an exception is thrown.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <param name="variableName">The name of the tested variable.</param>
	public static void ThrowIfNotFiniteFloat(float value, string variableName)
	{
		if (float.IsNaN(value))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(23924), variableName));
		}

		if (float.IsInfinity(value))
		{
			throw new ArgumentException(String.Format(StringMessages.Get(23841), variableName));
		}
	}

	/// <summary>
	/// Checks whether the current state of a string is a valid XML name. In case of an invalid state an exception is thrown.
	/// </summary>
	/// <param name="value">The string variable itself or a public property that returns a string.</param>
	/// <param name="variableName">The name of the tested string variable or property.</param>
	/// <exception cref="ArgumentException">Thrown if the string is not a valid XML name.</exception>
	public static void ThrowIfNotXmlName(string value, string variableName)
	{
		// Null and empty are reported before VerifyName, which would reject them with a less
		// specific message.
		ThrowIfNullOrEmptyString(value, variableName);

		try
		{
			System.Xml.XmlConvert.VerifyName(value);
		}
		catch (System.Xml.XmlException exception)
		{
			// The XmlException is kept as the inner exception so its detail on the offending
			// character is not lost.
			throw new ArgumentException(String.Format(StringMessages.Get(23765), variableName), exception);
		}
	}

	#endregion
}
