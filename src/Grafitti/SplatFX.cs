/*
 * Runs a screen transition of splat decals. StartSplat clears the splats and enters ADDING. Update
 * then spawns one splat each time the timer passes a random delay, and the bound on that delay
 * shrinks with each spawn. At 150 splats, transitionComplete fires once and its subscribers are
 * dropped. StartFade enters REMOVING, and Update removes the oldest splat whenever the timer
 * passes an interval that shrinks faster. Neither state returns to IDLE on its own, and
 * LoadContent must run before any splat is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections;

namespace Grafitti
{
    public class SplatFX
    {
        Texture2D splat01;
        Texture2D splat02;
        Texture2D splat03;
        Texture2D splat04;

        ArrayList SplatItems = new ArrayList();
        /// <summary>
        /// Live splats, oldest first; Splat is a struct, so items are boxed and Draw reads copies.
        /// </summary>
        ArrayList CurrentItems = new ArrayList();

        Random rnd = new Random();

        /// <summary>
        /// Spawning stops at this count, and reaching it is what fires the completion event.
        /// </summary>
        int totalSplatCount = 150;

        float timer = 0;
        float nextSplatTime = 0;

        SplatState currentSplatState = SplatState.IDLE;
        /// <summary>
        /// Upper bound in ms for the next delay, reset to 1000 by each Start call.
        /// </summary>
        float currentSplatTime = 1000;

        private event onTranisitionComplete transitionComplete;
        BelneRix.Demo game;

        public event onTranisitionComplete onTransitionFinished
        {
            add { transitionComplete += value; }
            remove { transitionComplete -= value; }
        }
        public void StartFade()
        {
            // Calling again in the same state does nothing, so the interval is not reset
            // mid-transition. Update then removes the splats one at a time, oldest first.
            if (currentSplatState == SplatState.REMOVING) return;
            currentSplatState = SplatState.REMOVING;
            currentSplatTime = 1000;
        }
        /// <summary>
        /// A repeat call while adding does nothing; called during a fade, it discards the remaining
        /// splats at once.
        /// </summary>
        public void StartSplat()
        {
            if (currentSplatState == SplatState.ADDING) return;
            Clear();
            currentSplatState = SplatState.ADDING;
            currentSplatTime = 1000;
        }

        public SplatFX(BelneRix.Demo game)
        {
            this.game = game;
        }
        public void Clear()
        {
            CurrentItems.Clear();
        }
        public void LoadContent()
        {
            splat03 = game.Content.Load<Texture2D>("Decals/splat_06");

            SplatItems.Add(splat01);
            SplatItems.Add(splat02);
            SplatItems.Add(splat03);
        }
        public void Draw(GameTime gameTime)
        {
            game.spriteBatch.Begin();


            foreach (Splat s in CurrentItems)
            {
                // The origin at the texture centre makes position the splat's centre and the pivot
                // for rotation and scale.
                game.spriteBatch.Draw(s.texture,
                    s.position,
                    new Rectangle(0, 0, s.texture.Width, s.texture.Height),
                    new Color(0, 0, 0, s.alpha),
                    s.rotation,
                    new Vector2(s.texture.Width / 2, s.texture.Height / 2),
                    s.scale,
                    SpriteEffects.None, 1);
            }

            game.spriteBatch.End();
        }

        /// <summary>
        /// Trace: the bound goes 1000, 800, 640, and so on, reaching the floor of 10 after 21
        /// spawns; each delay is drawn from [0, bound) with the upper end excluded. The 3000 cap is
        /// never reached, because the bound only shrinks.
        /// </summary>
        public void SpawnSplat()
        {
            timer = 0;

            currentSplatTime *= 0.8f;
            currentSplatTime = MathHelper.Clamp(currentSplatTime, 10, 3000);

            nextSplatTime = new Random().Next(0, (int)currentSplatTime);

            Splat s = new Splat();
            s.texture = splat03;
            // Positions span a fixed 1280x720 pixel range whatever the viewport size; scale falls
            // in [0,5).
            s.position = new Vector2(rnd.Next(0, 1280), rnd.Next(0, 720));
            s.scale = (float)rnd.NextDouble() * 5;
            s.rotation = (float)rnd.NextDouble() * 360;
            s.alpha = 1.0f;
            s.fadespeed = (float)rnd.NextDouble();
            CurrentItems.Add(s);

            // Because subscribers are cleared, a later StartSplat reaching 150 fires nothing
            // unless handlers are added again.
            if (CurrentItems.Count == totalSplatCount && transitionComplete != null)
            {
                transitionComplete(this, new EventArgs());
                transitionComplete = null;
            }
        }
        /// <summary>
        /// The interval goes 1000, 300, 90, 27, 8.1 (clamped to 10) with no randomness. RemoveAt(0)
        /// throws on an empty list, so Update checks the count first.
        /// </summary>
        public void RemoveSplat()
        {
            timer = 0;

            currentSplatTime *= 0.3f;
            currentSplatTime = MathHelper.Clamp(currentSplatTime, 10, 3000);

            CurrentItems.RemoveAt(0);
        }
        /// <summary>
        /// Both checks share one timer and each runs at most once per update, so a long frame never
        /// removes or adds more than one splat.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // At most one splat is spawned or removed per update, however much time has passed.
            if (timer >= nextSplatTime && CurrentItems.Count < totalSplatCount && currentSplatState == SplatState.ADDING)
            {
                SpawnSplat();
            }
            if (timer >= currentSplatTime && CurrentItems.Count > 0 && currentSplatState == SplatState.REMOVING)
            {
                RemoveSplat();
            }
        }


        struct Splat
        {
            public Texture2D texture;
            public Vector2 position;
            public float scale;
            public float rotation;
            public Color color;
            public float alpha;
            public float fadespeed;
        }
        /// <summary>
        /// IDLE is only the starting state; after a Start call the effect stays in ADDING or
        /// REMOVING.
        /// </summary>
        enum SplatState
        {
            ADDING,
            REMOVING,
            IDLE
        }

        public delegate void onTranisitionComplete(object sender, EventArgs e);

    }
}
