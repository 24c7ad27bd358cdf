// Stand-in for Managed DirectX 1.1 D3DX (Effect, EffectHandle, EffectPool, Mesh, TextureLoader).
// Effect.FromStream reads the global parameter declarations of an effect file's plain text form
// (`int NodeCount = 2;`, `float N[18] = {..};`, `string S = "a.x";`, `technique T { pass P {} }`).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.DirectX.Direct3D
{
    public class Direct3DXException : DirectXException { }

    public class EffectPool { }

    public class EffectHandle
    {
        internal readonly string Name;
        internal EffectHandle(string name) { Name = name; }
    }

    public class Effect : IDisposable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<int> techniquePasses = new List<int>();
        readonly Dictionary<string, EffectHandle> handles = new Dictionary<string, EffectHandle>();
        public EffectHandle Technique;
        /// <summary>Passes drawn since the effect was made.</summary>
        public int PassesApplied;

        static readonly Regex Comments = new Regex(@"//[^\n]*|/\*.*?\*/", RegexOptions.Singleline);
        static readonly Regex Declaration = new Regex(
            @"^(?:(?:static|const|uniform|shared)\s+)*(\w+)\s+(\w+)\s*(?:\[\s*\d*\s*\])?\s*(?::\s*\w+)?\s*(?:<[^>]*>)?\s*(?:=\s*(.*))?$",
            RegexOptions.Singleline);

        public static Effect FromStream(Device device, Stream stream, string includeFile, ShaderFlags flags, EffectPool pool)
        {
            string text = new StreamReader(stream).ReadToEnd();
            // The include file, flags and pool are ignored and nothing is compiled; only global
            // declarations and technique pass counts are read, where the real FromStream compiles
            // the effect.
            return new Effect(Comments.Replace(text, " "));
        }

        Effect(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                int start = i, depth = 0;
                // A statement ends at ';' outside braces, or where a top-level block closes.
                for (; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c == '"') { i = text.IndexOf('"', i + 1); if (i < 0) throw new Direct3DXException(); continue; }
                    if (c == '{') depth++;
                    else if (c == '}' && --depth == 0 && Regex.IsMatch(text.Substring(start, i - start), @"^\s*(technique|pass|sampler|struct|float\w*\s+\w+\s*\()")) { i++; break; }
                    else if (c == ';' && depth == 0) { i++; break; }
                }
                Statement(text.Substring(start, i - start).Trim().TrimEnd(';').Trim());
            }
        }

        void Statement(string s)
        {
            if (s.Length == 0) return;
            if (s.StartsWith("technique"))
            {
                techniquePasses.Add(Regex.Matches(s, @"\bpass\b").Count);
                return;
            }
            Match m = Declaration.Match(s);
            if (!m.Success || s.Contains("(")) return;
            string type = m.Groups[1].Value, name = m.Groups[2].Value, init = m.Groups[3].Value.Trim();
            if (init.StartsWith("\""))
                values[name] = init.Trim('"');
            else if (type == "string")
                values[name] = "";
            else
            {
                List<double> numbers = new List<double>();
                foreach (Match n in Regex.Matches(init, @"0[xX][0-9a-fA-F]+|[-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?|\btrue\b|\bfalse\b"))
                    numbers.Add(n.Value == "true" ? 1 : n.Value == "false" ? 0 : n.Value.StartsWith("0x") || n.Value.StartsWith("0X")
                        ? Convert.ToInt64(n.Value, 16) : double.Parse(n.Value, CultureInfo.InvariantCulture));
                values[name] = numbers.ToArray();
            }
        }

        /// <summary>Null for a name the effect does not declare.</summary>
        public EffectHandle GetParameter(EffectHandle parent, string name)
        {
            if (!values.ContainsKey(name)) return null;
            lock (handles)
            {
                if (!handles.TryGetValue(name, out EffectHandle h)) handles[name] = h = new EffectHandle(name);
                return h;
            }
        }
        public EffectHandle GetTechnique(int index) => index < techniquePasses.Count ? new EffectHandle("technique" + index) : null;

        object Get(EffectHandle h)
        {
            if (h == null) throw new Direct3DXException();
            return values[h.Name];
        }
        double[] Numbers(EffectHandle h) => Get(h) as double[] ?? new double[0];
        // Numbers are kept as double so that integer IDs such as 0x10000001 stay exact.
        float At(double[] f, int i) => i < f.Length ? (float)f[i] : 0;

        public int GetValueInteger(EffectHandle h) { double[] f = Numbers(h); return f.Length > 0 ? (int)f[0] : 0; }
        public float GetValueFloat(EffectHandle h) => At(Numbers(h), 0);
        public bool GetValueBoolean(EffectHandle h) => At(Numbers(h), 0) != 0;
        public string GetValueString(EffectHandle h) => Get(h) as string;
        public Texture GetValueTexture(EffectHandle h) => Get(h) as Texture;
        public float[] GetValueFloatArray(EffectHandle h, int count)
        {
            float[] r = new float[count];
            double[] f = Numbers(h);
            for (int i = 0; i < r.Length; i++) r[i] = At(f, i);
            return r;
        }
        public Vector4 GetValueVector(EffectHandle h)
        {
            double[] f = Numbers(h);
            return new Vector4(At(f, 0), At(f, 1), At(f, 2), At(f, 3));
        }
        // A value set through a handle the effect does not declare goes nowhere.
        void Set(EffectHandle h, object value) { if (h != null) values[h.Name] = value; }
        public void SetValue(EffectHandle h, float v) => Set(h, new double[] { v });
        public void SetValue(EffectHandle h, int v) => Set(h, new double[] { v });
        public void SetValue(EffectHandle h, bool v) => Set(h, new double[] { v ? 1 : 0 });
        public void SetValue(EffectHandle h, Vector4 v) => Set(h, new double[] { v.X, v.Y, v.Z, v.W });
        public void SetValue(EffectHandle h, Matrix m) => Set(h, new double[] { m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44 });
        public void SetValue(EffectHandle h, BaseTexture t) => Set(h, t);

        /// <summary>
        /// Begin gives the pass count of the first technique whatever Technique holds, and 0 when
        /// none is set, whereas the real Begin uses the current technique.
        /// </summary>
        public int Begin(FX flags) => Technique != null && techniquePasses.Count > 0 ? techniquePasses[0] : 0;
        /// <summary>
        /// Pass only counts; the real Pass applies that pass's states and shaders to the device.
        /// </summary>
        public void Pass(int pass) { PassesApplied++; }
        public void End() { }
        public void Dispose() { }
    }

    [Flags] public enum ShaderFlags { None = 0 }

    /// <summary>A mesh file's subsets; each DrawSubset draws one through the device.</summary>
    public class Mesh : IDisposable
    {
        readonly Device device;
        public readonly byte[] Data;
        Mesh(Device device, byte[] data) { this.device = device; Data = data; }
        public static Mesh FromStream(Stream stream, MeshFlags flags, Device device)
        {
            MemoryStream m = new MemoryStream();
            stream.CopyTo(m);
            return new Mesh(device, m.ToArray());
        }
        /// <summary>
        /// DrawSubset records one triangle list of one primitive whatever the subset, while the
        /// real mesh draws that subset's triangles.
        /// </summary>
        public void DrawSubset(int attribute) { device.Record(PrimitiveType.TriangleList, 1); }
        public void Dispose() { }
    }

    /// <summary>Reads the image only for its size.</summary>
    public static class TextureLoader
    {
        public static Texture FromStream(Device device, Stream stream)
        {
            // Only the image's size is kept; the real loader copies its pixels into the texture.
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                return new Texture(device, image.Width, image.Height, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
        }
    }
}
