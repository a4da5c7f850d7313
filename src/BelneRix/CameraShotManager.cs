/*
 * Plays a looping sequence of scripted camera moves for one named group at a time. The constructor
 * registers every shot through AddNewCamera. SetCameraGroup then copies the shots whose group name
 * matches, in insertion order, into the active list. Each Update advances a progress value by the
 * shot's rate times elapsed seconds. It uses that value to interpolate both the camera position
 * and its look-at point between the shot's start and end, then applies them to the camera. When
 * progress reaches 1, the next shot in the group takes over, wrapping to the first after the last.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    public class CameraShotManager
    {
        /// <summary>
        /// One shot is a straight-line move of the eye from startPosition to endPosition while the
        /// look-at point moves from startTargetPosition to endTargetPosition. Because it is a
        /// struct stored in an ArrayList, each cast read unboxes a separate copy.
        /// </summary>
        private struct CameraShot
        {
            public Vector3 startPosition;
            public Vector3 endPosition;

            public Vector3 startTargetPosition;
            public Vector3 endTargetPosition;

            public string cameraGroup;
            //fraction of the shot covered per second
            public float duration;
            public float startTime;
        }

        private Demo game;
        private Velbevia.CameraComponent camera;
        /// <summary>
        /// Holds every registered shot across all groups, in the order AddNewCamera was called. The
        /// constructor adds 4 "cell", 13 "default" and 2 "paused" shots.
        /// </summary>
        private ArrayList cameraShots = new ArrayList();
        /// <summary>
        /// Holds only the active group's shots and is rebuilt by SetCameraGroup; Update indexes
        /// into this list, not cameraShots.
        /// </summary>
        private ArrayList groupShots = new ArrayList();
        private CameraShotManager.CameraShot currentShot;
        private string currentShotGroup = "default";
        private float shotTimer = 0;
        private int currentCameraIndex = 0;
        /// <summary>
        /// Progress through currentShot, from 0 at its start to 1 at its end; it is the
        /// interpolation factor for both Lerp calls.
        /// </summary>
        private float amount = 0;

        /// <summary>
        /// Switching groups, even to the group already active, restarts playback from that group's
        /// first shot on the next Update. The name must match at least one registered shot: with no
        /// matches groupShots stays empty and the next Update's groupShots[0] lookup throws
        /// ArgumentOutOfRangeException. currentShot is left unchanged here, but it is replaced
        /// before it is used because amount is already 1.
        /// </summary>
        public void SetCameraGroup (string group)
        {
            groupShots.Clear();
            currentCameraIndex = -1;
            shotTimer = 0;
            // Setting amount to 1 makes the next Update advance at once; since the index is -1
            // here, that first advance moves to index 0, so the group starts on its first shot.
            amount = 1;
            // Only shots registered before this call are considered; a shot added later joins the
            // active list only after the group is set again.
            foreach (CameraShotManager.CameraShot shot in cameraShots)
            {
                if (shot.cameraGroup == group)
                {
                    groupShots.Add(shot);
                }
            }
        }
        
        /// <summary>
        /// Shots are grouped only by their name string, so the later blocks tagged "default" after
        /// the "paused" ones join the default group and play after its first six shots.
        /// </summary>
        public CameraShotManager(Demo game)
        {
            this.game = game;
            camera = game.camera;

            //group cell

            AddNewCamera(
                "cell",
                new Vector3(-26.3311f, 17.587f, 63.9877f),
                new Vector3(-26.2881f, 15.6044f, 64.2994f),
                new Vector3(7.34334f, 2.1919f, -38.5682f),
                new Vector3(-23.2178f, 16.6131f, 55.809f),
                0.1f);

            AddNewCamera(
                "cell",
                new Vector3(-24.6221f, 17.0113f, 57.7897f),
                new Vector3(-26.8732f, 16.1182f, 64.9876f),
                new Vector3(-14.1303f, 17.48f, 33.0723f),
                new Vector3(-13.4436f, 16.7181f, 33.3493f),
                0.1f);

            AddNewCamera(
                "cell",
                new Vector3(-24.4363f, 16.8555f, 59.6846f),
                new Vector3(-24.4363f, 16.8555f, 59.6846f),
                new Vector3(-30.9923f, 16.1439f, 52.2798f),
                new Vector3(-22.5698f, 16.3378f, 47.4833f),
                0.1f);

            AddNewCamera(
               "cell",
               new Vector3(-26.0389f, 17.7131f, 54.7148f),
               new Vector3(-26.0389f, 17.7131f, 54.7148f),
               new Vector3(-24.8882f, 17.2145f, 54.7681f),
               new Vector3(-24.7343f, 17.0492f, 55.8304f),
               0.1f);
            
            
            //group default

            AddNewCamera(
                "default",
                new Vector3(-29.2226f, -1.21745f, 17.0055f),
                new Vector3(7.47317f, -1.43173f, 14.6409f),
                new Vector3(-26.0267f, -0.995784f, 12.5905f),
                new Vector3(1.70785f, -1.16604f, -5.03966f),
                0.1f);

            AddNewCamera(
                "default",
                new Vector3(-103.894f, 2.89345f, -13.3902f),
                new Vector3(-105.443f, 2.89345f, -29.2122f),
                new Vector3(-22.0093f, 1.02322f, -21.4073f),
                new Vector3(-23.5584f, 1.02322f, -37.2293f),
                0.1f);

            AddNewCamera(
                "default",
                new Vector3(3.97572f, 1.42644f, 5.5648f),
                new Vector3(-0.548695f, -0.776105f, 5.54199f),
                new Vector3(16.569f, 1.46754f, 7.06097f),
                new Vector3(23.8037f, -0.365371f, 7.0863f),
                0.1f);

            AddNewCamera(
                "default",
                new Vector3(5.80079f, 14.7264f, -52.6908f),
                new Vector3(20.9382f, 3.89522f, -33.1256f),
                new Vector3(8.07887f, 14.6733f, -55.2934f),
                new Vector3(26.2361f, 3.77185f, -39.1782f),
                0.1f);

            AddNewCamera(
                "default",
                new Vector3(-25.2682f, -0.992902f, 15.5825f),
                new Vector3(-3.72571f, -2.0757f, 14.0908f),
                new Vector3(-29.3155f, 2.33339f, -45.2818f),
                new Vector3(-7.77305f, 1.25059f, -46.7735f),
                0.1f);

            AddNewCamera(
                "default",
                new Vector3(7.73132f, -1.60493f, 13.3546f),
                new Vector3(-3.46629f, -1.8874f, 14.0838f),
                new Vector3(3.68398f, 1.72136f, -47.5097f),
                new Vector3(-7.51363f, 1.43889f, -46.7805f),
                0.1f);
                            
            //group pause

            AddNewCamera(
                "paused",
                new Vector3(-0.990028f, -2.76127f, 14.1169f),
                new Vector3(-0.677205f, -2.76127f, 13.9235f),
                new Vector3(-1.8439f, -3.22225f, 12.0366f),
                new Vector3(-1.8439f, -3.22225f, 12.0366f),
                0.1f);

            AddNewCamera(
                "paused",
                new Vector3(-5.34895f, -1.5723f, 0.42879f),
                new Vector3(-6.68658f, 0.780565f, -4.80379f),
                new Vector3(-5.55444f, -1.07165f, -6.05207f),
                new Vector3(-6.11036f, 0.751237f, -6.35143f),
                0.1f);

            AddNewCamera(
                "default", 
                new Vector3(-5.78473f, -1.55122f, 13.8991f), 
                new Vector3(-2.38725f, -2.25067f, 13.884f), 
                new Vector3(-3.56819f, -2.16751f, 11.3418f),
                new Vector3(-3.699f, -2.14967f, 11.4003f), 
                0.1f);

            AddNewCamera(
                "default", 
                new Vector3(6.4115f, 4.75827f, 0.84932f), 
                new Vector3(-17.7059f, 2.82885f, -18.0681f), 
                new Vector3(45.2416f, 4.88491f, -48.6673f),
                new Vector3(47.2558f, 11.2917f, -67.5846f), 
                0.1f);

            AddNewCamera(
                "default", 
                new Vector3(-35.3805f, 11.3806f, 11.2838f), 
                new Vector3(-33.9144f, 2.72332f, 14.2176f),                 new Vector3(-5.86291f, -3.80078f, -25.122f), 
                new Vector3(-0.540424f, 7.7534f, -20.3001f), 
                0.1f);

            AddNewCamera(
                "default",
                new Vector3(-19.5155f, 5.50911f, 42.4735f), 
                new Vector3(-16.3937f, 2.75255f, 27.489f),                 
                new Vector3(-2.59146f, 10.8315f, 1.98333f),                 
                new Vector3(-5.05465f, 6.31858f, 0.360541f), 
                0.2f);

            AddNewCamera(
                "default",
                new Vector3(-7.14413f, 6.1837f, 9.15414f),                 
                new Vector3(-0.12369f, 1.50523f, 11.4183f),                 
                new Vector3(9.06445f, 8.10296f, -37.1377f),                 
                new Vector3(7.01747f, -4.48402f, -14.3398f), 
                0.08f);

            AddNewCamera(
                "default",
                new Vector3(-16.9122f, 2.62763f, -24.479f), 
                new Vector3(-16.7499f, -0.320754f, -23.9463f), 
                new Vector3(-6.45842f, 1.59808f, -43.1095f), 
                new Vector3(25.5448f, 1.59808f, -43.1095f), 
                0.05f);

            AddNewCamera(
                "default",
                new Vector3(-15.971f, 0.333f, -21.321f),
                new Vector3(2.571f, 0.533f, -21.321f),
                new Vector3(-1.259f, 2.656f, -37.538f),
                new Vector3(2.259f, 0.56f, -33.538f),
                0.05f);


            // Must follow all AddNewCamera calls, since the group list is a filtered snapshot of
            // cameraShots.
            SetCameraGroup("default");
            // Gives currentShot real data at once; the first Update then advances from index -1 to
            // 0 and reloads this same shot.
            currentShot = (CameraShot)groupShots[0];
        }

        /// <summary>
        /// Appends a shot, and the call order fixes the play order within its group. The speed
        /// argument is stored as the per-second progress rate, so 0.1 gives a 10-second shot and
        /// 0.05 a 20-second one.
        /// </summary>
        public void AddNewCamera(
            string cameraGroup,
            Vector3 sP,
            Vector3 eP,
            Vector3 tS,
            Vector3 eS,
            float speed)
        {
            CameraShot cs = new CameraShot();
            // sets starting position
            cs.startPosition = sP;
            // sets end position
            cs.endPosition = eP;
            //group
            cs.cameraGroup = cameraGroup;
            // sets start target
            cs.startTargetPosition = tS;
            // sets target end        
            cs.endTargetPosition = eS;
            //camera travel speed
            cs.duration = speed;
            //add to the list
            cameraShots.Add(cs);
        }

        public void Update(GameTime gameTime)
        {
            // Nothing moves when the game had no camera at construction, because the reference is
            // captured once there.
            if (camera != null)
            {
                
                // A TimeSpan tick is 100 nanoseconds, so dividing by ten million gives seconds;
                // for example, 166,667 ticks becomes about 0.0167 s.
                float deltatime = gameTime.ElapsedGameTime.Ticks / 10000000.0f;

                shotTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                
                
                // Progress grows linearly with time: at rate 0.2 and 0.0167 s per frame, each
                // frame adds about 0.0033, so the shot ends after 5 seconds.
                amount += currentShot.duration * deltatime;

                if (amount >= 1)
                {
                    currentCameraIndex += 1;
                    // Wraps after the last shot, so a group with 3 shots plays indices 0, 1, 2, 0
                    // and so on.
                    if (currentCameraIndex == groupShots.Count)
                    {
                        currentCameraIndex = 0;
                    }
                    currentShot = (CameraShot)groupShots[currentCameraIndex];
                    // Only one shot is advanced per call, and progress restarts just past zero
                    // instead of carrying over the overshoot, so each new shot begins 1% along its
                    // path.
                    amount = 0.01f;
                }

                // Keeps the Lerp factor within 0 to 1 so the camera never leaves the segment
                // between a shot's endpoints.
                amount = MathHelper.Clamp(amount, 0, 1);

                // Lerp returns start + (end - start) * amount; at amount 0.5 the eye sits halfway
                // along the shot.
                Vector3 currentPosition = Vector3.Lerp(currentShot.startPosition,
                                               currentShot.endPosition,
                                               amount);    
                camera.Position = currentPosition;
                Vector3 currentTargetPosition = Vector3.Lerp(currentShot.startTargetPosition,
                                               currentShot.endTargetPosition,
                                               amount);
                // The look-at point uses the same factor as the eye, so both finish their paths
                // together.
                camera.LookAt(currentTargetPosition);
                camera.UndoRoll();
                game.UpdateCameraShake(deltatime);



            }

        }
    }
}
