// Stand-in for the XNA Framework 3.1: models and effects. A model has one root bone and no meshes;
// an effect takes parameters of any name and keeps the values set. Neither draws anything.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Model gives one bone and no meshes, so a transform array sized from Bones has length one and
    /// loops over Meshes do nothing; each Effect starts with one technique of one pass.
    /// </summary>
    public class ModelBone
    {
        public int Index { get; internal set; }
    }

    public class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection() : base(new List<Effect>()) { }
    }

    public class ModelMeshPart
    {
        public Effect Effect { get; set; }
    }

    public class ModelMesh
    {
        internal ModelMesh() { }

        public string Name { get; internal set; }
        public ModelBone ParentBone { get; internal set; }
        public ModelEffectCollection Effects { get; internal set; }
        public ReadOnlyCollection<ModelMeshPart> MeshParts { get; internal set; }

        public void Draw() { }
    }

    public class Model
    {
        internal Model()
        {
            Bones = new ReadOnlyCollection<ModelBone>(new List<ModelBone> { new ModelBone() });
            Meshes = new ReadOnlyCollection<ModelMesh>(new List<ModelMesh>());
        }

        public ReadOnlyCollection<ModelBone> Bones { get; private set; }
        public ReadOnlyCollection<ModelMesh> Meshes { get; private set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            destinationBoneTransforms[0] = Matrix.Identity;
        }
    }

    public class EffectParameter
    {
        internal object value;

        public void SetValue(bool value) { this.value = value; }
        public void SetValue(int value) { this.value = value; }
        public void SetValue(float value) { this.value = value; }
        public void SetValue(float[] value) { this.value = value; }
        public void SetValue(Vector2 value) { this.value = value; }
        public void SetValue(Vector2[] value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Vector4 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Texture2D value) { this.value = value; }
    }

    public class EffectParameterCollection
    {
        Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                // XNA returns null for a name the effect lacks; here a parameter is created and
                // kept.
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters[name] = parameter;
                }
                return parameter;
            }
        }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new ReadOnlyCollection<EffectPass>(new List<EffectPass> { new EffectPass() });
        }

        public ReadOnlyCollection<EffectPass> Passes { get; private set; }
    }

    public class Effect
    {
        internal Effect()
        {
            Parameters = new EffectParameterCollection();
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void End() { }
    }

    public class BasicDirectionalLight
    {
        public bool Enabled { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 Direction { get; set; }
    }

    public class BasicEffect : Effect
    {
        internal BasicEffect()
        {
            DirectionalLight1 = new BasicDirectionalLight();
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public BasicDirectionalLight DirectionalLight1 { get; private set; }
        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public bool VertexColorEnabled { get; set; }
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Only turns lighting on; XNA also gives the lights and ambient colour default values.
        /// </summary>
        public void EnableDefaultLighting() { LightingEnabled = true; }
    }
}
