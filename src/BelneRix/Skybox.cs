/*
 * Draws a model scaled five times, turned about Y by rot and lit through BasicEffect, with one
 * white directional light and the ambient colour also used as diffuse. Each Draw recomputes the
 * absolute bone transforms and takes view and projection from the game camera. It then leaves
 * depth testing on and sampler 0 wrapping in both directions for later drawing.
 */
using System;
using System.Linq;
using Velbevia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    public class Skybox : DrawableGameComponent
    {
        private Model model;
        /// <summary>
        /// Reused across frames and reallocated only when the model's bone count changes.
        /// </summary>
        private Matrix[] boneTransforms;
        private int boneCount;
        protected Vector3 scale = new Vector3(5f, 5f, 5f);
        public Vector3 ambientColor = new Vector3(0.26f, 0.23f, 0.21f);
        Demo game;
        float rot = 0;

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Casts every mesh effect to BasicEffect, so a model using any other effect type throws
        /// InvalidCastException here.
        /// </summary>
        public Skybox(Demo game, Model model)
            : base(game)
        {
            this.game = game;
            this.model = model;

            // View is set here and again on every Draw, as the camera moves.
            CameraComponent camera = ((Demo)Game).camera;

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect basicEffect = (BasicEffect)effect;
                    basicEffect.View = camera.ViewMatrix;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Visible)
                return;

            if (model != null)
            {
                if (boneTransforms == null || boneCount != model.Bones.Count)
                {
                    boneTransforms = new Matrix[model.Bones.Count];
                    boneCount = model.Bones.Count;
                }

                model.CopyAbsoluteBoneTransformsTo(boneTransforms);
                CameraComponent camera = ((Demo)Game).camera;
                

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        BasicEffect basicEffect = (BasicEffect)effect;
                        // World is bone transform, then scale, then Y rotation, so the model is
                        // scaled about its own origin before it turns.
                        basicEffect.World = boneTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * Matrix.CreateRotationY(rot);
                        basicEffect.View = camera.ViewMatrix;
                        basicEffect.Projection = camera.ProjectionMatrix;
                        basicEffect.DiffuseColor = ambientColor;
                        basicEffect.DirectionalLight1.Enabled = true;
                        basicEffect.DirectionalLight1.DiffuseColor = new Vector3(1f, 1f, 1f);
                        basicEffect.DirectionalLight1.Direction = new Vector3(.5f, .2f, .2f);
                        basicEffect.VertexColorEnabled = false;
                        basicEffect.AmbientLightColor = ambientColor;
                    }
                    mesh.Draw();
                }
            }
            // Set after drawing, so whatever draws next gets depth testing and wrapping texture
            // addressing.
            game.graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
            game.graphics.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            game.graphics.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;


            base.Draw(gameTime);
        }
    }
}
