// Stand-in for XNA Framework 3.1's ContentManager and ContentLoadException: assets come from their source files, never .xnb.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) { }

        // Resolved against the program's own folder.
        public string RootDirectory { get; set; } = "Content";

        // Loads an asset once; later loads of the same name return the same object.
        public virtual T Load<T>(string assetName)
        {
            assetName = assetName.Replace('\\', '/');
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
                loaded[assetName] = asset = Read(typeof(T), assetName);
            return (T)asset;
        }

        // Texture2D from <asset>.png, SpriteFont from .spritefont, Model from .obj, Song from .wma, anything else from .xml.
        object Read(Type type, string assetName)
        {
            string file = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName + (type == typeof(Texture2D) ? ".png"
                : type == typeof(SpriteFont) ? ".spritefont" : type == typeof(Model) ? ".obj" : type == typeof(Song) ? ".wma" : ".xml"));
            if (!File.Exists(file))
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found: " + file);
            if (type == typeof(Song))
                return new Song(assetName);
            if (type == typeof(Texture2D))
                return ReadPng(file, assetName);
            if (type == typeof(SpriteFont))
            {
                XDocument font = XDocument.Load(file);
                return new SpriteFont(Number(font, "Size"), Number(font, "Spacing"));
            }
            if (type == typeof(Model))
                return ReadObj(file);
            using (Stream stream = File.OpenRead(file))
                return new XmlSerializer(type).Deserialize(stream);
        }

        // A PNG file is its 8-byte signature, then the IHDR chunk: length, "IHDR", width and height (big-endian).
        static Texture2D ReadPng(string file, string assetName)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 24 || !b.Take(8).SequenceEqual(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 })
                || Encoding.ASCII.GetString(b, 12, 4) != "IHDR")
                throw new ContentLoadException("Error loading \"" + assetName + "\". Not a PNG file: " + file);
            return new Texture2D(assetName, BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20)));
        }

        // The value of the first element of that name in XNA's XML font description.
        static float Number(XDocument font, string element)
        {
            return float.Parse(font.Descendants().First(e => e.Name.LocalName == element).Value, CultureInfo.InvariantCulture);
        }

        // Each "o NAME" line starts a mesh of that name; its "v x y z" lines are its vertex positions. Other lines are unused.
        static Model ReadObj(string file)
        {
            List<string> names = new List<string>();
            List<List<float>> positions = new List<List<float>>();
            foreach (string line in File.ReadLines(file))
            {
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length > 1 && f[0] == "o" || f.Length > 3 && f[0] == "v" && names.Count == 0)
                {
                    names.Add(f[0] == "o" ? string.Join(" ", f.Skip(1)) : "default");
                    positions.Add(new List<float>());
                }
                if (f.Length > 3 && f[0] == "v")
                    for (int i = 1; i < 4; i++)
                        positions[positions.Count - 1].Add(float.Parse(f[i], CultureInfo.InvariantCulture));
            }
            return new Model(names.Select((name, i) => new ModelMesh(name, i, positions[i].ToArray())).ToList());
        }
    }

    public class ContentLoadException : Exception
    {
        internal ContentLoadException(string message) : base(message) { }
    }
}
