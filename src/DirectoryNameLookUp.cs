using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class DirectoryNameLookUp
{
	public string Path;
	public List<string> SubDirectories; // Don't individually store all the subdirectory paths so we can add directories later on.

	public DirectoryNameLookUp()
	{
	
	}
}
