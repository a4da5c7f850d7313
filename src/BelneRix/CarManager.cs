/*
 * Runs two one-way lanes of traffic and holds what they share: one loaded car model, a random
 * generator and a fixed colour palette. The constructor sets the left road to run from X -100 to
 * 100 and the right road from 100 to -100. LoadContent must run before either road spawns a car,
 * because spawning asks for the model it loads. Update and Draw pass each frame on to both roads.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    class CarManager
    {
        public Demo game;

        Model car;
        Random rand;
        Road LeftRoad;
        Road RightRoad;

        public Model GetRandomModel()
        {
            return car;
        }

        public Car GetRandomCar()
        {
            // Throws if LoadContent has not yet added the one car to the list.
            return (Car)cars[0];
        }

        public int GetRandomNumber(int min,int max)
        {
            // The upper bound is exclusive, so GetRandomNumber(6000, 30000) returns 6000 through
            // 29999.
            return rand.Next(min, max);
        }


        ArrayList cars;

        public CarManager(Demo game)
        {
            this.game = game;
            LeftRoad = new Road(this, true, game);
            RightRoad = new Road(this, false, game);

            LeftRoad.SpawnPoint = -100;
            LeftRoad.EndPoint = 100;
            RightRoad.SpawnPoint = 100;
            RightRoad.EndPoint = -100;

            cars = new ArrayList();
            rand = new Random();
        }

        public Color GetRandomColor()
        {
            ArrayList carColors;
            carColors = new ArrayList();
            carColors.Add(new Color(63, 74, 40));
            carColors.Add(new Color(164, 144, 47));
            carColors.Add(new Color(201, 201, 201));
            carColors.Add(new Color(255, 253, 240));
            carColors.Add(new Color(244, 233, 21));
            carColors.Add(new Color(81, 99, 103));

            // Picks evenly among the six entries; the list is rebuilt on every call.
            int id = rand.Next(0, carColors.Count);
            return (Color) carColors[id];
        }

        public void LoadContent()
        {
            car = game.Content.Load<Model>("Models\\Car");
            Car c = new Car(game, car);
            cars.Add(c);

        }

        public void Draw(GameTime gameTime)
        {
            LeftRoad.Draw(gameTime);
            RightRoad.Draw(gameTime);
        }

        public void Update(GameTime gameTime)
        {
            LeftRoad.Update(gameTime);
            RightRoad.Update(gameTime);
        }
    }
}
