/*
 * Holds one drip's size, color, 2D position, speed and alpha as plain public fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    //GPU drip data
    internal struct Drip
    {
        public float Size;
        public Color Color;
        public Vector2 Position;
        public float Speed;
        public float Alpha;
    }

}
