using Microsoft.Xna.Framework;

namespace Grafitti
{
    /// <summary>
    /// Base of the states that Demo drives by hand: it calls Init and LoadContent once, EnterState
    /// and ExitState on each change of state, and Update and Draw every frame the state is current.
    /// </summary>
    abstract class GameState
    {
        public virtual void Init()
        {
        }

        public virtual void LoadContent()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        public virtual void EnterState()
        {
        }

        public virtual void ExitState()
        {
        }
    }
}
