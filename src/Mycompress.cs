/*
 * Extracts a tar archive from the app's local folder into that same folder. Extract reads 512-byte
 * blocks with ReadBlock and stops at the end of the stream or at an all-zero block. Each block
 * becomes a TarHeader, which checks the header's checksum. Directories are created, file bodies
 * are copied by CopyBytes, and padding or other entry types are skipped, so the stream always
 * lands on the next header. ExtractShow only forwards to Extract.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;

[assembly: Dependency(typeof(Myapp.Mycompress))]

namespace Myapp
{
	/// <summary>
	/// Unpacks a tar in the app's local folder into that folder: folders and files, each
	/// header read into a TarHeader; a header whose checksum is wrong throws TarException.
	/// </summary>
	public class Mycompress : IMycompress
	{
		public Mycompress()
		{
		}

		public void ExtractShow(string filename)
		{
			Extract(filename);
		}

		public void Extract(string filename)
		{
			var folder = Mydownload.LocalFolder;
			using (var tar = File.OpenRead(Path.Combine(folder, filename)))
			{
				var block = new byte[512];
				while (ReadBlock(tar, block) && block.Any(b => b != 0))
				{
					var header = new TarHeader(block);
					var path = Path.Combine(folder, header.FileName);
					if (header.EntryType == EntryType.Directory)
					{
						Directory.CreateDirectory(path);
						continue;
					}
					// Bodies fill whole blocks: 1000 bytes occupy (1000 + 511) / 512 * 512 = 1024,
					// and 0 bytes occupy none.
					long padded = (header.SizeInBytes + 511) / 512 * 512;
					if (header.EntryType == EntryType.File || header.EntryType == EntryType.FileObsolete)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						using (var output = File.Create(path))
						{
							CopyBytes(tar, output, header.SizeInBytes);
						}
						// The file keeps the archive's modification time rather than the time of
						// extraction.
						File.SetLastWriteTimeUtc(path, header.LastModification);
						// Skips the padding after the body, 24 bytes in the 1000-byte example.
						tar.Seek(padded - header.SizeInBytes, SeekOrigin.Current);
					}
					else
					{
						// Links and other entry types write nothing, and their padded body is
						// skipped whole.
						tar.Seek(padded, SeekOrigin.Current);
					}
				}
			}
		}

		static bool ReadBlock(Stream tar, byte[] block)
		{
			int done = 0, read;
			while (done < block.Length && (read = tar.Read(block, done, block.Length - done)) > 0)
				done += read;
			// A short final read gives false, which ends the loop in Extract.
			return done == block.Length;
		}

		static void CopyBytes(Stream input, Stream output, long count)
		{
			var buffer = new byte[8192];
			while (count > 0)
			{
				int read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
				// A stream that ends before count bytes are copied throws rather than leaving a
				// short file unnoticed.
				if (read <= 0)
					throw new TarException("The tar ends inside a file.");
				output.Write(buffer, 0, read);
				count -= read;
			}
		}
	}

	/// <summary>
	/// One ustar header block.
	/// </summary>
	public class TarHeader : ITarHeader
	{
		public TarHeader(byte[] block)
		{
			// The stored sum covers all 512 bytes, with the eight checksum bytes counted as spaces
			// (8 × 32 = 256).
			long checksum = Octal(block, 148, 8);
			long sum = 0;
			for (int i = 0; i < HeaderSize; i++)
				sum += (i >= 148 && i < 156) ? (byte)' ' : block[i];
			if (sum != checksum)
				throw new TarException("Header checksum is invalid.");

			var prefix = Text(block, 345, 155);
			// A non-empty ustar prefix is joined to the name with "/".
			FileName = (prefix.Length > 0 ? prefix + "/" : string.Empty) + Text(block, 0, 100);
			Mode = (int)Octal(block, 100, 8);
			UserId = (int)Octal(block, 108, 8);
			GroupId = (int)Octal(block, 116, 8);
			SizeInBytes = Octal(block, 124, 12);
			// The header stores seconds since the Unix epoch in UTC.
			LastModification = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Octal(block, 136, 12));
			EntryType = (EntryType)block[156];
			UserName = Text(block, 265, 32);
			GroupName = Text(block, 297, 32);
		}

		public string FileName { get; set; }
		public int Mode { get; set; }
		public int UserId { get; set; }
		public string UserName { get; set; }
		public int GroupId { get; set; }
		public string GroupName { get; set; }
		public long SizeInBytes { get; set; }
		public DateTime LastModification { get; set; }
		public int HeaderSize { get { return 512; } }
		public EntryType EntryType { get; set; }

		static string Text(byte[] block, int offset, int length)
		{
			// A field ends at its first NUL byte, or else runs its full length.
			int end = Array.IndexOf(block, (byte)0, offset, length);
			return Encoding.UTF8.GetString(block, offset, (end < 0 ? offset + length : end) - offset);
		}

		static long Octal(byte[] block, int offset, int length)
		{
			var text = Text(block, offset, length).Trim(' ', '\0');
			// An empty field gives 0; other text is read in base 8, so "12" gives 10, and a digit
			// such as 8 throws FormatException.
			return text.Length == 0 ? 0 : Convert.ToInt64(text, 8);
		}
	}
}
