using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BelneRix
{
   /// <summary>
   /// Counts down against Demo.currentGameTime rather than the GameTime passed to Update, so it
   /// shares whatever units and clock that field uses.
   /// </summary>
   public class Timer
    {
        //Class variables
        private float startTime = 0.0f;
        private float duration= 0.0f;
        public string name = "";
        TimerManager timerManager;
        Demo game;

        /// <summary>
        /// Fires when the Timer reaches the end of its set time.
        /// </summary>
        public event onFinished onFinishedEvent;
        /// <summary>
        /// Handler signature for onFinishedEvent, matching the usual (sender, EventArgs) pattern.
        /// </summary>
        public delegate void onFinished(object sender, EventArgs e);

        public Timer(Demo game, float duration, TimerManager manager)
        {
            this.duration = duration;
            // The start is taken at construction, so a Timer begins running as soon as it is made.
            this.startTime = game.currentGameTime;
            this.timerManager = manager;
            this.game = game;
            // Registers itself; the caller does not need to add it to the manager.
            manager.AddTimer(this);
        }

       /// <summary>
       /// Updates the timer.
       /// </summary>
       /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            //If the time is equal or greater than the start time plus the duration
            //of the timer, fire the event.
            if (game.currentGameTime >= startTime + duration)
            {
                //Signal to Timer Manager that the Timer has finished.
                timerManager.RemoveTimer(this);
                //Send the Timer finished signal.
                onFinishedEvent(this, new EventArgs());
            }
        }
    }
}
