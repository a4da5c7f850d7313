// Stand-in for the XNA Framework 3.1: the content manager. Every asset is missing art, so Load gives a
// blank placeholder, the same object for the same name: a 64x64 opaque white texture (real art has a
// size, and the game places sprites by origins in texels), a font with fixed metrics, a model with
// no meshes, an effect that keeps its parameters, or a video with nothing to play.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        Game game;
        Dictionary<string, object> loaded = new Dictionary<string, object>();

        internal ContentManager(Game game)
        {
            this.game = game;
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string key = typeof(T).Name + ":" + assetName.Replace('/', '\\');
            lock (loaded)
            {
                object asset;
                if (!loaded.TryGetValue(key, out asset))
                {
                    asset = Placeholder(typeof(T));
                    loaded[key] = asset;
                }
                return (T)asset;
            }
        }

        object Placeholder(Type type)
        {
            if (type == typeof(Texture2D))
            {
                Texture2D texture = new Texture2D(game.GraphicsDevice, 64, 64);
                Array.Fill(texture.pixels, Color.White.PackedValue);
                return texture;
            }
            if (type == typeof(SpriteFont)) return new SpriteFont();
            if (type == typeof(Model)) return new Model();
            if (type == typeof(Effect)) return new Effect();
            if (type == typeof(Video)) return new Video();
            throw new NotSupportedException("No placeholder for " + type.Name);
        }
    }
}
