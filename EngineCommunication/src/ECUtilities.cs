namespace EngineCommunication
{
	using System;
	using System.IO;
	using System.Net.Http;
	using System.Net.Http.Formatting;
	using System.Runtime.CompilerServices;
	using System.Security.Cryptography;
	using System.Text;
	using Newtonsoft.Json;
	/// <summary>
	/// AES helpers that turn text into hex ciphertext and back. Every failure, including a bad key,
	/// a bad IV or bad input, yields an empty string instead of an exception.
	/// </summary>
	internal static class ECUtilities
	{
		internal const string cAESKey = Constants.vector;
		internal const string cDummyPassword = Constants.valueForNotSave;

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string EncryptStringToBytes_Aes(string plainText, string Key, string IV)
		{
			try
			{
				// Empty plain text gives an empty result, which cannot be told apart from a
				// failure.
				if (ECUtilities.IsNullOrEmpty(plainText))
				{
					return "";
				}

				if (ECUtilities.IsNullOrEmpty(Key) || ECUtilities.GetLength(Key) < 8)
				{
					return "";
				}

				if (ECUtilities.IsNullOrEmpty(IV))
				{
					return "";
				}

				// Only 8 characters are kept, and as UTF-16 that is 16 bytes, an AES-128 key.
				// Longer keys that share their first 8 characters encrypt the same way.
				Key = (string) ECUtilities.Substring(Key, 0, 8);
				byte[] encrypted;
				using (var aes = (Aes) ECUtilities.CreateAes())
				{
					ECUtilities.SetKey(aes, ECUtilities.GetBytes(Key));
					// The IV is UTF-16 as well, so it must be exactly 8 characters (16 bytes). Any
					// other length makes the setter throw, and the method returns "".
					ECUtilities.SetIV(aes, ECUtilities.GetBytes(IV));
					var encryptor = (ICryptoTransform) ECUtilities.CreateEncryptor(aes, ECUtilities.GetKey(aes), ECUtilities.GetIV(aes));
					using (var memory = new MemoryStream())
					using (var crypto = new CryptoStream(memory, encryptor, CryptoStreamMode.Write))
					{
						// Disposing the writer closes the CryptoStream, which writes the final
						// padded block; reading the buffer before that would miss it.
						// MemoryStream.ToArray still works after the stream is closed.
						using (var writer = new StreamWriter(crypto))
						{
							ECUtilities.Write(writer, plainText);
						}

						encrypted = (byte[]) ECUtilities.ToArray(memory);
					}
				}

				// The hex text is twice the ciphertext length. A 5-character ASCII text is one
				// 16-byte block, which gives 32 hex characters; 16 bytes of text need two blocks,
				// which gives 64.
				return ECUtilities.BytesToHex(encrypted);
			}
			catch 
			{
				return "";
			}
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string DecryptStringFromBytes_Aes(string cipherText, string Key, string IV)
		{
			try
			{
				if (ECUtilities.IsNullOrEmpty(cipherText))
				{
					return "";
				}

				if (ECUtilities.IsNullOrEmpty(Key) || ECUtilities.GetLength(Key) < 8)
				{
					return "";
				}

				if (ECUtilities.IsNullOrEmpty(IV))
				{
					return "";
				}

				Key = (string) ECUtilities.Substring(Key, 0, 8);
				string plainText = null;
				using (var aes = (Aes) ECUtilities.CreateAes())
				{
					ECUtilities.SetKey(aes, ECUtilities.GetBytes(Key));
					ECUtilities.SetIV(aes, ECUtilities.GetBytes(IV));
					var decryptor = (ICryptoTransform) ECUtilities.CreateDecryptor(aes, ECUtilities.GetKey(aes), ECUtilities.GetIV(aes));
					// Hex input is parsed as pairs of characters. Non-hex text throws, and the
					// exception is caught below.
					using (var memory = new MemoryStream(ECUtilities.HexToBytes(cipherText)))
					using (var crypto = new CryptoStream(memory, decryptor, CryptoStreamMode.Read))
					{
						// Read back as UTF-8, the same encoding the StreamWriter uses when
						// encrypting.
						using (var reader = new StreamReader(crypto))
							plainText = (string) ECUtilities.ReadToEnd(reader);
					}
				}

				return plainText;
			}
			catch 
			{
				return "";
			}
		}
		
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static byte[] GetBytes(object text)
		{
			// Raw UTF-16 code units, two bytes per character: "ab" gives 4 bytes.
			var bytes = new byte[ECUtilities.GetLength(text) * 2];
			ECUtilities.BlockCopy(ECUtilities.ToCharArray(text), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string BytesToString(object bytes)
		{
			var chars = new char[((Array) bytes).Length / 2];
			ECUtilities.BlockCopy(bytes, 0, chars, 0, ((Array) bytes).Length);
			return new string(chars);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string BytesToHex(object bytes)
		{
			var result = "";
			for (var index = 0; index < ((Array) bytes).Length; index++)
			{
				var part = (string) ECUtilities.Format(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(6194), ECUtilities.ByteToInt32(((byte[]) bytes)[index]));
				// A part of length 1 is prefixed before it is appended.
				if (ECUtilities.GetLength(part) == 1)
				{
					part = (string) ECUtilities.Concat(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(6210), part);
				}

				result = (string) ECUtilities.Concat(result, part);
			}

			return result;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static byte[] HexToBytes(object hex)
		{
			// Integer division: an odd-length input drops its last character.
			var length = ECUtilities.ToInt32(ECUtilities.GetLength(hex) / 2);
			var bytes = new byte[length];
			var position = 0;
			for (var index = 0; index < bytes.Length; index++)
			{
				// Convert.ToByte with base 16 throws FormatException on a non-hex pair.
				bytes[index] = ECUtilities.ParseByte(ECUtilities.Substring(hex, position, 2), 16);
				position += 2;
			}

			return bytes;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsNullOrEmpty(object e)
		{
			return string.IsNullOrEmpty((string) e);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetLength(object e)
		{
			return ((string) e).Length;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object Substring(object e, int start, int length)
		{
			return ((string) e).Substring(start, length);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object CreateAes()
		{
			return Aes.Create();
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetKey(object algorithm, object key)
		{
			((SymmetricAlgorithm) algorithm).Key = (byte[]) key;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetIV(object algorithm, object iv)
		{
			((SymmetricAlgorithm) algorithm).IV = (byte[]) iv;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetKey(object algorithm)
		{
			return ((SymmetricAlgorithm) algorithm).Key;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetIV(object algorithm)
		{
			return ((SymmetricAlgorithm) algorithm).IV;
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object CreateEncryptor(object algorithm, object key, object iv)
		{
			return ((SymmetricAlgorithm) algorithm).CreateEncryptor((byte[]) key, (byte[]) iv);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Write(object writer, object text)
		{
			((TextWriter) writer).Write((string) text);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Dispose(object e)
		{
			((IDisposable) e).Dispose();
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ToArray(object stream)
		{
			return ((MemoryStream) stream).ToArray();
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object CreateDecryptor(object algorithm, object key, object iv)
		{
			return ((SymmetricAlgorithm) algorithm).CreateDecryptor((byte[]) key, (byte[]) iv);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ReadToEnd(object reader)
		{
			return ((TextReader) reader).ReadToEnd();
		}
		
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ToCharArray(object e)
		{
			return ((string) e).ToCharArray();
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void BlockCopy(object source, int sourceOffset, object destination, int destinationOffset, int count)
		{
			Buffer.BlockCopy((Array) source, sourceOffset, (Array) destination, destinationOffset, count);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int ByteToInt32(byte e)
		{
			return Convert.ToInt32(e);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object Format(object format, object value)
		{
			return string.Format((string) format, value);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object Concat(object first, object second)
		{
			return string.Concat((string) first, (string) second);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int ToInt32(int e)
		{
			return Convert.ToInt32(e);
		}

		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static byte ParseByte(object text, int fromBase)
		{
			return Convert.ToByte((string) text, fromBase);
		}
	}
}
