/*
 * Opens content by name, from disk or, after LoadArchive, from a zip archive for all later calls.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;


namespace ScenePlayer
{
	/// <summary>
	/// Summary description for IOManager.
	/// </summary>
	public class IOManager
	{
		public static string ContentDir;
		private static bool ReadFromArchive = false;
		private static ZipFile Archive;

		public IOManager ()
		{
		}

		public static void LoadArchive (string name)
		{
			Archive = new ZipFile (File.OpenRead (name));
			ReadFromArchive = true;
		}

		public static Stream GetFile (string name)
		{
			if (ReadFromArchive)
			{
                // Zip entry names use '/' as the separator.
                name = name.Replace("\\", "/");
				ZipEntry		ent = Archive.GetEntry (name);
				Stream			stream = Archive.GetInputStream (ent);
				return stream;
			}
			else
			{
				// this is not very good ...
				if (name [1] != ':')
					name = ContentDir + name;

				// A name without a drive letter gets ContentDir prepended.
				return File.OpenRead (name);
			}
		}
	}
}
