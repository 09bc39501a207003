// Stand-in for Unity's assets and Resources folder, written for this project; not the engine.
// Resources are read from the Resources folder beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        /// <summary>
        /// The pivot is in normalized units here, as in Unity's Sprite.Create; it is kept in pixels.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite
            {
                name = texture.name,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }

        /// <summary>
        /// Host call: a blank sprite of the given name, for art the scenes would hold.
        /// </summary>
        public static Sprite Placeholder(string name)
        {
            return Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        }
    }

    public static class Resources
    {
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(Folder, path);
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string extension in new[] { ".csv", ".txt" })
                {
                    if (File.Exists(basePath + extension))
                    {
                        return new TextAsset(File.ReadAllText(basePath + extension)) { name = name } as T;
                    }
                }
            }
            else if (typeof(T) == typeof(Sprite) && File.Exists(basePath + ".png"))
            {
                // Width and height are the big-endian numbers at bytes 16 and 20 of the PNG header.
                byte[] header = new byte[24];
                using (FileStream stream = File.OpenRead(basePath + ".png"))
                {
                    stream.ReadExactly(header);
                }
                int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
                Texture2D texture = new Texture2D(width, height) { name = name };
                return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f)) as T;
            }
            return null;
        }
    }
}
