/*
 * Describes a read-only file or folder entry: name, path, size, attributes, timestamps and
 * description.
 */
using System;

namespace A
{
	public interface IFileEntry
	{
		string Name {get;}
		string FullPath { get;}
		long Length { get;}
		GMP Attributes { get;}
		bool IsFolder { get;}
		DateTime CreationTime { get;}
		DateTime LastWriteTime{get;}
		string Description { get;}
		bool IsReadOnly { get;}
	}
};
