/*
 * Builds a browsable catalogue of decal textures sorted into named groups, lets a gamepad step
 * through them, and passes the chosen texture to the game's paint tools. The constructor only
 * records texture names per group in DecalList. LoadContent must run next: it loads each texture,
 * wraps it in a DecalMenuItem, files it under its group and selects the first item of the first
 * group. Init, Update and Draw all read currentItems or CurrentlySelected, so they depend on that
 * step. Update turns thumbstick input into item and group changes through SetCurrentlySelected,
 * which wraps the index, notifies the painters and remembers the choice per group. Draw shows a
 * drifting preview of the selection with the previous, current and next group names.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections;

namespace BelneRix
{
    public class DecalMenu
    {
        private Demo game;
        /// <summary>
        /// Holds DecalGroup structs boxed as objects, so each cast reads a copy; a changed field
        /// only sticks once the copy is stored back, as SetCurrentlySelected does with
        /// SelectedIndex. Order here is the browsing order, and it wraps at both ends.
        /// </summary>
        private ArrayList Groups = new ArrayList();
        private int currentGroupIndex = 0;
        private string menuGroupText = "";
        /// <summary>
        /// Milliseconds since the last group change; Update allows no new group change until this
        /// reaches inputDelayTime + 100, which is 240 ms.
        /// </summary>
        private float grouptimer = 0;

        private TextBox previousGroupText;
        private TextBox nextGroupText;
        private TextBox paintGroupText;

        /// <summary>
        /// Pending entry from the constructor: a content name under Decals plus its group. Group is
        /// a struct copy, but its Items field refers to the same ArrayList as the copy in Groups,
        /// so items LoadContent adds through it land in the real group.
        /// </summary>
        private struct Decal
        {
            public DecalGroup Group;
            public string Texture;
        }

        private struct DecalGroup
        {
            public string Name;
            public ArrayList Items;
            /// <summary>
            /// Index of the item last chosen in this group, so returning to the group restores it;
            /// starts at 0.
            /// </summary>
            public int SelectedIndex;
        }

        /// <summary>
        /// Every Decal recorded by AddDecal, in call order; LoadContent walks it once to load the
        /// textures.
        /// </summary>
        private ArrayList DecalList = new ArrayList();
        /// <summary>
        /// Items of the group at currentGroupIndex; null until LoadContent runs.
        /// </summary>
        ArrayList currentItems;
        /// <summary>
        /// Minimum milliseconds between item steps; group steps need 100 more.
        /// </summary>
        private float inputDelayTime = 140.0f;

        /// <summary>
        /// Drift offset added to the preview's fixed screen position in Draw.
        /// </summary>
        Vector2 Position = new Vector2();

        public DecalMenuItem CurrentlySelected;
        /// <summary>
        /// Index within currentItems; a navigation step can briefly push it to -1 or Count until
        /// SetCurrentlySelected wraps it.
        /// </summary>
        int CurrentlySelectedIndex;

        public DecalMenu(Demo _game)
        {
            game = _game;
            // The gold label shows the current group and item count; the other two show the
            // neighbouring group names.
            paintGroupText = new TextBox(game);
            paintGroupText.Offset = new Vector2(0, -20);
            paintGroupText.Color = Color.Gold;
            previousGroupText = new TextBox(game);
            previousGroupText.Offset = new Vector2(0, -3);
            nextGroupText = new TextBox(game);
            nextGroupText.Offset = new Vector2(0, -4);

            //add decals to groups
            DecalGroup Decal_Outlines = new DecalGroup();
            // Each group gets its own Items list before any AddDecal call, because the Decal
            // records keep copies of the struct and must share this list reference.
            Decal_Outlines.Items = new ArrayList();
            Decal_Outlines.Name = "Outlines";
            Groups.Add(Decal_Outlines);

            // Adds Spray_1 through Spray_61; the names come from plain concatenation, so they have
            // no zero padding.
            for (int i = 1; i <= 61; i++)
            {
                AddDecal("Spray_" + i, Decal_Outlines);
            }

            DecalGroup Decal_Letters = new DecalGroup();
            Decal_Letters.Items = new ArrayList();
            Decal_Letters.Name = "Letters";
            Groups.Add(Decal_Letters);

            for (int i = 1; i <= 36; i++)
            {
                AddDecal("alp_" + i, Decal_Letters);
            }

            DecalGroup Decal_Arrows = new DecalGroup();
            Decal_Arrows.Items = new ArrayList();
            Decal_Arrows.Name = "Arrows";
            Groups.Add(Decal_Arrows);

            AddDecal("arrow_01", Decal_Arrows);
            AddDecal("arrow_02", Decal_Arrows);
            AddDecal("arrow_03", Decal_Arrows);
            AddDecal("arrow_04", Decal_Arrows);
            AddDecal("arrow_05", Decal_Arrows);
            AddDecal("arrow_06", Decal_Arrows);
            AddDecal("arrow_07", Decal_Arrows);

            DecalGroup Decal_Faces = new DecalGroup();
            Decal_Faces.Items = new ArrayList();
            Decal_Faces.Name = "Faces";
            Groups.Add(Decal_Faces);

            AddDecal("face_01", Decal_Faces);
            AddDecal("face_02", Decal_Faces);
            AddDecal("face_03", Decal_Faces);
            AddDecal("face_04", Decal_Faces);
            AddDecal("face_05", Decal_Faces);
            AddDecal("face_06", Decal_Faces);
            AddDecal("face_07", Decal_Faces);
            AddDecal("face_08", Decal_Faces);
            AddDecal("face_09", Decal_Faces);
            AddDecal("face_10", Decal_Faces);
            AddDecal("face_11", Decal_Faces);

            DecalGroup Decal_BubblesClouds = new DecalGroup();
            Decal_BubblesClouds.Items = new ArrayList();
            Decal_BubblesClouds.Name = "Bubbles & Clouds";
            Groups.Add(Decal_BubblesClouds);

            AddDecal("bubblecloud_01", Decal_BubblesClouds);
            AddDecal("bubblecloud_02", Decal_BubblesClouds);
            AddDecal("bubblecloud_03", Decal_BubblesClouds);
            AddDecal("bubblecloud_04", Decal_BubblesClouds);
            AddDecal("bubblecloud_05", Decal_BubblesClouds);
            AddDecal("bubblecloud_06", Decal_BubblesClouds);
            AddDecal("bubblecloud_07", Decal_BubblesClouds);

            DecalGroup Decal_Human = new DecalGroup();
            Decal_Human.Items = new ArrayList();
            Decal_Human.Name = "Human";
            Groups.Add(Decal_Human);

            AddDecal("human_01", Decal_Human);
            AddDecal("human_02", Decal_Human);
            AddDecal("human_03", Decal_Human);
            AddDecal("human_05", Decal_Human);
            AddDecal("human_06", Decal_Human);
            AddDecal("human_07", Decal_Human);

            DecalGroup Decal_Items = new DecalGroup();
            Decal_Items.Items = new ArrayList();
            Decal_Items.Name = "Items";
            Groups.Add(Decal_Items);

            AddDecal("items_01", Decal_Items);
            AddDecal("items_02", Decal_Items);
            AddDecal("items_03", Decal_Items);
            AddDecal("items_04", Decal_Items);
            AddDecal("items_05", Decal_Items);
            AddDecal("items_06", Decal_Items);
            AddDecal("items_07", Decal_Items);

            DecalGroup Decal_Misc = new DecalGroup();
            Decal_Misc.Items = new ArrayList();
            Decal_Misc.Name = "Misc";
            Groups.Add(Decal_Misc);

            AddDecal("misc_01", Decal_Misc);
            AddDecal("misc_02", Decal_Misc);
            AddDecal("misc_03", Decal_Misc);
            AddDecal("misc_04", Decal_Misc);
            AddDecal("misc_05", Decal_Misc);
            AddDecal("misc_06", Decal_Misc);
            AddDecal("misc_07", Decal_Misc);
            AddDecal("misc_08", Decal_Misc);
            AddDecal("misc_09", Decal_Misc);
            AddDecal("misc_10", Decal_Misc);

            DecalGroup Decal_Splats = new DecalGroup();
            Decal_Splats.Items = new ArrayList();
            Decal_Splats.Name = "Splats";
            Groups.Add(Decal_Splats);

            AddDecal("splat_01", Decal_Splats);
            AddDecal("splat_02", Decal_Splats);
            AddDecal("splat_03", Decal_Splats);
            AddDecal("splat_04", Decal_Splats);
            AddDecal("splat_05", Decal_Splats);
            AddDecal("splat_06", Decal_Splats);
            AddDecal("splat_07", Decal_Splats);
            AddDecal("splat_08", Decal_Splats);
            AddDecal("splat_09", Decal_Splats);

            DecalGroup Urban = new DecalGroup();
            Urban.Items = new ArrayList();
            Urban.Name = "Urban";
            Groups.Add(Urban);

            // Strict less-than: this adds urban_1 to urban_23, and the vehicles loop below adds
            // vehicles_1 to vehicles_12.
            for (int i = 1; i < 24; i++)
            {
                AddDecal("urban_" + i, Urban);
            }

            DecalGroup Decal_Vehicles = new DecalGroup();
            Decal_Vehicles.Items = new ArrayList();
            Decal_Vehicles.Name = "Vehicles";
            Groups.Add(Decal_Vehicles);

            for (int i = 1; i < 13; i++)
            {
                AddDecal("vehicles_" + i, Decal_Vehicles);
            }

            DecalGroup Stamps = new DecalGroup();
            Stamps.Items = new ArrayList();
            Stamps.Name = "Stamps";
            Groups.Add(Stamps);

            AddDecal("decal_01", Stamps);
            AddDecal("decal_02", Stamps);
            AddDecal("decal_03", Stamps);
            AddDecal("decal_04", Stamps);
            AddDecal("decal_05", Stamps);
            AddDecal("decal_06", Stamps);
            AddDecal("decal_07", Stamps);
            AddDecal("xodus", Stamps);

            DecalGroup Titles = new DecalGroup();
            Titles.Items = new ArrayList();
            Titles.Name = "Titles";
            Groups.Add(Titles);

            AddDecal("title_01", Titles);
            AddDecal("title_02", Titles);

            DecalGroup Stars = new DecalGroup();
            Stars.Items = new ArrayList();
            Stars.Name = "Stars";
            Groups.Add(Stars);

            AddDecal("stars_01", Stars);
            AddDecal("stars_02", Stars);


            DecalGroup Nature = new DecalGroup();
            Nature.Items = new ArrayList();
            Nature.Name = "Nature";
            Groups.Add(Nature);

            AddDecal("nature_01", Nature);
            AddDecal("nature_02", Nature);
            AddDecal("nature_03", Nature);
            AddDecal("nature_04", Nature);
        }

        /// <summary>
        /// Records only the name and group; no texture is loaded until LoadContent, so the
        /// constructor touches no content.
        /// </summary>
        private void AddDecal(string DecalTexture, DecalGroup Group)
        {
            Decal decal = new Decal();
            decal.Texture = DecalTexture;
            decal.Group = Group;
            DecalList.Add(decal);
        }

        /// <summary>
        /// Wraps out-of-range indices so stepping past either end cycles: any index at or past
        /// Count becomes 0 and any negative one becomes the last item. With the 36 Letters, 36
        /// becomes 0 and -1 becomes 35. The current group needs at least one item, since index 0 is
        /// then read.
        /// </summary>
        public void SetCurrentlySelected(int index)
        {
            if (index >= currentItems.Count)
            {
                index = 0;
            }
            if (index < 0)
            {
                index = currentItems.Count - 1;
            }
            CurrentlySelectedIndex = index;
            CurrentlySelected = (DecalMenuItem)currentItems[index];
            //handle decal selection
            CurrentlySelected.onSelected();
            game.paint.SetDecal(CurrentlySelected.Decal);
            game.paint2.SetDecal(CurrentlySelected.Decal);
            game.projectorPaint.SetDecal(CurrentlySelected.Decal);
            // The remembered index is set on an unboxed copy and then written back; without the
            // write-back it would be lost.
            DecalGroup group = (DecalGroup)Groups[currentGroupIndex];
            group.SelectedIndex = CurrentlySelectedIndex;
            Groups[currentGroupIndex] = group;
         
        }

        /// <summary>
        /// Needs LoadContent first, since it indexes currentItems. Points CurrentlySelected at the
        /// first item without raising its event or updating the painters, and caches the current
        /// group's name.
        /// </summary>
        public void Init()
        {
            CurrentlySelected = (DecalMenuItem)currentItems[0];
            DecalGroup currGroup = (DecalGroup)Groups[currentGroupIndex];
            menuGroupText = currGroup.Name;
        }

        /// <summary>
        /// Steps forward through Groups with wrap, so the last group leads back to Outlines, then
        /// restores that group's remembered item and restarts the group delay. currentItems must be
        /// swapped before SetCurrentlySelected, which indexes it.
        /// </summary>
        public void NextGroup()
        {
            game.audioManager.PlayFX("StarMenuNav");
            currentGroupIndex++;
            if (currentGroupIndex == Groups.Count)
            {
                currentGroupIndex = 0;
            }
            DecalGroup currGroup = (DecalGroup)Groups[currentGroupIndex];
            menuGroupText = currGroup.Name;
            currentItems = currGroup.Items;
            SetCurrentlySelected(currGroup.SelectedIndex);
            grouptimer = 0.0f;
        }

        /// <summary>
        /// Mirror of NextGroup: from index 0 it wraps to the last group, Nature.
        /// </summary>
        public void PrevGroup()
        {
            game.audioManager.PlayFX("StarMenuNav");
            currentGroupIndex--;
            if (currentGroupIndex == -1)
            {
                currentGroupIndex = Groups.Count - 1;
            }

            DecalGroup currGroup = (DecalGroup)Groups[currentGroupIndex];
            currentItems = currGroup.Items;
            menuGroupText = currGroup.Name;
            SetCurrentlySelected(currGroup.SelectedIndex);
            grouptimer = 0.0f;
        }

        /// <summary>
        /// Must run before Init, Update or Draw. Loads the fonts and the Brush2 backing texture,
        /// then turns each recorded Decal into a DecalMenuItem appended to its group's shared Items
        /// list. Item order within a group therefore matches the AddDecal call order.
        /// </summary>
        public void LoadContent()
        {
            paintGroupText.LoadContent("Fonts\\paint01", "UI\\TitleLeftSmall", "UI\\TitleTileSmall");
            decalBack = game.Content.Load<Texture2D>("Brush2");
            previousGroupText.LoadContent("Fonts\\DemoFont", "UI\\TitleLeftSmall", "UI\\TitleTileSmall");
            nextGroupText.LoadContent("Fonts\\DemoFont", "UI\\TitleLeftSmall", "UI\\TitleTileSmall");

            foreach (Decal decal in DecalList)
            {
                Texture2D decalTexture = game.Content.Load<Texture2D>("Decals\\" + decal.Texture);
                DecalMenuItem menuItem = new DecalMenuItem(game, decalTexture);
                decal.Group.Items.Add(menuItem);
            }

            // Starts on item 0 of group 0, which also pushes that decal to the painters.
            DecalGroup currGroup = (DecalGroup)Groups[0];
            currentItems = currGroup.Items;
            CurrentlySelectedIndex = 0;
            SetCurrentlySelected(CurrentlySelectedIndex);
            currentGroupIndex = 0;
        }

        /// <summary>
        /// Moves to the next item (index up by one) and is called for a rightward stick. Resetting
        /// timer starts the 140 ms wait before the next item step.
        /// </summary>
        private void NavigateLeft()
        {
            game.audioManager.PlayFX("StarMenuNav");
            CurrentlySelectedIndex++;
            SetCurrentlySelected(CurrentlySelectedIndex);
            timer = 0.0f;
            game.controller.SetControllerVibration(0, new Vector2(0.3f, 0));
        }

        /// <summary>
        /// Moves to the previous item and is called for a leftward stick; index -1 wraps to the
        /// group's last item in SetCurrentlySelected.
        /// </summary>
        private void NavigateRight()
        {
            game.audioManager.PlayFX("StarMenuNav");
            CurrentlySelectedIndex--;
            SetCurrentlySelected(CurrentlySelectedIndex);
            timer = 0.0f;
            game.controller.SetControllerVibration(0, new Vector2(0.3f, 0));
        }

        /// <summary>
        /// Milliseconds since the last item step.
        /// </summary>
        float timer = 0;

        /// <summary>
        /// Both timers grow by the frame's milliseconds. The flip toggles are read before the delay
        /// check, so they respond on every update. Item steps need 140 ms since the last one, and
        /// the stick tilt must pass 0.7 in either direction.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            grouptimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            CurrentlySelected.Update(gameTime);

            if (game.controller.IsAnyButtonPressed(Buttons.X))
            {
                flipHorizontal = !flipHorizontal;
            }

            if (game.controller.IsAnyButtonPressed(Buttons.B))
            {
                flipVertical = !flipVertical;
            }

            if (timer < inputDelayTime)
            {
                return;
            }

            if (CurrentlySelected == null)
            {
                return;
            }

            if (game.controller.GetGamePadLeftThumbStick(0).X < -0.7f)
            {
                NavigateRight();
            }
            if (game.controller.GetGamePadLeftThumbStick(0).X > 0.7f)
            {
                NavigateLeft();
            }


            // Returning here only skips group input, so an item step above may already have
            // happened in this update; group steps need 240 ms since the last group change.
            if (grouptimer < inputDelayTime + 100.0f)
            {
                return;
            }

            if (game.controller.GetGamePadLeftThumbStick(0).Y > 0.7f)
            {
                
                NextGroup();
                
            }
            if (game.controller.GetGamePadLeftThumbStick(0).Y < -0.7f)
            {
                PrevGroup();

            }
        }
        /// <summary>
        /// Phase accumulators, in seconds, for the drift in Draw.
        /// </summary>
        float sinTimeY = 0;
        float sinTimeX = 0;
        /// <summary>
        /// Toggled by the X and B buttons in Update.
        /// </summary>
        bool flipHorizontal;
        bool flipVertical;
        Texture2D decalBack;

        public void Draw(GameTime gameTime)
        {
            // TimeSpan ticks are 100 ns, so dividing by 10,000,000 gives the frame time in
            // seconds; a 1/60 s frame gives about 0.0167.
            float time = (float)(gameTime.ElapsedGameTime.Ticks / 10000000.0f);
            sinTimeY += time*1.0f;
            sinTimeX += time*2.0f;
            // Position sums velocities of 10·sin(t) and 20·sin(2t), which integrate to about
            // 10(1−cos t) and 10(1−cos 2t). Both axes swing between 0 and 20 pixels from the base
            // point, X about every 6.3 s and Y about every 3.1 s.
            Position.X += (float)System.Math.Sin((float)(sinTimeY)) * 10 * time;
            Position.Y += (float)System.Math.Sin((float)(sinTimeX)) * 20 * time;

            game.spriteBatch.Begin();
            // Average of the paint colour's red, green and blue on a 0–1 scale. A colour above 0.5
            // gets a black backing, otherwise a white one, each 80% opaque, so the tinted preview
            // stays visible.
            float brightness = (game.paint.GetColour().ToVector3().X + game.paint.GetColour().ToVector3().Y + game.paint.GetColour().ToVector3().Z) / 3;
            if (brightness > 0.5f)
            {
                // The backing takes a region twice the decal's size from Brush2, uses Brush2's own
                // centre as its origin, scales it 5x and places it 2 px right of and below the
                // decal.
                game.spriteBatch.Draw(decalBack, Position + new Vector2(514, 302), new Rectangle(0, 0, CurrentlySelected.Decal.Width * 2, CurrentlySelected.Decal.Height * 2), new Color(0, 0, 0, 0.8f),
                                       0, new Vector2(decalBack.Width / 2, decalBack.Height / 2), 5, SpriteEffects.None, 1);
            }
            else
            {
                game.spriteBatch.Draw(decalBack, Position + new Vector2(514, 302), new Rectangle(0, 0, CurrentlySelected.Decal.Width * 2, CurrentlySelected.Decal.Height * 2), new Color(1, 1, 1, 0.8f),
                                   0, new Vector2(decalBack.Width / 2, decalBack.Height / 2), 5, SpriteEffects.None, 1);

            }
            // The decal is tinted with the paint colour, centred on its own middle at 1.5x scale.
            // It is drawn after the backing, and with the default Begin, later draws land on top.
            game.spriteBatch.Draw(CurrentlySelected.Decal, Position + new Vector2(512, 300), new Rectangle(0, 0, CurrentlySelected.Decal.Width, CurrentlySelected.Decal.Height), game.paint.GetColour(),
                                     0, new Vector2(CurrentlySelected.Decal.Width / 2, CurrentlySelected.Decal.Height / 2), 1.5f, SpriteEffects.None, 1);

            game.spriteBatch.End();

            DecalGroup previousGroup;
            // The neighbouring group names wrap like NextGroup and PrevGroup: at index 0 the
            // previous label shows the last group.
            if (currentGroupIndex > 0)
            {
                previousGroup = (DecalGroup)Groups[currentGroupIndex - 1];
            }
            else
            {
                previousGroup = (DecalGroup)Groups[Groups.Count - 1];
            }
            previousGroupText.Text = previousGroup.Name;
            previousGroupText.position = new Vector2(512, 430);
            previousGroupText.Draw(gameTime);

            DecalGroup nextGroup;
            if (currentGroupIndex < Groups.Count - 1)
            {
                nextGroup = (DecalGroup)Groups[currentGroupIndex + 1];
            }
            else
            {
                nextGroup = (DecalGroup)Groups[0];
            }
            nextGroupText.Text = nextGroup.Name;
            nextGroupText.position = new Vector2(512, 520);
            nextGroupText.Draw(gameTime);

            DecalGroup currGroup = (DecalGroup)Groups[currentGroupIndex];
            // Builds a 1-based counter: "Letters  5 / 36" when CurrentlySelectedIndex is 4 in the
            // 36-item Letters group.
            paintGroupText.Text = currGroup.Name + "  " + (CurrentlySelectedIndex+1) + " / " + currGroup.Items.Count;
            paintGroupText.position = new Vector2(512, 470);
            paintGroupText.Draw(gameTime);
        }
    }
}
