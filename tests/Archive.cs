/*
 * Builds one shared content archive for the tests and points FileSystem.ContentDir at it. The
 * first call to Use writes the listed files into a zip in memory, shifts every byte, saves the
 * result to a temporary .dat file and keeps its path. Later calls only set the directory again.
 * SceneText supplies the effect text stored as scene.fxo, assembled from helpers that emit node
 * channels, keys and constants in the variable names the scene loader reads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// The one content archive the tests read, in the demo.dat format: a zip whose local headers
/// carry the sizes, each byte stored as (b - 233) mod 256. FileSystem loads an archive once per
/// process, so every test that reads content calls Use() and finds its files here.
/// </summary>
static class Archive
{
    /// <summary>
    /// 1500 bytes of i * 7 kept to the low byte, so values wrap: i = 37 gives 259, stored as 3.
    /// </summary>
    public static readonly byte[] Big = Enumerable.Range(0, 1500).Select(i => (byte)(i * 7)).ToArray();
    static string path;

    /// <summary>
    /// Entry names use forward slashes and lower case, and the FileSystem tests open them with
    /// backslashes and other casing. tone.mp3 is read from a data folder beside the test assembly,
    /// so this static initializer throws if that file is absent.
    /// </summary>
    public static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>
    {
        ["dir/sub/big.bin"] = Big,
        ["small.txt"] = new byte[] { 1, 2, 3 },
        ["model.x"] = Encoding.ASCII.GetBytes("xof 0303txt 0032\n"),
        ["tex.png"] = Png(),
        ["scene.fxo"] = Encoding.ASCII.GetBytes(SceneText.Sample),
        ["music/tone.mp3"] = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(Archive).Assembly.Location), "data", "tone.mp3")),
        ["noscene.fxo"] = Encoding.ASCII.GetBytes("int Content = 0;\ntechnique T { pass P {} }\n"),
    };

    public static void Use()
    {
        // The lock makes concurrent callers wait, so the archive is written once and no caller
        // sees path half-set.
        lock (Files)
        {
            if (path == null)
                path = Write(Files);
            FileSystem.FileSystem.ContentDir = path;
        }
    }

    static string Write(Dictionary<string, byte[]> files)
    {
        var zip = new MemoryStream();
        // IsStreamOwner = false leaves the MemoryStream open. The using block has to end before
        // ToArray so the zip's closing records are in the bytes.
        using (var output = new ZipOutputStream(zip) { IsStreamOwner = false })
            foreach (var file in files)
            {
                // Size is given before the data is written, so the entry header can hold it.
                output.PutNextEntry(new ZipEntry(file.Key) { Size = file.Value.Length });
                output.Write(file.Value, 0, file.Value.Length);
            }
        byte[] bytes = zip.ToArray();
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] = (byte)((bytes[i] + 256 - 233) % 256);
        // A random name keeps separate test processes from writing over each other's archive.
        string name = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dat");
        File.WriteAllBytes(name, bytes);
        return name;
    }

    static byte[] Png()
    {
        var stream = new MemoryStream();
        // A 4 by 2 bitmap; the graphics tests check the texture width of 4.
        using (var bitmap = new System.Drawing.Bitmap(4, 2))
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        return stream.ToArray();
    }
}

/// <summary>A scene in the effect text form ScenePlayer reads.</summary>
static class SceneText
{
    // Linear keys: value, time, span type 1, six unused.
    static string Keys(params float[] valueTime)
    {
        var parts = new List<string>();
        // Arguments come in value, time pairs, so Keys(0, 0, 10, 1) makes two keys; an odd count
        // throws on valueTime[i + 1].
        for (int i = 0; i < valueTime.Length; i += 2)
            parts.Add($"{valueTime[i]}, {valueTime[i + 1]}, 1, 0, 0, 0, 0, 0, 0");
        return "{" + string.Join(", ", parts) + "}";
    }

    static string Node(int index, int id, int parent, params string[] channels)
    {
        var sb = new StringBuilder($"int Node_{index}_ID = {id};\nint Node_{index}_ParentID = {parent};\nint Node_{index}_ChannelCount = 9;\n");
        for (int c = 0; c < 9; c++)
        {
            // A channel left out or passed as null gets one key at time 0, with value 1 for
            // channels 6 to 8 and 0 for the rest.
            string keys = c < channels.Length && channels[c] != null ? channels[c] : Keys(c >= 6 ? 1 : 0, 0);
            // Each key is nine numbers, so the piece count recovers the key count: two keys give
            // 18 pieces, and 18 / 9 = 2.
            sb.Append($"int Node_{index}_Channel_{c}_KeyCount = {keys.Split(',').Length / 9};\nfloat Node_{index}_Channel_{c}_Env[] = {keys};\n");
        }
        return sb.ToString();
    }

    static string Constant(string name, string type, string value) =>
        $"int {name}_Type = {type};\nbool {name}_Envelope = false;\n{(type == "1" ? "float" : "float4")} {name}_Value = {value};\n";

    public static readonly string Sample =
        "int Content = 1;\nint FirstFrame = 0;\nint LastFrame = 59;\nint FramesPerSecond = 30;\n" +
        "int NodeCount = 4;\nint ObjectCount = 1;\nint LightCount = 1;\nint TextureCount = 1;\nint FogType = 0;\n" +
        "string tex0_name = \"tex.png\";\ntexture tex0;\nfloat4x4 EnvMapTextureTransform;\nfloat4x4 IdentityTextureTransform;\n" +
        // The parent moves along x from 0 to 10 and turns a quarter about y in one second.
        Node(0, 0x10000001, 0, Keys(0, 0, 10, 1), null, null, Keys(0, 0, (float)System.Math.PI / 2, 1)) +
        Node(1, 0x10000002, 0x10000001, Keys(1, 0)) +
        Node(2, 0x10000003, 0, null, null, Keys(-5, 0)) +
        Node(3, 0x10000004, 0, null, null, null, null, Keys((float)System.Math.PI / 2, 0)) +
        Constant("AmbientColor", "3", "{0.2, 0.2, 0.2, 1}") + Constant("AmbientIntensity", "1", "1") +
        "string Obj0_XFile = \"model.x\";\nint Obj0_Passes = 1;\nint Obj0_Pass0_Number = 0;\nint Obj0_Pass0_AttributeID = 0;\n" +
        "int Obj0_NodeID = 0x10000002;\nint Obj0_ParentID = 0;\nfloat4x4 Obj0_Transform;\n" +
        "int Light0_NodeID = 0x10000003;\nint Light0_ParentID = 0;\nint Light0_TargetID = 0;\nint Light0_Type = 0;\nint Light0_FalloffType = 1;\n" +
        Constant("Light0_LightColor", "3", "{1, 1, 1, 1}") + Constant("Light0_LightIntensity", "1", "1") + Constant("Light0_LightRange", "1", "10") +
        "int Camera_Width = 4;\nint Camera_Height = 3;\nint Camera_NodeID = 0x10000003;\nint Camera_ParentID = 0;\nint Camera_TargetID = 0;\n" +
        Constant("Camera_ZoomFactor", "1", "2") +
        "float4x4 ViewMatrix;\nfloat4x4 ProjectionMatrix;\n" +
        "technique Scene { pass P0 { } }\n";
}
