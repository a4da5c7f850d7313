/*
 * Runs an on-screen tool picker as a drawable game component. Update reads the controller and
 * switches between spray cans, nozzles, markers, rollers and stencils. Each switch is pushed to
 * the three paint targets (paint, paint2, projectorPaint) with a sound, and Draw renders the
 * matching 3D carousel, text boxes and a sliding UI strip. Colour items come in through
 * AddMenuItem and are wrapped by InitPaintGroups into eight named groups; the carousel shows the
 * current group with the selection in the middle and two wrapping neighbours on each side. Items
 * must be added before Init or InitPaintGroups, and LoadContent must run before the nozzle menu
 * opens or anything is drawn. Fields such as movePos, spin and MenuPosition carry animation from
 * frame to frame and from one draw call to the next.
 */
#region Using Staements
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BelneRix
{
	/// <summary>
	/// This is a StarMenu Class. Here is where all the Paint Can UI is controlled
	/// </summary>
	public class StarMenu : Microsoft.Xna.Framework.DrawableGameComponent
	{
		Demo game;

		#region Enums

		/// <summary>
		/// Which tool the menu is showing; Update switches it from face buttons and the right
		/// stick, and both Update and Draw branch on it.
		/// </summary>
		private enum State
		{
			PaintCans,
			Nozzles,
			Markers,
			Rollers,
			Decals
		};

		/// <summary>
		/// Colour category passed to AddMenuItem. ALL and UNKNOWN have no list of their own, so
		/// such items appear only in the All group.
		/// </summary>
		public enum Group
		{
			ALL,
			WHITEBLACK,
			REDS,
			BLUES,
			GREENS,
			PURPLEPINK,
			YELLOWS,
			ORANGEBROWN,
			UNKNOWN
		};
		#endregion

		#region Variables

		/// <summary>
		/// Index into Groups; NextGroup and PrevGroup wrap it within 0 to Groups.Count - 1.
		/// </summary>
		int currentGroupIndex = 0;
		/// <summary>
		/// Trial-mode value last seen; SetMenuEnabled compares it with the game's to decide whether
		/// to call InitPaintGroups.
		/// </summary>
		bool areInTrialMode = true;

		#region Lists and Arrays

		// The Current List we are showing in the Star Menu
		ArrayList Groups = new ArrayList();

		// Lists for Colour Groups
		ArrayList GroupAll = new ArrayList();
		ArrayList GroupBlues = new ArrayList();
		ArrayList GroupReds = new ArrayList();
		ArrayList GroupGreens = new ArrayList();
		ArrayList GroupWhiteBlack = new ArrayList();
		ArrayList GroupYellows = new ArrayList();
		ArrayList GroupPurplePink = new ArrayList();
		ArrayList GroupOrangeBrown = new ArrayList();

        /// <summary>
        /// Holds the same ArrayList as one group's colours, not a copy, so items added to that
        /// group later show up here too.
        /// </summary>
        ArrayList currentItems = new ArrayList();
		#endregion

		#region Nozzles

		/// <summary>
		/// Filled by LoadContent with four nozzle items; UpdateNozzles indexes it with
		/// currentSelectedNozzle.
		/// </summary>
		ArrayList Nozzles = new ArrayList();
		#endregion

		#region Visual Properties

		public Vector2 Position = new Vector2();
		public Vector2 LeftOffset = new Vector2(0, 30);
		public Vector2 RightOffset = new Vector2(0, 30);
		public float PrimaryItemScale = 1.15f;
		public Color SecondaryItemColor = new Color(200, 200, 200, 255);
		public float SecondaryItemScale = 0.6f;
		public bool DrawSecondary = true;
		public Color Color = Color.White;
		public ArrayList Drivers = new ArrayList();

		#endregion

		#region Textures

		TextBox paintColorText;
		TextBox paintCategoryText;
		Texture2D paintSplat;
		Texture2D markerCap;

		TextBox paintGroupText;

		Texture2D rollerTexture;

		// 3D models for paint cans, caps, rollers, pads, etc.
		Model canModel;
		Model canModelCap;

		Model rollerModel;
		Model rollerPadModel;
		Model Nozzle01;

		Model MarkerModel;
		Model MarkerCapModel;

		Texture2D paintUI;

		// Textures for nozzles
		public Texture2D Brush01;
		Texture2D Brush02;
		Texture2D Brush03;
		Texture2D Brush04;

		Texture2D titleBackdrop;

		#endregion

		#region StarMenu State Variables

		// Currently Selected Paint Can
		public StarMenuItem CurrentlySelected;

		/// <summary>
		/// Position of CurrentlySelected within currentItems; it is kept while the nozzle menu is
		/// open so the colour can be restored on return.
		/// </summary>
		int CurrentlySelectedIndex = 0;

		Vector2 menuPosition = new Vector2();

		/// <summary>
		/// Milliseconds since the last navigation; Update ignores input until it reaches
		/// inputDelayTime, which gives a held stick about one step per 160 ms.
		/// </summary>
		float timer = 0.0f;

		// The current State of the menu
		State currentState = State.PaintCans;

		/// <summary>
		/// Shows or hides the menu, first calling InitPaintGroups if trial mode changed since the
		/// last call. Sounds and the slide-in offset only happen when the enabled flag really
		/// changes, so repeated calls with the same value stay silent. Enabled and Visible are
		/// still set every time, and they are what Update and Draw check.
		/// </summary>
		public void SetMenuEnabled(bool enabled)
		{
			if ( areInTrialMode != game.IsTrialMode() )
			{
				areInTrialMode = game.IsTrialMode();
				InitPaintGroups();
			}

			if (MenuEnabled != enabled)
			{
                // Pushes the carousel up and back. DrawPaintCans shrinks Y and Z by 0.8 each
                // frame, so from 2 the offset is about 0.21 after ten frames, which gives the
                // slide-in.
                movePos = new Vector3(0.0f, 2.0f, 2.0f);

                if (enabled)
                {
                    game.audioManager.PlayFX("Whoosh_01");
                }
                // The closing sound depends on the tool: a lid pop for cans, a cap sound for
                // markers, and none for the other states.
                if (currentState == State.PaintCans)
                if (enabled == false)
                {
                    game.audioManager.PlayFX("Can_Lid_Pop");
                }
                if (currentState == State.Markers )
                    if (enabled == false)
                    {
                        game.audioManager.PlayFX("Marker_Lid_Off");
                    }
			}
		
			this.Enabled = enabled;
			base.Visible = enabled;
            MenuEnabled = enabled;
		}

		/// <summary>
		/// Last value passed to SetMenuEnabled, used to detect a real change.
		/// </summary>
		bool MenuEnabled;

        /// <summary>
        /// When false, Update does nothing even while the component is enabled and drawn.
        /// </summary>
        public bool active = true;

		/// <summary>
		/// Set by the first InitPaintGroups so later calls return at once.
		/// </summary>
		bool loadedGroups = false;
		#endregion

		#region Timers

		/// <summary>
		/// Minimum milliseconds between inputs; group changes need a further 300, so 460 ms in all.
		/// </summary>
		float inputDelayTime = 160.0f;
		float grouptimer = 0.0f;
		#endregion

		#endregion

		#region ColorGroup Struct
		/// <summary>
		/// Pairs a display name with a colour list. Groups stores these as boxed values, so reading
		/// one back needs a cast, and the colours field shares the list rather than copying it.
		/// </summary>
		private struct ColorGroup
		{
			public string ColorGroupText;
			public ArrayList colours;
		};
		#endregion

        /// <summary>
        /// Name of the current group, shown under the carousel in can, marker and roller modes.
        /// </summary>
        string menuGroupText = "";

		public StarMenu( Demo _game )
			: base( _game )
		{
			game = _game;
			// Starts from the game's own mode, so the first toggle, made before any colour is
			// added, builds no groups.
			areInTrialMode = game.IsTrialMode();

			Drivers.Add(0);
			Drivers.Add(1);
			Drivers.Add(2);
			Drivers.Add(3);

			#region Initialised Stuff

			// The text boxes are created here but only get their fonts in LoadContent, which must
			// run before Draw.
			paintColorText = new TextBox(game);
			paintColorText.Offset = new Vector2(0, -5);
			paintColorText.Color = Color.Gold;

			paintCategoryText = new TextBox(game);
			paintCategoryText.Offset = new Vector2(0, -5);
			paintCategoryText.Color = Color.Gold;

			paintGroupText = new TextBox(game);
			paintGroupText.Offset = new Vector2(0, -4);

			#endregion
		}

		/// <summary>
		/// Builds eight groups in the display order All, Blues, Reds, Greens, Whites &amp; Blacks,
		/// Yellows, Purple &amp; Pinks, Orange &amp; Browns, which differs from the Group enum
		/// order, then selects the first item of All. It runs only once, but each group shares its
		/// list, so colours added afterwards still appear. At least one item must have been added,
		/// or reading currentItems[0] fails.
		/// </summary>
		public void InitPaintGroups()
		{
			if (loadedGroups) return;
			Groups.Clear();
			loadedGroups = true;

			ColorGroup AllColoursGroup;
			AllColoursGroup.ColorGroupText = "All";
			AllColoursGroup.colours = GroupAll;
			Groups.Add(AllColoursGroup);

			ColorGroup BluesColourGroup;
			BluesColourGroup.ColorGroupText = "Blues";
			BluesColourGroup.colours = GroupBlues;
			Groups.Add(BluesColourGroup);

			ColorGroup RedsColourGroup;
			RedsColourGroup.ColorGroupText = "Reds";
			RedsColourGroup.colours = GroupReds;
			Groups.Add(RedsColourGroup);

			ColorGroup GreensColourGroup;
			GreensColourGroup.ColorGroupText = "Greens";
			GreensColourGroup.colours = GroupGreens;
			Groups.Add(GreensColourGroup);

			ColorGroup WhiteBlackColourGroup;
			WhiteBlackColourGroup.ColorGroupText = "Whites & Blacks";
			WhiteBlackColourGroup.colours = GroupWhiteBlack;
			Groups.Add(WhiteBlackColourGroup);

			ColorGroup YellowsColourGroup;
			YellowsColourGroup.ColorGroupText = "Yellows";
			YellowsColourGroup.colours = GroupYellows;
			Groups.Add(YellowsColourGroup);

			ColorGroup PurpleAndPinkColourGroup;
			PurpleAndPinkColourGroup.ColorGroupText = "Purple & Pinks";
			PurpleAndPinkColourGroup.colours = GroupPurplePink;
			Groups.Add(PurpleAndPinkColourGroup);

			ColorGroup OrangAndBrownColourGroup;
			OrangAndBrownColourGroup.ColorGroupText = "Orange & Browns";
			OrangAndBrownColourGroup.colours = GroupOrangeBrown;
			Groups.Add(OrangAndBrownColourGroup);

			ColorGroup CG = (ColorGroup)Groups[0];
            menuGroupText = CG.ColorGroupText;

			currentItems = CG.colours;
			CurrentlySelected = (StarMenuItem)currentItems[0];
			
		}

		#region Setting Current Paint Can

		/// <summary>
		/// Selects an item by index with wrap-around: with five items, 5 becomes 0 and -1 becomes
		/// 4. Only one step past either end is handled, which is all NavigateLeft and NavigateRight
		/// produce. It then calls onSelected on the new item. An empty current list makes the
		/// indexing fail.
		/// </summary>
		public void SetCurrentlySelected(int index)
		{
			if (index >= currentItems.Count)
				index = 0;

			if (index < 0)
				index = currentItems.Count - 1;

			CurrentlySelectedIndex = index;
			CurrentlySelected = (StarMenuItem)currentItems[index];
			CurrentlySelected.onSelected();
   
		}
		#endregion

		#region Initialise The StarMenu
		/// <summary>
		/// Makes sure the groups exist, then shows the first item of the All group.
		/// </summary>
		public void Init()
		{
			InitPaintGroups();
			ColorGroup CG = (ColorGroup)Groups[0];
            menuGroupText = CG.ColorGroupText;
			currentItems = CG.colours;
			CurrentlySelected = (StarMenuItem)currentItems[0];
			
		}

		#endregion

		#region Next And Prev Group Functions

		/// <summary>
		/// Moves to the following group, wrapping from the last back to All, selects its first item
		/// and sends that colour to the game. Resetting grouptimer makes UpdatePaintCans wait 460
		/// ms before the next group change. The chosen group must hold at least one item, since its
		/// first entry is read.
		/// </summary>
		public void NextGroup()
		{
            game.audioManager.PlayFX("Whoosh_01");
            scale = 1.5f;
			currentGroupIndex++;

			if (currentGroupIndex == Groups.Count)
				currentGroupIndex = 0;

			ColorGroup CG = (ColorGroup)Groups[currentGroupIndex];
            menuGroupText = CG.ColorGroupText;
			currentItems = CG.colours;
			CurrentlySelected = (StarMenuItem)currentItems[0];
			CurrentlySelectedIndex = 0;
			grouptimer = 0.0f;
            game.SetPaintColor(CurrentlySelected.paintColor);
            // Starts the items below and ahead so they slide into place; PrevGroup uses the
            // opposite sign.
            movePos = new Vector3(0.0f, -1.0f, -1.0f);
		}

		public void PrevGroup()
		{
            scale = 1.5f;
            game.audioManager.PlayFX("Whoosh_01");
            currentGroupIndex--;
			// Wraps from All back to the last group.
			if (currentGroupIndex == -1)
				currentGroupIndex = Groups.Count - 1;
            movePos = new Vector3(0.0f, 1.0f, 1.0f);
			ColorGroup CG = (ColorGroup)Groups[currentGroupIndex];
			currentItems = CG.colours;
            menuGroupText = CG.ColorGroupText;
			CurrentlySelected = (StarMenuItem)currentItems[0];
			CurrentlySelectedIndex = 0;
			grouptimer = 0.0f;
			game.SetPaintColor(CurrentlySelected.paintColor);
		}

		#endregion

		#region Add Menu Items
		/// <summary>
		/// Every item goes into the All list and, for the named colours, into one more list as
		/// well. Adding the same item twice gives duplicate entries.
		/// </summary>
		public void AddMenuItem(StarMenuItem menuItem, Group group)
		{
			GroupAll.Add(menuItem);

			switch (group)
			{
                case Group.ORANGEBROWN:
					GroupOrangeBrown.Add(menuItem);
					break;

				case Group.BLUES:
					GroupBlues.Add(menuItem);
					break;

				case Group.REDS:
					GroupReds.Add(menuItem);
					break;

				case Group.GREENS:	
					GroupGreens.Add(menuItem);
					break;

				case Group.WHITEBLACK:
					GroupWhiteBlack.Add(menuItem);
					break;

				case Group.YELLOWS:
					GroupYellows.Add(menuItem);
					break;

				case Group.PURPLEPINK:	
					GroupPurplePink.Add(menuItem);
					break;
			}
		}

		#endregion

		#region Load Content
		public void LoadContent()
		{
			// Loads out 3D models
			canModel = game.Content.Load<Model>("Models\\can");
			canModelCap = game.Content.Load<Model>("Models\\cancap");
            Nozzle01 = game.Content.Load<Model>("Models\\Nozzle");

			// Loads our rollers stuff
			rollerModel = game.Content.Load<Model>("Models\\roller");
			rollerPadModel = game.Content.Load<Model>("Models\\rollerPad");
			// Loads our markers stuff

			MarkerCapModel = game.Content.Load<Model>("Models\\MarkerCap");
			MarkerModel = game.Content.Load<Model>("Models\\Marker");

			// Load our fonts
			paintColorText.LoadContent("Fonts\\paint01", null, null);
			paintCategoryText.LoadContent("Fonts\\paint02", null, null);
			// Only the group text box gets border textures; the other two pass null.
			paintGroupText.LoadContent("Fonts\\DemoFont", "UI\\TitleLeftSmall", "UI\\TitleTileSmall");
		
			// Select Cube Colour Effect
			colorReplacement = game.Content.Load<Effect>("Effects\\ReplaceColor");

			// UI Stuff
			paintSplat = game.Content.Load<Texture2D>("UI\\paintsplat");

			rollerTexture = game.Content.Load<Texture2D>("Models\\Spray_Roller");
			markerCap = game.Content.Load<Texture2D>("Models\\Spray_Marker_Cap");

			// Load our nozzle textures.
			Brush01 = game.Content.Load<Texture2D>("brush2");
			Brush02 = game.Content.Load<Texture2D>("brush3");
			Brush03 = game.Content.Load<Texture2D>("brush4");
			Brush04 = game.Content.Load<Texture2D>("NYThinCap");


            titleBackdrop = game.Content.Load<Texture2D>("UI\\title_backdrop");

			
			// Create the nozzle menu items.
			StarMenuItem Default = new StarMenuItem(game, "Standard", Brush01);
			// List order sets the nozzle order in the menu: Standard, NY Fat Cap, NY Thin Cap,
			// Pink Dot. This is not the order of the Brush fields.
			Nozzles.Add(Default);

			StarMenuItem Brush2 = new StarMenuItem(game, "NY Fat Cap", Brush02);
			Nozzles.Add(Brush2);

            StarMenuItem NewYorkThinWindow = new StarMenuItem(game, "NY Thin Cap", Brush04);
            Nozzles.Add(NewYorkThinWindow);

			StarMenuItem Brush4 = new StarMenuItem(game, "Pink Dot", Brush03);
			Nozzles.Add(Brush4);
			
			paintUI = game.Content.Load<Texture2D>("UI\\paint_ui");
		}
		#endregion

		float Xrotation = 0.0f;
		float Yrotation = 2.5f;

		Quaternion Orientation;
		Matrix[] Transforms;
        Effect colorReplacement;

		/// <summary>
		/// Rates, in radians per second, at which the drift phases advance; see DrawPaintCans.
		/// </summary>
		Vector3 CameraNoise = new Vector3(0.5f, 0.5f, 0.5f);
		/// <summary>
		/// Scales the drift speed; with the 0.5 factor in the draw code, the offset moves at most
		/// 0.005 units per second on each axis.
		/// </summary>
		float CameraNoiseDist = 0.010f;

		Vector3 tempPos = new Vector3(0, 1.223f, 1.048f);
		Vector2 offset = new Vector2(135.7f,112.8f);
		Vector3 MenuPosition = new Vector3(0.001f, 0.0f, 0.0f);
		/// <summary>
		/// Slide offset added to every drawn slot. The draw methods decay it toward zero each
		/// frame, and menu changes reset it.
		/// </summary>
		Vector3 movePos = new Vector3(0, 2, 2);

		Vector3 SelectedMovePos = new Vector3(0, 0, 0);
		Vector3 targetColor = Color.Green.ToVector3();

		Vector3 leftCan2 = new Vector3(-0.1f, -0.3f, -1.2f);
		Vector3 rightCan2 = new Vector3(0.1f, -0.3f, -1.2f);

		Vector3 leftCan = new Vector3(-0.1f, -0.26f, -1);
		Vector3 rightCan = new Vector3(-0.0f, -0.26f, -1);
		Vector3 middleCan = new Vector3(0.186f, -0.16f, 0.5f);

		float scale = 1.5f;
		Vector3 addpos = new Vector3(-0.1f, 0.1f, 0.2f);
		float rotation = -0.0f;

        /// <summary>
        /// Vertical pixel position of the paint UI strip; Draw slides it up from 1000 to about 570.
        /// </summary>
        public float paintUIMovement = 1000.0f;

		Matrix view;
		Matrix projection;

		#region Draw Can With Cap
		/// <summary>
		/// Draws one cap or pad model tinted with an item's colour. It replaces every mesh part's
		/// effect with colorReplacement, so the model keeps that effect from then on. Such a model
		/// must not be passed to DrawModel, which casts every effect to BasicEffect. The position
		/// is camera-relative: the point under pixel (512, 384), moved along the camera axes by the
		/// given offsets, plus addpos and the MenuPosition drift, so the carousel follows the
		/// camera.
		/// </summary>
		public void DrawCanCap(Texture2D texture, Model model, Vector3 position, Matrix[] mTransforms, Quaternion mOrn, Vector3 color)
		{
			// A null array means the bone transforms are rebuilt from the model on every call.
			if (mTransforms == null)
			{
				mTransforms = new Matrix[model.Bones.Count];
				model.CopyAbsoluteBoneTransformsTo(mTransforms);
			}

			Matrix MODELMatrix = Matrix.Identity;

			// Turns the model by the shared spin angle, which only DrawModel advances.
			MODELMatrix *= Matrix.CreateRotationY(spin);

			// Unprojecting with depth 0 gives the point on the near plane under that pixel.
			Vector3 screenCenter = game.graphics.GraphicsDevice.Viewport.Unproject(new Vector3(512, 384, 0), game.camera.ProjectionMatrix, game.camera.ViewMatrix, Matrix.Identity);

			MODELMatrix.Translation = addpos + MenuPosition + screenCenter - game.camera.ZAxis * position.Z + game.camera.XAxis * position.X + game.camera.YAxis * position.Y;

			view = game.camera.ViewMatrix;
			projection = game.camera.ProjectionMatrix;
			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					part.Effect = colorReplacement;
				}

				Matrix worldMatrix = mTransforms[mesh.ParentBone.Index] * MODELMatrix;

				foreach (Effect effect in mesh.Effects)
				{
					BasicEffect ef = effect as BasicEffect;

					if (ef != null)
					{
						Vector3 ambient = new Vector3(game.ambientLightColor.X,
													  game.ambientLightColor.Y,
													  game.ambientLightColor.Z);


						ef.AmbientLightColor = ambient;
						ef.DiffuseColor = ambient;

						ef.DirectionalLight1.Enabled = true;
						ef.DirectionalLight1.DiffuseColor = new Vector3(0.7f, 0.7f, 0.7f);
						ef.DirectionalLight1.Direction = new Vector3(0.5f, 0.2f, 0.2f);

						ef.EnableDefaultLighting();
						ef.World = worldMatrix;
						ef.View = view;
						ef.Projection = projection;




					}
					else
					{
						// Shader path: the combined matrix, world matrix, item colour and texture
						// are passed as parameters that colorReplacement must declare.
						effect.Parameters["WorldViewProjection"].SetValue(worldMatrix * view * projection);
						effect.Parameters["World"].SetValue(worldMatrix);
						effect.Parameters["TargetColor"].SetValue(color);

						effect.Parameters["DiffuseTexture"].SetValue(texture);
					}
				}

				// Draw the mesh, using the effects set above.
				mesh.Draw();
			}
		}
		#endregion

		/// <summary>
		/// Draws an untinted model with BasicEffect lighting, placed the same camera-relative way
		/// as DrawCanCap. Each call adds spinSpeed to the shared spin before drawing, so the five
		/// carousel calls turn everything by 0.005 radians per frame in total, tied to frame rate
		/// rather than elapsed time. Every effect of the model must be a BasicEffect, or the cast
		/// throws.
		/// </summary>
		public void DrawModel(Model model, Vector3 position, Matrix[] mTransforms, Quaternion mOrn, float spinSpeed)
		{
            game.graphics.GraphicsDevice.RenderState.AlphaSourceBlend = Blend.SourceAlpha;

			if (mTransforms == null)
			{
				mTransforms = new Matrix[model.Bones.Count];
				model.CopyAbsoluteBoneTransformsTo(mTransforms);
			}

			spin += spinSpeed;

			if ( scale > 1.25f )
				scale -= 0.0005f;

			zpos += game.controller.GetGamePadRightThumbStick(0).X * 0.01f;

			Matrix MODELMatrix = Matrix.Identity;

			MODELMatrix *= Matrix.CreateRotationY(spin);

			Vector3 screenCenter = game.graphics.GraphicsDevice.Viewport.Unproject(new Vector3(512, 384, 0), game.camera.ProjectionMatrix, game.camera.ViewMatrix, Matrix.Identity);

            MODELMatrix.Translation = addpos + MenuPosition + screenCenter - game.camera.ZAxis * position.Z + game.camera.XAxis * position.X + game.camera.YAxis * position.Y;

			foreach (ModelMesh mesh in model.Meshes)
			{
				Matrix worldMatrix = mTransforms[mesh.ParentBone.Index] * MODELMatrix;

				foreach (Effect effect in mesh.Effects)
				{
					BasicEffect ef = (BasicEffect)effect;
					// Default lighting first, so the ambient colour and light below stick.
					ef.EnableDefaultLighting();
					ef.PreferPerPixelLighting = true;

					Vector3 ambient = new Vector3(game.ambientLightColor.X,
												  game.ambientLightColor.Y,
												  game.ambientLightColor.Z);

					ef.AmbientLightColor = ambient;
					ef.DiffuseColor = new Vector3(0.7f, 0.7f, 0.7f);

					ef.DirectionalLight1.Enabled = true;
					ef.DirectionalLight1.DiffuseColor = new Vector3(1.0f, 1.0f, 1.0f);
					ef.DirectionalLight1.Direction = new Vector3(0.5f, 0.2f, 0.2f);
					ef.LightingEnabled = true;

					ef.View = game.camera.ViewMatrix;
					ef.Projection = game.camera.ProjectionMatrix;
					ef.World = worldMatrix;
				}

				// Draw the mesh, using the effects set above.
				mesh.Draw();
			}
		}

		#region Navigation

		/// <summary>
		/// Steps to the next item (index plus one, with wrap), resets the input timer so the next
		/// step waits 160 ms, and gives a short rumble; UpdatePaintCans calls it on right input.
		/// </summary>
		private void NavigateLeft()
		{
			scale = 1.5f;
			game.audioManager.PlayFX("StarMenuNav");
			CurrentlySelectedIndex++;
			SetCurrentlySelected(CurrentlySelectedIndex);
			timer = 0.0f;
			game.controller.SetControllerVibration(0, new Vector2(0.3f, 0));
		}

		/// <summary>
		/// Mirror of NavigateLeft: steps to the previous item and is called on left input.
		/// </summary>
		private void NavigateRight()
		{
			game.audioManager.PlayFX("StarMenuNav");
			scale = 1.5f;
			CurrentlySelectedIndex--;
			SetCurrentlySelected(CurrentlySelectedIndex);
			timer = 0.0f;
			game.controller.SetControllerVibration(0, new Vector2(0.3f, 0));
		}

		#endregion

		/// <summary>
		/// Shared by the can, marker and roller modes, so all three browse the same groups and keep
		/// the same selection. Items are updated on every call, then left and right move the
		/// selection, while up and down change group only once grouptimer reaches 460 ms. A D-pad
		/// press and a stick push in the same frame each act, so both together move two steps.
		/// </summary>
		private void UpdatePaintCans(GameTime gameTime)
		{
			// Counts up from the last group change while any colour mode is active.
			grouptimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

			foreach (StarMenuItem canItem in currentItems)
			{
				canItem.Update(gameTime);
			}

			if (CurrentlySelected == null)
				return;

		
            if (game.controller.IsAnyButtonPressed(Microsoft.Xna.Framework.Input.Buttons.DPadLeft))
            {
                NavigateRight();
            }

            if (game.controller.IsAnyButtonPressed(Microsoft.Xna.Framework.Input.Buttons.DPadRight))
            {
                NavigateLeft();
            }



			// Left Thumbstick navigation.
            if (game.controller.GetGamePadLeftThumbStick(0).X < -0.7f )
            {
                NavigateRight();
            }

			if (game.controller.GetGamePadLeftThumbStick(0).X > 0.7f )
			{
				NavigateLeft();
			}



			// With inputDelayTime at 160, this needs 460 ms since the last group change; the
			// navigation above is not held back by it.
			if (grouptimer < inputDelayTime + 300.0f)
				return;

            if (game.controller.GetGamePadLeftThumbStick(0).Y < -0.7f)
            {
                PrevGroup();
            }

			if (game.controller.GetGamePadLeftThumbStick(0).Y > 0.7f)
			{
				NextGroup();
			}

            if (game.controller.IsAnyButtonPressed(Microsoft.Xna.Framework.Input.Buttons.DPadUp))
            {
                NextGroup();
            }

            if (game.controller.IsAnyButtonPressed(Microsoft.Xna.Framework.Input.Buttons.DPadDown))
            {
                PrevGroup();
            }
		}

		/// <summary>
		/// Runs only while the right stick is held up (see Update). Resetting timer on each step
		/// gives one nozzle change per 160 ms while the left stick is held.
		/// </summary>
		public void UpdateNozzles(GameTime gameTime)
		{
            // Nozzle choice wraps like the item list and is pushed straight to all three paint targets.
            if (game.controller.GetGamePadLeftThumbStick(0).X < -0.7f)
            {
                currentSelectedNozzle--;
                if (currentSelectedNozzle < 0)
                    currentSelectedNozzle = Nozzles.Count - 1;

                CurrentlySelected = (StarMenuItem)Nozzles[currentSelectedNozzle];

                timer = 0.0f;
                game.paint.SetBrush(CurrentlySelected.brushTexture);
                game.paint2.SetBrush(CurrentlySelected.brushTexture);
                game.projectorPaint.SetBrush(CurrentlySelected.brushTexture);

                game.audioManager.PlayFX("StarMenuNav");

            }

            if (game.controller.GetGamePadLeftThumbStick(0).X > 0.7f)
            {
                currentSelectedNozzle++;
                if (currentSelectedNozzle > Nozzles.Count - 1)
                    currentSelectedNozzle = 0;

                CurrentlySelected = (StarMenuItem)Nozzles[currentSelectedNozzle];

                timer = 0.0f;
                game.paint.SetBrush(CurrentlySelected.brushTexture);
                game.paint2.SetBrush(CurrentlySelected.brushTexture);
                game.projectorPaint.SetBrush(CurrentlySelected.brushTexture);

                game.audioManager.PlayFX("StarMenuNav");
            }
                
		}

		#region Update Decal Menu

		/// <summary>
		/// Hands stencil input to the game's decal menu.
		/// </summary>
		private void UpdateDecals( GameTime gameTime )
		{
			game.decalMenu.Update( gameTime );   
		}
		#endregion

		/// <summary>
		/// Does nothing while disabled or inactive, or until timer reaches inputDelayTime. It then
		/// reads mode switches in this order: right stick, A, B, Y, X. The handler for the
		/// resulting mode runs in the same frame. Only the right stick opens or closes the nozzle
		/// menu; A returns to cans from any other mode, B selects markers, Y stencils and X
		/// rollers.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
            if (!this.Enabled)
                return;

            if (active == false)
                return;


			// Only navigation resets timer, so after a pause the first input acts at once.
			timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			
			if (timer < this.inputDelayTime)
				return;

            {
                // Holding the right stick up past 0.5 opens the nozzle menu, and the check below
                // sends the menu back to cans as soon as the stick drops under 0.5, so nozzles
                // stay open only while it is held. Both checks run in order in one frame; with the
                // stick up, the second finds no reason to leave.
                if (currentState == State.PaintCans)
                {
                    if (game.controller.GetGamePadRightThumbStick(0).Y > 0.5f)
                    {
                        if ( currentState != State.Nozzles )
                        {
                            currentState = State.Nozzles;
                            movePos = new Vector3(0.0f, 2.0f, 2.0f);
                            currentSelectedNozzle = 0;
                            // Entry always starts at the first nozzle and sets its brush at once.
                            CurrentlySelected = (StarMenuItem)Nozzles[0];
                            game.paint.SetBrush(CurrentlySelected.brushTexture);
							game.paint2.SetBrush(CurrentlySelected.brushTexture);
							game.projectorPaint.SetBrush(CurrentlySelected.brushTexture);
                        }
                    }
				}

				if (currentState == State.Nozzles)
				{
                    if (game.controller.GetGamePadRightThumbStick(0).Y < 0.5f)
                    {
                        if (currentState != State.PaintCans)
                        {
                            currentState = State.PaintCans;
                            movePos = new Vector3(0.0f, 2.0f, 2.0f);
                            // CurrentlySelected still points at a nozzle here; reselecting by the
                            // kept index restores the colour item.
                            SetCurrentlySelected(CurrentlySelectedIndex);
                            currentState = State.PaintCans;
                            game.paint.SetPaintState(PaintState.SprayPaint);
							game.paint2.SetPaintState(PaintState.SprayPaint);
							game.projectorPaint.SetPaintState(PaintState.SprayPaint);
						}
					}
				}
			}

            if (game.controller.IsGamePadButtonPressed(0, Buttons.A))
            {
				// The spraying sound stops on any A press, even when the menu is already in can
				// mode.
				game.audioManager.StopSpraying();
                if (currentState != State.PaintCans)
                {
                    game.audioManager.PlayFX("Whoosh_01");
                    movePos = new Vector3(0.0f, 2.0f, 2.0f);
                    SetCurrentlySelected(CurrentlySelectedIndex);
                    currentState = State.PaintCans;
                    game.paint.SetPaintState(PaintState.SprayPaint);
					game.paint2.SetPaintState(PaintState.SprayPaint);
					game.projectorPaint.SetPaintState(PaintState.SprayPaint);
				}
            }

            if (game.controller.IsGamePadButtonPressed(0, Buttons.B))
            {
                if ((currentState != State.Markers))
                {
					game.audioManager.StopSpraying();
                    game.audioManager.PlayFX("Whoosh_01");
                    movePos = new Vector3(0.0f, 2.0f, 2.0f);
                    currentState = State.Markers;
                    game.paint.SetPaintState(PaintState.Markers);
					game.paint2.SetPaintState(PaintState.Markers);
					game.projectorPaint.SetPaintState(PaintState.Markers);
					// The colour index is kept across tools, and onSelected runs again for it.
					SetCurrentlySelected(CurrentlySelectedIndex);
                }
            }

            if (game.controller.IsGamePadButtonPressed(0, Buttons.Y))
            {
				game.audioManager.StopSpraying();
                if ((currentState != State.Decals))
                {
                    // Switching to stencils plays no sound and sets no slide offset, unlike the
                    // other switches.
                    currentState = State.Decals;
                    game.paint.SetPaintState(PaintState.Decals);
					game.paint2.SetPaintState(PaintState.Decals);
					game.projectorPaint.SetPaintState(PaintState.Decals);
				}

            }

            if (game.controller.IsGamePadButtonPressed(0, Buttons.X))
            {
				game.audioManager.StopSpraying();
                if ((currentState != State.Rollers))
                {
                    game.audioManager.PlayFX("Whoosh_01");
                    movePos = new Vector3(0.0f, 2.0f, 2.0f);
                    currentState = State.Rollers;
                    game.paint.SetPaintState(PaintState.RollerPaint);
					game.paint2.SetPaintState(PaintState.RollerPaint);
					game.projectorPaint.SetPaintState(PaintState.RollerPaint);
					SetCurrentlySelected(CurrentlySelectedIndex);
                }
            }
			


			// Update our star menu items depending on which star menu we have selected
			if (currentState == State.Decals)
			{
				UpdateDecals(gameTime);
			}

			if (currentState == State.PaintCans)
			{
				UpdatePaintCans(gameTime);
			}

			// Markers and rollers reuse the colour navigation; they differ only in paint state and
			// in the models Draw uses.
			if (currentState == State.Markers)
			{
				UpdatePaintCans(gameTime);
			}

			if (currentState == State.Rollers)
			{
				UpdatePaintCans(gameTime);
			}

			if (currentState == State.Nozzles)
			{
				UpdateNozzles(gameTime);
            }
			
		}

		#region Draw Paint Can Star Menu
		/// <summary>
		/// Draws the five-slot carousel: two neighbours on each side of the selected item, with the
		/// middle slot nearest and spinning fastest. model2 is drawn tinted through DrawCanCap with
		/// each item's colour, and model is drawn untinted through DrawModel at the same slots.
		/// Groups with fewer than three items draw nothing, though the render states above are
		/// still set.
		/// </summary>
		private void DrawPaintCans(GameTime gameTime, Model model, Model model2, Texture2D texture)
		{
            game.graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
            game.graphics.GraphicsDevice.RenderState.AlphaTestEnable = true;
            game.graphics.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            game.graphics.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            game.graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
				

			if ( currentItems.Count < 3 )
				return;

			// X eases by a factor of 0.98 per frame, Y and Z by 0.8. The easing is per frame, so
			// the slide finishes sooner at higher frame rates.
			movePos.X *= 0.98f;
			movePos.Y *= 0.8f;
			movePos.Z *= 0.8f;
			SelectedMovePos.X *= 0.8f;
			SelectedMovePos.Y *= 0.8f;
			SelectedMovePos.Z *= 0.8f;

			StarMenuItem prevItem;
			StarMenuItem prev2Item;

			StarMenuItem nextItem;
			StarMenuItem next2Item;

			// Ticks are 100 ns, so this is the frame time in seconds, for example about 0.0167 at
			// 60 frames per second.
			float d2 = gameTime.ElapsedGameTime.Ticks / 10000000f;

			// The phases used for X and Y drift get an extra 2 and 1 rad/s here on top of
			// CameraNoise.
			sinTimeY += d2 * 2;
			sinTimeX += d2 * 1;

			// Neighbour indices wrap: with five items and index 0, prev2 is 3, prev 4, next 1 and
			// next2 2; with index 4, next is 0 and next2 is 1.
			if ((CurrentlySelectedIndex - 2) < 0)
				prev2Item = (StarMenuItem)currentItems[CurrentlySelectedIndex - 2 + currentItems.Count];
			else
				prev2Item = (StarMenuItem)currentItems[CurrentlySelectedIndex - 2];
			
			if ((CurrentlySelectedIndex - 1) < 0)
				prevItem = (StarMenuItem)currentItems[currentItems.Count-1];
			else
				prevItem = (StarMenuItem)currentItems[CurrentlySelectedIndex - 1];

			if ((CurrentlySelectedIndex + 1) >= currentItems.Count)
				nextItem = (StarMenuItem)currentItems[0];
			else
				nextItem = (StarMenuItem)currentItems[CurrentlySelectedIndex + 1];

			if ((CurrentlySelectedIndex + 2) >= currentItems.Count)
				next2Item = (StarMenuItem)currentItems[CurrentlySelectedIndex + 2 - currentItems.Count];
			else
				next2Item = (StarMenuItem)currentItems[CurrentlySelectedIndex + 2];



			sinTimeY += d2 * CameraNoise.Y;
			sinTimeX += d2 * CameraNoise.X;
			sinTimeZ += d2 * CameraNoise.Z;

			// The drift is integrated, so it swings rather than grows. The X phase advances at 2.5
			// rad/s with a speed of at most 0.005, giving a swing of about ±0.002 units, and Z at
			// 0.5 rad/s swings about ±0.01, while this carousel is shown.
			MenuPosition.X += (float)Math.Sin(sinTimeY) * CameraNoiseDist * 0.5f * d2;
			MenuPosition.Z += (float)Math.Cos(sinTimeZ) * CameraNoiseDist * 0.5f * d2;
			MenuPosition.Y += (float)Math.Sin(sinTimeX) * CameraNoiseDist * 0.5f * d2;

			// Caps, marker caps and roller pads are the tinted part; the slot offsets match the
			// bodies below so the two stay aligned.
			if ( model2 != null )
			{
            DrawCanCap(texture, model2, movePos + new Vector3(0.0f, -0.16f, 0.53f), Transforms, Orientation, prev2Item.paintColor.ToVector3() );
            DrawCanCap(texture, model2, movePos + new Vector3(0.05f, -0.16f, 0.50f), Transforms, Orientation, prevItem.paintColor.ToVector3());
            DrawCanCap(texture, model2, SelectedMovePos + movePos + new Vector3(0.10f, -0.16f, 0.47f), Transforms, Orientation, CurrentlySelected.paintColor.ToVector3());
            DrawCanCap(texture, model2, movePos + new Vector3(0.15f, -0.16f, 0.50f), Transforms, Orientation, nextItem.paintColor.ToVector3());
            DrawCanCap(texture, model2, movePos + new Vector3(0.20f, -0.16f, 0.53f), Transforms, Orientation, next2Item.paintColor.ToVector3());
			}

			// Slots run from x 0.00 to 0.20 in steps of 0.05; the middle slot has the smallest Z
			// offset (0.47) and is the only one that adds SelectedMovePos.
			DrawModel(model, movePos + new Vector3(0.0f, -0.16f, 0.53f), Transforms, Orientation, 0.0005f);
            DrawModel(model, movePos + new Vector3(0.05f, -0.16f, 0.50f), Transforms, Orientation, 0.001f);
            DrawModel(model, movePos + SelectedMovePos + new Vector3(0.10f, -0.16f, 0.47f), Transforms, Orientation, 0.002f);
            DrawModel(model, movePos + new Vector3(0.15f, -0.16f, 0.50f), Transforms, Orientation, 0.001f);
            DrawModel(model, movePos + new Vector3(0.20f, -0.16f, 0.53f), Transforms, Orientation, 0.0005f);
		}
		#endregion

		float spin = 0.0f;

		float zpos = 0.0f;

		#region Draw Nozzles
		/// <summary>
		/// Draws three nozzle models in a row with the same slide and drift as the carousel; here
		/// the drift phases advance only at the CameraNoise rates.
		/// </summary>
		private void DrawNozzles(GameTime gameTime)
		{
            float d2 = gameTime.ElapsedGameTime.Ticks / 10000000f;
			
			movePos.X *= 0.98f;
			movePos.Y *= 0.8f;
			movePos.Z *= 0.8f;
            DrawModel(Nozzle01, movePos + new Vector3(0.05f, -0.16f, 0.53f), Transforms, Orientation, 0.0005f);
            DrawModel(Nozzle01, movePos + new Vector3(0.10f, -0.16f, 0.53f), Transforms, Orientation, 0.001f);
            DrawModel(Nozzle01, movePos + new Vector3(0.15f, -0.16f, 0.53f), Transforms, Orientation, 0.0005f);

			sinTimeY += d2 * CameraNoise.Y;
			sinTimeX += d2 * CameraNoise.X;
			sinTimeZ += d2 * CameraNoise.Z;

			MenuPosition.X += (float)Math.Sin(sinTimeY) * CameraNoiseDist * 0.5f * d2;
			MenuPosition.Z += (float)Math.Cos(sinTimeZ) * CameraNoiseDist * 0.5f * d2;
			MenuPosition.Y += (float)Math.Sin(sinTimeX) * CameraNoiseDist * 0.5f * d2;
		}
		#endregion

		#region Draw Decals
		private void DrawDecals( GameTime gameTime)
		{
			game.decalMenu.Draw( gameTime );
		}
		#endregion

		/// <summary>
		/// Phases for the drift in MenuPosition, shared by both draw methods so the motion carries
		/// on across mode changes.
		/// </summary>
		float sinTimeY = 0.0f;
		float sinTimeX = 0.0f;
		float sinTimeZ = 0.0f;

		int currentSelectedNozzle = 0;
		int currentSelectedDecal = 0;

		/// <summary>
		/// Draws the backdrop sprites, then the current mode's 3D models, then the text boxes and
		/// the paint UI strip. The text positions use movePos.X, so they follow the same slide as
		/// the models.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			if (!Visible)
				return;
            
			float d2 = gameTime.ElapsedGameTime.Ticks / 10000000f;
            

			// SaveState restores the device state when the batch ends, so the 3D drawing below
			// starts from the state it had before.
			game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
			game.spriteBatch.Draw(titleBackdrop, new Vector2(0, -50), Color.White);
            game.spriteBatch.Draw(titleBackdrop, new Vector2(0, 500), Color.White);
            game.spriteBatch.Draw(paintSplat, new Vector2(0, 50), Color.White);
			game.spriteBatch.End();

			if (currentState == State.PaintCans) 
			{
				paintCategoryText.Text = "Spray Paint";
				// Cans have no texture of their own; the game's blank texture is passed for the
				// tinting shader.
				DrawPaintCans(gameTime, canModel, canModelCap, game.blankTex);
			    paintGroupText.Text = menuGroupText;
			}

			if (currentState == State.Nozzles)
			{
				paintCategoryText.Text = "Nozzles";
				DrawNozzles(gameTime);
				paintGroupText.Text = "Change Nozzle";
			}

			if (currentState == State.Markers)
			{
				paintCategoryText.Text = "Marker Pens";
				DrawPaintCans(gameTime, MarkerModel, MarkerCapModel, markerCap);
				paintGroupText.Text = menuGroupText;
			}

			if (currentState == State.Rollers)
			{
				paintCategoryText.Text = "Rollers";
				DrawPaintCans(gameTime, rollerModel, rollerPadModel, rollerTexture);
				paintGroupText.Text = menuGroupText;
			}

			if (currentState == State.Decals)
			{
				paintCategoryText.Text = "Stencils";
				paintGroupText.Text = "Alphabet";
				DrawDecals(gameTime);
			}

			float screenCenter = 512;


			if (currentState != State.Decals)
			{
			paintGroupText.position = new Vector2(screenCenter, 480) + new Vector2(movePos.X * 1000, movePos.X * 500);
			paintGroupText.Draw(gameTime);

				// In nozzle mode CurrentlySelected is a nozzle item, so its name is the one shown.
				paintColorText.Text = CurrentlySelected.name;
				paintColorText.position = new Vector2(screenCenter, 500) + new Vector2(movePos.X * 1000, movePos.X * 500);
				paintColorText.Draw(gameTime);
			} // not during decal mode

			paintCategoryText.position = new Vector2(screenCenter, 80) + new Vector2(movePos.X * 1000, movePos.X * 500);
			paintCategoryText.Draw(gameTime);

			// Slides the strip up at 600 pixels per second until it passes 570. From 1000 this
			// takes about 0.72 s, and the last step can overshoot by one frame's movement, about
			// 10 pixels at 60 frames per second.
			if (this.paintUIMovement > 570)
				paintUIMovement -= d2 * 600.0f;

			game.spriteBatch.Begin();
			game.spriteBatch.Draw(paintUI, new Vector2(0, (int)paintUIMovement), Color.White);
			game.spriteBatch.End();
		}

	}
}
