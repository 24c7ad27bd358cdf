/*
 * Serves resources by name as read-only streams, taken either from plain files or from an archive
 * loaded into memory. On the first GetStream call where ContentDir names a .dat file, the whole
 * file is read, each byte is shifted by 233 modulo 256, and the result is unpacked as a zip whose
 * non-empty entries are cached by lowercased name; later calls look names up in that cache.
 * Otherwise the name is opened as a path, then as ContentDir plus the name. The last stream
 * returned is kept so that Done can close it.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;

namespace FileSystem
{
    public class FileSystem
    {
        /// <summary>
        /// Either a directory prefix, joined to names with no separator added, or the path of a
        /// .dat archive; it must be set before the first GetStream call for archive mode to take
        /// effect.
        /// </summary>
        public static String ContentDir = "c:\\";
        /// <summary>
        /// Set once the archive is loaded and never cleared, so later changes to ContentDir are
        /// ignored.
        /// </summary>
        private static Boolean UseArchive = false;
        private static ZipInputStream input;
        private static Stream OpenStream;
        /// <summary>
        /// Maps lowercased entry names to their full contents.
        /// </summary>
        private static Hashtable files;
        private FileSystem() { }

        #region Interface
        public static Stream GetStream(String ResourceIdentifier)
        {
            if (ContentDir.EndsWith(".dat") && !UseArchive)
            {
                FileStream fs;
                fs = File.OpenRead(ContentDir);

                byte[] buf = new byte[fs.Length];
                int b = 1; //bytes read last
                int t = 0; //total bytes read

                try
                {
                    // Reads up to the length, and stops early if a read returns nothing.
                    while (t < fs.Length && b > 0)
                    {
                        int bytesToRead = 640;
                        if (fs.Length - t < bytesToRead)
                            bytesToRead = (int)(fs.Length - t);
                        b = fs.Read(buf, t, bytesToRead);
                        t += b;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                }
                fs.Close();

                // UnEncode: add 233 to each byte
                for (int i = 0; i < buf.Length; i++)
                {
                    int r = buf[i];
                    r += 233;
                    // Wraps past 255, e.g. 30 + 233 = 263 becomes 7.
                    buf[i] = (byte)(r % 256);
                }
                input = new ZipInputStream(new MemoryStream(buf));

                UseArchive = true;

                files = new Hashtable();

                ZipEntry zipEntry;
                while ((zipEntry = input.GetNextEntry()) != null)
                {
                    long size = zipEntry.Size;
                    // Entries reporting size zero are skipped, so looking them up later yields
                    // null.
                    if (size == 0)
                        continue;

                    byte[] entryData = new byte[size];

                    b = 1;
                    t = 0;
                    // Stops when a read returns zero; once t reaches the entry length the
                    // requested count is zero too.
                    while (b > 0)
                    {
                        b = input.Read(entryData, t, Math.Min(640, entryData.Length - t));
                        t += b;
                    }
                    // Hashtable.Add throws if two entries share a lowercased name.
                    files.Add(zipEntry.Name.ToLower(), entryData);
                }
                input.Close();
            }

            if (UseArchive)
            {
                ResourceIdentifier = ResourceIdentifier.Replace("\\", "/");
                // Keys are lowercased entry names with forward slashes, so lookups ignore case and
                // accept backslash paths; an unknown name returns null, as in file mode.
                byte[] entry = (byte[])files[ResourceIdentifier.ToLower()];
                OpenStream = entry == null ? null : new MemoryStream(entry);
                return OpenStream;
            }

            Stream s = null;
            
			try
            {
                // The name is first tried as given, relative to the working directory or as an
                // absolute path.
                s = new FileStream(ResourceIdentifier, FileMode.Open, FileAccess.Read);
			}
			catch( 
	            	Exception ex)
            {
				try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(ContentDir).Append(ResourceIdentifier);
					s = new FileStream( 
		                sb.ToString(),
		                FileMode.Open, FileAccess.Read);					
				}
	            catch (Exception x)
                {
                    // When both opens fail, s stays null and the caller receives null.
                    Console.WriteLine("Error in FileSystem.GetStream( string ): ");
                    Console.Write("\tCan't open file: "); 
					Console.WriteLine( ResourceIdentifier ); 
				}
            }
            OpenStream = s;
            return s; 
        }

        public static void Done()
        {
            // Closes only the stream from the latest GetStream call; earlier streams are not
            // tracked.
            OpenStream.Close();
        }
        #endregion
    }
}
