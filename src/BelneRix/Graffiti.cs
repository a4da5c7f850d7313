/*
 * Draws a line of text centred on a point, optionally over a background made of a cap image, a
 * mirrored copy of it and a stretched middle tile. It also saves and loads textures in the game's
 * storage container as raw pixel dumps: an Int32 pixel count followed by that many UInt32 values,
 * plus a separate Int32 photo count. The load methods read the count first, fill an array and copy
 * it into a texture sized from the preferred back buffer. TextBox needs LoadContent before Draw,
 * since Draw measures with Font. A PlayerIndex extension reports whether the signed-in gamer may
 * purchase content.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;

namespace BelneRix
{
    class TextBox
    {
        /// <summary>
        /// Anchor that Draw centres the text and background on horizontally; Y is the top edge of
        /// both.
        /// </summary>
        public Vector2 position = new Vector2(0f, 0f);

        /// <summary>
        /// Cap image, drawn as is on the left and mirrored on the right; while it is null, Draw
        /// shows plain text with no background.
        /// </summary>
        Texture2D end;
        /// <summary>
        /// Middle strip stretched between the caps; it is loaded only together with end.
        /// </summary>
        Texture2D tile;
        SpriteFont Font;

        public string Text = "";

        /// <summary>
        /// Alpha 0.7 leaves the text partly translucent.
        /// </summary>
        public Color Color = new Color(1f, 1f, 1f, 0.7f);
        public Color BackgroundColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Added only to the text position, never to the background pieces, so it moves the text
        /// inside its box.
        /// </summary>
        public Vector2 Offset = new Vector2();

        Demo game;

        public TextBox(Demo game)
        {
            this.game = game;
        }

        /// <summary>
        /// Only X changes. Draw already centres the text and its caps on position, so this puts
        /// position at the middle of the viewport: 640 for a viewport 1280 wide.
        /// </summary>
        public void CenterScreen()
        {
            float offset = game.graphics.GraphicsDevice.Viewport.Width / 2;
            position = new Vector2(offset, position.Y);
        }

        public void LoadContent(string font, string endImage, string tileImage)
        {
            // Draw measures Text with Font, so this must run before the first Draw.
            Font = game.Content.Load<SpriteFont>(font);
            // tileImage is read only when endImage is given; with no end image the background is
            // never drawn.
            if (endImage != null)
            {
                end = game.Content.Load<Texture2D>(endImage);
                tile = game.Content.Load<Texture2D>(tileImage);
            }
        }

        public void Draw(GameTime gameTime)
        {
            Vector2 measure = Font.MeasureString(Text);
            int len = (int)measure.X;

            // Half the measured width, using integer division: 201 gives -100. It is taken before
            // len is widened below, so the centring follows the text, not the cap.
            Vector2 center = new Vector2(-len / 2, 0);

            // Back-to-front sorting orders the pieces by layer depth, and SaveState restores the
            // device state when End runs.
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState, Matrix.Identity);

            if (this.end != null)
            {
                // Widening len to at least one cap width keeps the tile width, len - end.Width,
                // from going negative: a 30-pixel text with a 40-pixel cap gets a zero-width tile
                // and the two caps touch.
                if (len < end.Width)
                {
                    len = end.Width; 
                }

                // With position.X 640, a 200-pixel text and a 40-pixel cap, the left cap spans 520
                // to 560, the tile 560 to 720, the right cap 720 to 760 and the text 540 to 740,
                // all symmetric about 640.
                game.spriteBatch.Draw( 
                    end,
                    new Vector2(position.X - end.Width / 2, position.Y) + center,
                    BackgroundColor);

                // The same cap, flipped, placed len pixels after the left cap; its layer depth of
                // 1 sorts it behind the sprites drawn at the default depth under BackToFront.
                game.spriteBatch.Draw(
                    end,
                    new Rectangle((int)position.X + len + (int)center.X - end.Width / 2, (int)position.Y + (int)center.Y, end.Width, end.Height),
                    new Rectangle(0, 0, end.Width, end.Height),
                    BackgroundColor,
                    0f,
                    new Vector2(),
                    SpriteEffects.FlipHorizontally,
                    1f);

                // Starts where the left cap ends and is stretched to reach the right cap; its
                // height is the tile's own.
                game.spriteBatch.Draw(
                    tile,
                    new Rectangle((int)position.X + end.Width + (int)center.X - end.Width / 2, (int)position.Y + (int)center.Y, len - end.Width, tile.Height),
                    BackgroundColor);

                // The two half-cap terms cancel, leaving the text's left edge at position.X +
                // center.X; the extra 2 pixels down apply only in this branch.
                game.spriteBatch.DrawString(
                    Font,
                    Text,
                    Offset + new Vector2(position.X + end.Width / 2 + (int)center.X - end.Width / 2, position.Y+2),
                    Color);
            }
            else
            {
                // Without caps the text is centred by len directly.
                game.spriteBatch.DrawString(
                   Font,
                   Text,
                   Offset + new Vector2(position.X - len / 2, position.Y),
                   Color);
            }
            game.spriteBatch.End();
        }
    }

    public class LoadSave
    {
        Demo game;

        public LoadSave(Demo game)
        {
            this.game = game;
        }

        /// <summary>
        /// Holds only the pixel array, filled and written within a single call.
        /// </summary>
        public struct PlayerSaveGameData
        {
            public uint[] ScreenShot;
        }

        public void DoSaveGame(Texture2D tex, string painting)
        {
            // Everything here sits in a catch-all, so a null container or any I/O error ends the
            // save silently and the caller cannot tell it failed.
            try
            {
                PlayerSaveGameData saveData = new PlayerSaveGameData();
                // One uint per pixel in the order GetData returns them; a 1280x720 texture gives
                // 921,600 values and a file of 4 + 3,686,400 bytes.
                saveData.ScreenShot = new uint[tex.Width * tex.Height];
                tex.GetData<uint>(saveData.ScreenShot);

                // painting serves as the file name inside the container folder.
                string filename = Path.Combine(game.container.Path, painting);
                FileStream fileStream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);

                if (fileStream.CanWrite)
                {
                    BinaryWriter writer = new BinaryWriter(fileStream, System.Text.Encoding.UTF8);
                    // Length prefix first; the load methods read it to size their arrays.
                    writer.Write(saveData.ScreenShot.Length);

                    for (int i = 0; i < saveData.ScreenShot.Length; i++)
                    {
                        try
                        {
                            writer.Write((UInt32)saveData.ScreenShot[i]);
                        }
                        catch
                        {
                            // A failed write closes both streams and returns, leaving the file
                            // partly written.
                            writer.Close();
                            fileStream.Close();
                            return;
                        }
                    }
                    writer.Close();
                }
                fileStream.Close();
                GC.Collect();
            }
            catch
            {

            }
        }

        public void DoSavePhotos(Texture2D tex)
        {
            // A null texture writes nothing and leaves any existing Photos file untouched.
            if (tex == null)
            {
                return;
            }

            PlayerSaveGameData saveData = new PlayerSaveGameData();

            // Fixed file name, so every call writes into the same Photos file.
            string filename = Path.Combine(game.container.Path, "Photos");
            FileStream fileStream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);

            if (fileStream.CanWrite)
            {
                saveData.ScreenShot = new uint[tex.Width * tex.Height];
                tex.GetData<uint>(saveData.ScreenShot);

                BinaryWriter writer = new BinaryWriter(fileStream, System.Text.Encoding.UTF8);
                writer.Write(saveData.ScreenShot.Length);

                for (int i = 0; i < saveData.ScreenShot.Length; i++)
                {
                    // Only IOException is caught here; other exceptions, and any thrown by
                    // File.Open above, reach the caller.
                    try
                    {
                        writer.Write((UInt32)saveData.ScreenShot[i]);
                        
                    }
                    catch (System.IO.IOException)
                    {
                        writer.Close();
                        fileStream.Close();
                        return;
                    }
                }

                writer.Close();
            }
            fileStream.Close();

            GC.Collect();
        }

        public void DoSavePhotoCount(int photoCount)
        {
            string filename = Path.Combine(game.container.Path, "PhotoCount");
            FileStream fileStream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);

            if (fileStream.CanWrite)
            {
                BinaryWriter writer = new BinaryWriter(fileStream, System.Text.Encoding.UTF8);

                try
                {
                    // A single 4-byte Int32, read back by DoLoadPhotoCount.
                    writer.Write(photoCount);
                }
                catch (System.IO.IOException)
                {
                    writer.Close();
                    fileStream.Close();
                    return;
                }
                writer.Close();
            }
            fileStream.Close();

            GC.Collect();
        }

        public int DoLoadPhotoCount()
        {
            // 0 is returned for no container, no file, a failed read or any other exception, so a
            // result of 0 does not prove the saved count was 0.
            try
            {
                int count = 0;

                if (game.container == null)
                {
                    return 0;
                }

                string filename = Path.Combine(game.container.Path, "PhotoCount");
                if (!File.Exists(filename))
                {
                    return 0;
                }

                FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                if (fileStream.CanRead)
                {
                    BinaryReader reader = new BinaryReader(fileStream, System.Text.Encoding.UTF8);

                    try
                    {
                        count = reader.ReadInt32();
                    }
                    catch (System.IO.IOException)
                    {
                        reader.Close();
                        fileStream.Close();
                        return 0;
                    }

                    reader.Close();
                }

                fileStream.Close();
                GC.Collect();
                return count;
            }
            catch
            {
                return 0;
            }
        }        

        public Texture2D DoLoadPhotos()
        {
            if (game.container == null)
            {
                return null;
            }
           
            // Made before the file check and sized from the preferred back buffer; it is disposed
            // only on the missing-file path.
            Texture2D returnTex = new Texture2D(game.graphics.GraphicsDevice, game.graphics.PreferredBackBufferWidth, game.graphics.PreferredBackBufferHeight, 1, TextureUsage.None, SurfaceFormat.Color);

            try
            {
                string filename = Path.Combine(game.container.Path, "Photos");
                if (!File.Exists(filename))
                {
                    // A missing Photos file also resets the game's photoCount before returning
                    // null.
                    game.photoCount = 0;
                    returnTex.Dispose();
                    return null;
                }

                FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                if (fileStream.CanRead)
                {
                    PlayerSaveGameData saveData = new PlayerSaveGameData();
                    BinaryReader reader = new BinaryReader(fileStream, System.Text.Encoding.UTF8);
                    // The stored count, not the texture size, sets how many pixels are read.
                    saveData.ScreenShot = new uint[reader.ReadInt32()];

                    for (int i = 0; i < saveData.ScreenShot.Length; i++)
                    {
                        try
                        {
                            saveData.ScreenShot[i] = reader.ReadUInt32();
                        }
                        catch (System.IO.IOException)
                        {
                            reader.Close();
                            fileStream.Close();
                            // A read failure returns the texture with none of the saved pixels
                            // set, where DoLoadGame would return null.
                            return returnTex;
                        }
                    }
                    reader.Close();
                    returnTex.SetData<uint>(saveData.ScreenShot);
                }

                fileStream.Close();
                GC.Collect();
            }
            catch
            {

            }

            // Also reached after a swallowed exception, so a non-null result need not hold loaded
            // pixels.
            return returnTex;
        }

        public Texture2D DoLoadGame(string painting)
        {
            try
            {
                // A null container throws here, and the catch below turns that into null.
                string filename = Path.Combine(game.container.Path, painting);

                // A disconnected storage device gives null before any file is touched.
                if (!game.container.StorageDevice.IsConnected)
                {
                    return null;
                }

                if (!File.Exists(filename))
                {
                    return null;
                }
                
                // The texture is made only once there is a file to read into it.
                Texture2D returnTex = new Texture2D(game.graphics.GraphicsDevice, game.graphics.PreferredBackBufferWidth, game.graphics.PreferredBackBufferHeight, 1, TextureUsage.None, SurfaceFormat.Color);
                FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                if (fileStream.CanRead)
                {
                    PlayerSaveGameData saveData = new PlayerSaveGameData();
                    BinaryReader reader = new BinaryReader(fileStream, System.Text.Encoding.UTF8);
                    saveData.ScreenShot = new uint[reader.ReadInt32()];

                    for (int i = 0; i < saveData.ScreenShot.Length; i++)
                    {
                        try
                        {
                            saveData.ScreenShot[i] = reader.ReadUInt32();
                        }
                        catch (System.IO.IOException)
                        {
                            reader.Close();
                            fileStream.Close();
                            // Any read failure gives null, so callers see either a filled texture
                            // or nothing.
                            return null;
                        }
                        
                    }
                    reader.Close();
                    returnTex.SetData<uint>(saveData.ScreenShot);
                }

                fileStream.Close();
                GC.Collect();
                return returnTex;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }

    public static class PlayerIndexExtensions
    {
        /// <summary>
        /// Extension method, called as player.CanBuyGame().
        /// </summary>
        public static bool CanBuyGame(this PlayerIndex player)
        {
            // Null when nobody is signed in at that index, which yields false.
            SignedInGamer signedIn = Gamer.SignedInGamers[player];
            if (signedIn == null)
            {
                return false;
            }

            return signedIn.Privileges.AllowPurchaseContent;
        }
    }
}
