using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Writes a content archive in the demo.dat format: a zip whose local headers carry the sizes,
/// each byte stored as (b - 233) mod 256.
/// </summary>
static class Archive
{
    public static string Write(params (string name, byte[] data)[] files)
    {
        var zip = new MemoryStream();
        using (var output = new ZipOutputStream(zip) { IsStreamOwner = false })
        {
            foreach (var (name, data) in files)
            {
                output.PutNextEntry(new ZipEntry(name) { Size = data.Length });
                output.Write(data, 0, data.Length);
            }
        }
        byte[] bytes = zip.ToArray();
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] = (byte)((bytes[i] + 256 - 233) % 256);
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dat");
        File.WriteAllBytes(path, bytes);
        return path;
    }
}
