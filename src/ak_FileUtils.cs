/*
 * Overwrites a file with a string, closing the writer afterwards.
 */
using System.IO;
using UnityEngine;

public class ak_FileUtils
{
	public static void WriteToFile(string filename, string srcString)
	{
		using (StreamWriter file = new StreamWriter(filename)) {
			file.Write(srcString);
		}
	}
}
