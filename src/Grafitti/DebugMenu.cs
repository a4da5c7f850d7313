/*
 * Builds a twelve-item tuning menu whose up and down events nudge bloom, ambient light and skybox
 * ambient values on the shared Demo object while the game runs. The owner must call Initialize to
 * create and wire the items, and forward LoadContent, Update and Draw, which pass straight through
 * to the wrapped SimpleMenu. Each press handler changes one number by a fixed step, then writes
 * the new value as text into the menu's currently selected item, so the display follows the live
 * value. The bloom handlers also apply the same change to the preset at index 6.
 */
using System;
using BelneRix;
using Microsoft.Xna.Framework;

namespace Grafitti
{
    class DebugMenu
    {
        /// <summary>
        /// The widget every call here forwards to. It keeps selection and item display state, which
        /// is why the handlers ask it for the selected item instead of keeping their own
        /// references.
        /// </summary>
        SimpleMenu debugMenu;
        /// <summary>
        /// Shared game object whose fields the handlers change in place: bloomComponent.settings,
        /// ambientLightColor and skybox.ambientColor.
        /// </summary>
        Demo game;

        public DebugMenu(Demo game)
        {
            this.game = game;
            // The menu is anchored at (20, 50) with a VerticalSpacing of 36 set right after
            // construction, before any items exist.
            this.debugMenu = new SimpleMenu(game, new Vector2(20, 50));
            this.debugMenu.VerticalSpacing = 36;
        }

        /// <summary>
        /// LoadContent, Update and Draw add nothing beyond the wrapped menu. Whether the menu
        /// loads, reacts and shows depends only on whether the owner calls them.
        /// </summary>
        public void LoadContent()
        {
            this.debugMenu.LoadContent();
        }

        public void Update(GameTime gameTime)
        {
            this.debugMenu.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            this.debugMenu.Draw(gameTime);
        }

        /// <summary>
        /// The wrapped menu is initialized before any item is added, and SetCurrentlySelected runs
        /// only after all twelve are in. Items are added in this order: bloom intensity, base
        /// intensity, bloom threshold, blur amount, bloom and base saturation, then ambient and sky
        /// ambient red, green and blue.
        /// </summary>
        public void Initialize()
        {
            this.debugMenu.Initialize();

            SimpleMenuItem bloomIntensityMenuItem = new SimpleMenuItem("Bloom Intensity");
            // Each item gets one handler for raising and one for lowering its value. Every handler
            // ignores its sender and e arguments.
            bloomIntensityMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(bloomIntensityMenuItem_onValueUpEvent);
            bloomIntensityMenuItem.onValueDownEvent+=new SimpleMenuItem.onValueDown(bloomIntensityMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(bloomIntensityMenuItem);

            SimpleMenuItem baseIntensityMenuItem = new SimpleMenuItem("Base Intensity");
            baseIntensityMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(baseIntensityMenuItem_onValueUpEvent);
            baseIntensityMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(baseIntensityMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(baseIntensityMenuItem);

            SimpleMenuItem bloomThresholdMenuItem = new SimpleMenuItem("Bloom Threshold");
            bloomThresholdMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(BloomThresholdMenuItem_onValueUpEvent);
            bloomThresholdMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(BloomThresholdMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(bloomThresholdMenuItem);

            SimpleMenuItem blurAmountMenuItem = new SimpleMenuItem("Blur Amount");
            // The Blur Amount item is wired to the BlurThreshold… handlers, and those change
            // BlurAmount.
            blurAmountMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(BlurThresholdMenuItem_onValueUpEvent);
            blurAmountMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(BlurThresholdMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(blurAmountMenuItem);

            SimpleMenuItem bloomSaturationMenuItem = new SimpleMenuItem("Bloom Saturation");
            bloomSaturationMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(bloomSaturationMenuItem_onValueUpEvent);
            bloomSaturationMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(bloomSaturationMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(bloomSaturationMenuItem);

            SimpleMenuItem baseSaturationMenuItem = new SimpleMenuItem("Base Saturation");
            baseSaturationMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(baseSaturationMenuItem_onValueUpEvent);
            baseSaturationMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(baseSaturationMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(baseSaturationMenuItem);

            // The three Ambient items map red, green and blue to X, Y and Z of
            // game.ambientLightColor. GameStateInstructions copies that vector into its page
            // lighting on every draw.
            SimpleMenuItem ambientRedMenuItem = new SimpleMenuItem("Ambient Red");
            ambientRedMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(ambientRedMenuItem_onValueUpEvent);
            ambientRedMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(ambientRedMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(ambientRedMenuItem);

            SimpleMenuItem ambientGreenMenuItem = new SimpleMenuItem("Ambient Green");
            ambientGreenMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(ambientGreenMenuItem_onValueUpEvent);
            ambientGreenMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(ambientGreenMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(ambientGreenMenuItem);

            SimpleMenuItem ambientBlueMenuItem = new SimpleMenuItem("Ambient Blue");
            ambientBlueMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(ambientBlueMenuItem_onValueUpEvent);
            ambientBlueMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(ambientBlueMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(ambientBlueMenuItem);

            // The Sky Ambient items map red, green and blue to X, Y and Z of
            // game.skybox.ambientColor.
            SimpleMenuItem SkyAmbientRedMenuItem = new SimpleMenuItem("Sky Ambient Red");
            SkyAmbientRedMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(SkyAmbientRedMenuItem_onValueUpEvent);
            SkyAmbientRedMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(SkyAmbientRedMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(SkyAmbientRedMenuItem);

            SimpleMenuItem SkyAmbientGreenMenuItem = new SimpleMenuItem("Sky Ambient Green");
            SkyAmbientGreenMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(SkyAmbientGreenMenuItem_onValueUpEvent);
            SkyAmbientGreenMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(SkyAmbientGreenMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(SkyAmbientGreenMenuItem);

            SimpleMenuItem SkyAmbientBlueMenuItem = new SimpleMenuItem("Sky Ambient Blue");
            SkyAmbientBlueMenuItem.onValueUpEvent += new SimpleMenuItem.onValueUp(SkyAmbientBlueMenuItem_onValueUpEvent);
            SkyAmbientBlueMenuItem.onValueDownEvent += new SimpleMenuItem.onValueDown(SkyAmbientBlueMenuItem_onValueDownEvent);
            this.debugMenu.AddMenuItem(SkyAmbientBlueMenuItem);

            // Runs last so the selection is made on the full list.
            this.debugMenu.SetCurrentlySelected();
        }

        /// <summary>
        /// All bloom handlers follow one pattern: the preset at index 6 and the live
        /// game.bloomComponent.settings are moved by the same step, then the live value is shown.
        /// Nothing clamps the result, so repeated presses can push a value below zero or past one.
        /// Saturation, threshold and blur amount step by 0.001, so ten presses move Bloom
        /// Saturation by 0.01.
        /// </summary>
        void bloomSaturationMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            BloomPostprocess.BloomSettings.PresetSettings[6].BloomSaturation-=0.001f;
            game.bloomComponent.settings.BloomSaturation -= 0.001f;
            // The text goes to whichever item the menu reports as selected, not to sender. This
            // relies on the event being raised for the selected item.
            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BloomSaturation.ToString();
        }

        void bloomSaturationMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
            // Because the preset object is edited as well, assigning preset 6 to the bloom
            // component later starts from the tuned values.
            BloomPostprocess.BloomSettings.PresetSettings[6].BloomSaturation += 0.001f;            
            game.bloomComponent.settings.BloomSaturation += 0.001f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BloomSaturation.ToString();
        }

        void baseSaturationMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
             BloomPostprocess.BloomSettings.PresetSettings[6].BaseSaturation -= 0.001f;          
            game.bloomComponent.settings.BaseSaturation -= 0.001f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BaseSaturation.ToString();
        }

        void baseSaturationMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
              BloomPostprocess.BloomSettings.PresetSettings[6].BaseSaturation += 0.001f;          
            game.bloomComponent.settings.BaseSaturation += 0.001f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BaseSaturation.ToString();
        }

        /// <summary>
        /// Each press lowers the threshold by 0.001. With no lower bound, it can go negative.
        /// </summary>
        void BloomThresholdMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
             BloomPostprocess.BloomSettings.PresetSettings[6].BloomThreshold -= 0.001f;
            game.bloomComponent.settings.BloomThreshold -= 0.001f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BloomThreshold.ToString();
        }

        void BloomThresholdMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
           BloomPostprocess.BloomSettings.PresetSettings[6].BloomThreshold += 0.001f;
            game.bloomComponent.settings.BloomThreshold += 0.001f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BloomThreshold.ToString();
        }

        /// <summary>
        /// Despite the name, this changes BlurAmount. It serves the Blur Amount item.
        /// </summary>
        void BlurThresholdMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
          BloomPostprocess.BloomSettings.PresetSettings[6].BlurAmount -= 0.001f;
            game.bloomComponent.settings.BlurAmount -= 0.001f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BlurAmount.ToString();
        }

        void BlurThresholdMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
               BloomPostprocess.BloomSettings.PresetSettings[6].BlurAmount+= 0.001f;
            game.bloomComponent.settings.BlurAmount += 0.001f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BlurAmount.ToString();
        }

        /// <summary>
        /// The sky ambient handlers change only the skybox colour, by 0.01 per press, with no
        /// preset copy and no clamp. X, Y and Z correspond to the red, green and blue items.
        /// Example: a red of 0.5 becomes roughly 0.47 after three down presses.
        /// </summary>
        void SkyAmbientRedMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            game.skybox.ambientColor.X -= 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.skybox.ambientColor.X.ToString();
        }

        void SkyAmbientRedMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
            game.skybox.ambientColor.X += 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.skybox.ambientColor.X.ToString();
        }

        void SkyAmbientGreenMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            game.skybox.ambientColor.Y -= 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.skybox.ambientColor.Y.ToString();
        }

        void SkyAmbientGreenMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
            game.skybox.ambientColor.Y += 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.skybox.ambientColor.Y.ToString();
        }

        
        void SkyAmbientBlueMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            game.skybox.ambientColor.Z -= 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.skybox.ambientColor.Z.ToString();
        }

        void SkyAmbientBlueMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
            game.skybox.ambientColor.Z += 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.skybox.ambientColor.Z.ToString();
        }

        /// <summary>
        /// The ambient light handlers move game.ambientLightColor by 0.01 per press with no clamp.
        /// The book pages in GameStateInstructions read this vector into
        /// BasicEffect.AmbientLightColor each draw, so a change shows there on the next frame.
        /// </summary>
        void ambientRedMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            game.ambientLightColor.X -= 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.ambientLightColor.X.ToString();
        }

        void ambientRedMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
            game.ambientLightColor.X += 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.ambientLightColor.X.ToString();
        }

        void ambientGreenMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            game.ambientLightColor.Y -= 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.ambientLightColor.Y.ToString();

        }

        void ambientGreenMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
            game.ambientLightColor.Y += 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.ambientLightColor.Y.ToString();
        }

        void ambientBlueMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            game.ambientLightColor.Z -= 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.ambientLightColor.Z.ToString();
        }

        void ambientBlueMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
            game.ambientLightColor.Z += 0.01f;
            this.debugMenu.GetCurrentlySelected().Value = game.ambientLightColor.Z.ToString();
        }

        /// <summary>
        /// The intensity handlers use a step of 0.01, ten times the saturation, threshold and blur
        /// step, and they also update preset 6.
        /// </summary>
        void baseIntensityMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            BloomPostprocess.BloomSettings.PresetSettings[6].BaseIntensity -= 0.01f;
            game.bloomComponent.settings.BaseIntensity-=0.01f;

            
            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BaseIntensity.ToString();

        
        }

        void baseIntensityMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
         BloomPostprocess.BloomSettings.PresetSettings[6].BaseIntensity += 0.01f;
            game.bloomComponent.settings.BaseIntensity+=0.01f;

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BaseIntensity.ToString();
        }

        /// <summary>
        /// Example: a BloomIntensity of 1.0 becomes about 0.99 after one press, and that number
        /// becomes the selected item's text.
        /// </summary>
        void bloomIntensityMenuItem_onValueDownEvent(object sender, EventArgs e)
        {
            BloomPostprocess.BloomSettings.PresetSettings[6].BloomIntensity -= 0.01f;
            game.bloomComponent.settings.BloomIntensity-=0.01f;

        

            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BloomIntensity.ToString();
        }

        void bloomIntensityMenuItem_onValueUpEvent(object sender, EventArgs e)
        {
             BloomPostprocess.BloomSettings.PresetSettings[6].BloomIntensity += 0.01f;
            game.bloomComponent.settings.BloomIntensity+=0.01f;

           
            this.debugMenu.GetCurrentlySelected().Value = game.bloomComponent.settings.BloomIntensity.ToString();
        }
    }
}
