/*
 * Metadata for one archive entry, with settable ownership, permission, size, time and type fields,
 * plus a HeaderSize that callers can only read.
 */
using System;

namespace Myapp
{
	public interface ITarHeader
	{
		string FileName { get; set; }
		int Mode { get; set; }
		int UserId { get; set; }
		string UserName { get; set; }
		int GroupId { get; set; }
		string GroupName { get; set; }
		long SizeInBytes { get; set; }
		DateTime LastModification { get; set; }
		int HeaderSize { get; }
		EntryType EntryType { get; set; }
	}
}
