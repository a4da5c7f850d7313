/*
 * Draws a car model using the camera's view and projection, in one of two ways. Draw2 feeds a
 * custom effect with rim-lighting parameters. Draw goes through DrawModel, which uses BasicEffect
 * with fixed lights and tints the "Metal" mesh with the car's color. Update nudges the rim start
 * and end values from numpad keys, and only Draw2 sends them to the shader.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BelneRix
{
    class Car
    {
        private Model Model;
        public Vector3 Position;
        /// <summary>
        /// Yaw in radians, used when building the world matrix; only the leftsided branches change
        /// it, and nothing here sets it back to 0.
        /// </summary>
        private float rotation;
        // y axis
        public float Speed = 10;
        /// <summary>
        /// Supplies the camera whose ViewMatrix and ProjectionMatrix both draw paths read on every
        /// mesh effect.
        /// </summary>
        private Demo game1;
        /// <summary>
        /// When true, either draw method sets rotation to 3.14 radians, turning the car about half
        /// a turn around Y.
        /// </summary>
        public bool leftsided = false;

        private Quaternion backgroundOrientation;
        private Vector3 backgroundPosition;
        private Matrix[] backgroundTransforms;

        /// <summary>
        /// Grows by 0.4 on each DrawModel call.
        /// </summary>
        private float wheelRot = 0;

        /// <summary>
        /// Tint for meshes named "Metal": each byte channel is divided by 255 and dimmed to 70%, so
        /// Red (255,0,0) becomes (0.7,0,0).
        /// </summary>
        public Color color = Color.Red;

        /// <summary>
        /// Sent as Rim_Start and Rim_End in Draw2; Update moves each by 0.01 per update while its
        /// key is held, with no bounds.
        /// </summary>
        private float rimstart = 0.06f;
        private float rimend = 0.2f;
        public Car(Demo game)
        {
            this.game1 = game;
        }
        public Car(Demo game, Model model)
        {
            this.game1 = game;
            this.Model = model;
        }
        public void LoadContent()
        {
            
        }
        /// <summary>
        /// Requires every effect on the model's meshes to expose World, View, ViewI, Projection and
        /// the four Rim_ parameters; it draws at the given position rather than the Position field.
        /// </summary>
        public void Draw2(GameTime gameTime, Vector3 position)
        {
            // Copy any parent transforms.
            Matrix[] transforms = new Matrix[Model.Bones.Count];
            // Absolute bone transforms, as DrawModel uses, so meshes on nested bones sit right.
            Model.CopyAbsoluteBoneTransformsTo(transforms);

            if (leftsided) {
                rotation = 3.14f;
            }
            // Draw the model. A model can have multiple meshes, so loop.
            Matrix localWorld = Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);
            foreach (ModelMesh mesh in Model.Meshes)
            {

                foreach(Effect effect in mesh.Effects)
                {
                    // The bone's absolute transform comes first, so each mesh keeps its modeled
                    // offset and then gets the car's yaw and placement.
                    effect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * localWorld);
                    effect.Parameters["View"].SetValue(game1.camera.ViewMatrix);
                    // The inverse of the view matrix is the camera's own world transform.
                    effect.Parameters["ViewI"].SetValue(Matrix.Invert(game1.camera.ViewMatrix));
                    effect.Parameters["Projection"].SetValue(game1.camera.ProjectionMatrix);

                    effect.Parameters["Rim_Start"].SetValue(rimstart);
                    effect.Parameters["Rim_End"].SetValue(rimend);
                    // Only start and end are tunable; the multiplier and the white rim color are
                    // fixed.
                    effect.Parameters["Rim_Multiplier"].SetValue(0.4f);
                    effect.Parameters["Rim_Color"].SetValue(Color.White.ToVector4());

                }
                
                mesh.Draw();
            }
        }
        /// <summary>
        /// The foreach casts every mesh effect to BasicEffect, so a mesh with another effect type
        /// throws InvalidCastException. A null mTransforms is filled into a local array on each
        /// call and is not kept.
        /// </summary>
        public void DrawModel(Model Inmodel, Vector3 position, Matrix[] mTransforms, Quaternion mOrn)
        {
            wheelRot += 0.4f;
            if (mTransforms == null)
            {
                mTransforms = new Matrix[Inmodel.Bones.Count];
                Inmodel.CopyAbsoluteBoneTransformsTo(mTransforms);
            }


            if (leftsided)
            {
                rotation = 3.14f;
            }
            // Rotation before translation spins the car about its own origin, then moves it to
            // position.
            Matrix localWorld = Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation((position));
            foreach (ModelMesh mesh in Inmodel.Meshes)
            {
                bool front = (mesh.Name == "front");
                bool back = (mesh.Name == "back");
                
                

                foreach (BasicEffect effect in mesh.Effects)
                {
                    // EnableDefaultLighting sets the ambient colour and all three directional
                    // lights, so it comes first and the settings below stick.
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;
                    float dim = 0.7f;
                    if (mesh.Name == "Metal")
                    {
                        
                        // Example: color (200,100,0) with dim 0.7 gives (0.549,0.275,0).
                        effect.DiffuseColor = new Vector3(color.R * dim / 255, color.G * dim / 255, color.B * dim / 255);
                    }
                    else
                    {
                        effect.DiffuseColor = new Vector3(0.7f, 0.7f, 0.7f);

                    }
                    // Full white ambient replaces the ambient colour set by EnableDefaultLighting.
                    effect.AmbientLightColor = new Vector3(1.0f, 1.0f, 1.0f);

                    // Only the second light is overridden; lights 0 and 2 keep their
                    // default-lighting values.
                    effect.DirectionalLight1.Enabled = true;
                    effect.DirectionalLight1.DiffuseColor = new Vector3(0.6f, 0.6f, 0.7f);
                    effect.DirectionalLight1.Direction = new Vector3(0.5f, 0.2f, 0.2f);
                    effect.LightingEnabled = true;

                    effect.View = game1.camera.ViewMatrix;
                    effect.Projection = game1.camera.ProjectionMatrix;


                    effect.World = mTransforms[mesh.ParentBone.Index] * localWorld;

                    if(!front)
                    effect.World = (mTransforms[mesh.ParentBone.Index]) * localWorld;


                }

                mesh.Draw();
            }
        }
        /// <summary>
        /// Rates depend on update frequency: at 60 updates a second, holding NumPad1 raises
        /// rimstart by 0.6 per second.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();

            if (keyboard.IsKeyDown(Keys.NumPad0))
            {
                rimstart -= 0.01f;
            }
            if (keyboard.IsKeyDown(Keys.NumPad1))
            {
                rimstart += 0.01f;
            }
            if (keyboard.IsKeyDown(Keys.NumPad4))
            {
                rimend -= 0.01f;
            }
            if (keyboard.IsKeyDown(Keys.NumPad7))
            {
                rimend += 0.01f;
            }
            
            
        }
        /// <summary>
        /// Passes backgroundTransforms as it stands; while it is null, DrawModel recomputes the
        /// bone transforms every frame.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            DrawModel(Model, Position, backgroundTransforms, backgroundOrientation);
        }
    }
}
