/*
 * Spawns cars at random intervals on one lane and moves them along X until they pass the road's
 * end point, then drops them. The owning CarManager supplies the model, colour and random delay,
 * and sets SpawnPoint and EndPoint after construction. leftSided picks both the lane depth (Z) and
 * the direction of travel.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    class Road
    {
        /// <summary>
        /// Both timers start at 0, so the first Update with any elapsed time spawns a car at once.
        /// </summary>
        float SpawnTimer=0;
        bool leftSided;
        float timer=0;

        CarManager carManager;
        
        public ArrayList cars;
        public float SpawnPoint=-100;
        public float EndPoint=100;
        public Demo game;



        public Road(CarManager carmanager, bool leftroad,Demo game)
        {
            cars = new ArrayList();
            this.carManager = carmanager;
            this.leftSided = leftroad;
            this.game = game;
        }

        

        public void SpawnCar()
        {
            Car c = new Car(carManager.game,carManager.GetRandomModel());
            c.color = carManager.GetRandomColor();
            game.audioManager.PlayFX("Car_Pass");
            if (leftSided)
            {
                // Left-lane cars sit at Z -19.25 and are flagged leftsided; right-lane cars use Z
                // -27.25 and keep the flag's default.
                c.Position = new Vector3(SpawnPoint,-1.3f,-19.25f);
                c.leftsided = true;
            }
            else
                c.Position = new Vector3(SpawnPoint,-1.3f,-27.25f);

            cars.Add(c);

            // The next spawn waits 6000 to 29999 milliseconds, measured against timer in Update.
            SpawnTimer = carManager.GetRandomNumber(6000, 30000);
        }

        public void Draw(GameTime gameTime)
        {
            
             foreach (Car car in cars)
             {
                 car.Draw(gameTime);
             }
        }

        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Seconds since the last frame, so Speed is in units per second. At Speed 20 and 1/60
            // s, a car moves about 0.33 units per frame and covers the 200 units from -100 to 100
            // in 10 seconds.
            float elapsedTime = (float)gameTime.ElapsedGameTime.Ticks / TimeSpan.TicksPerSecond;

            if (timer > SpawnTimer)
            {
                timer = 0;
                SpawnCar();
            }

             for(int i=0;i<cars.Count;i++)
             {
                 Car car = (Car)cars[i];
                 

                 car.Update(gameTime);

                 if (leftSided)
                 {                    
                     car.Position.X += car.Speed * elapsedTime;

                     // Uses >= because left cars travel toward +X; the right branch uses <=
                     // because those cars travel toward -X.
                     if (car.Position.X >= EndPoint)
                     {                         
                         // Stepping back lets the next car, now at i, update this frame too.
                         cars.RemoveAt(i);
                         i--;
                     }
                 }
                 else
                 {                     
                     car.Position.X -= car.Speed * elapsedTime;

                     if (car.Position.X <= EndPoint)
                     {                         
                         cars.RemoveAt(i);
                         i--;
                     }
                 }
             }
              
            
        }
    }
}
