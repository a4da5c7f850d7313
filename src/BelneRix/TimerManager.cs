using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Collections; 

namespace BelneRix
{
    /// <summary>
    /// Holds the live Timers and drives them; a Timer joins through its own constructor and leaves
    /// when it finishes.
    /// </summary>
    public class TimerManager
    {
        /// <summary>
        /// List of Timers
        /// </summary>
        ArrayList Timers;

        /// <summary>
        /// Initialises the Timer manager.
        /// </summary>
        /// <param name="game"></param>
        public TimerManager(Demo game)
        {
            Timers = new ArrayList();
        }

       /// <summary>
       /// Add a timer to the Timer Array
       /// </summary>
       /// <param name="timer"></param>
        public void AddTimer(Timer timer)
        {
            this.Timers.Add(timer);
        }

        /// <summary>
        /// Removes a specific timer from the Timers array.
        /// </summary>
        /// <param name="timer"></param>
        public void RemoveTimer(Timer timer)
        {
            this.Timers.Remove(timer);
        }

        /// <summary>
        /// Removes all Timers.
        /// </summary>
        public void RemoveAll()
        {
            Timers.Clear();
        }

       /// <summary>
       /// Removes all Timers of a specific type.
       /// </summary>
       /// <param name="name"></param>
        public void RemoveTimersByName(string name)
        {
            // Walks backwards so removing an entry does not shift the ones still to be checked.
            for (int i = Timers.Count - 1; i >= 0; i--)
            {
                Timer tempTimer = (Timer)Timers[i];

                // Every timer whose name matches is removed, so duplicate names are all cleared in
                // one call.
                if (tempTimer.name == name)
                {
                    this.RemoveTimer(tempTimer);
                }
            }
        }

        /// <summary>
        /// Updates all Timers.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // A finishing timer removes itself during this loop, which shifts the next entry into
            // slot i, so that entry is not updated until the following frame.
            for (int i = 0; i < Timers.Count; i++)
            {
                Timer tempTimer = (Timer)Timers[i];
                tempTimer.Update(gameTime);
            }
        }

    }
}
