/*
 * Byte-backed entry kinds: File is 0, and the rest run from 48 through 54.
 */
namespace Myapp
{
	public enum EntryType : byte
	{
		File = 0,
		FileObsolete = 48,
		HardLink = 49,
		SymLink = 50,
		CharDevice = 51,
		BlockDevice = 52,
		Directory = 53,
		Fifo = 54,
	}
}
