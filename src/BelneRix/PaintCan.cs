/*
 * Holds a paint level starting full at 1.0 and a colour starting white, with no behaviour of its
 * own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BelneRix
{
    class PaintCan
    {
        public float paint = 1.0f;
        public Color color = Color.White;
    }

    
}
