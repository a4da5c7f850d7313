/*
 * Turns gamepad input into paint on a screen-sized canvas texture, and into a second texture that
 * shows the canvas with the pointer drawn over it. Update reads sticks and triggers and leaves
 * pointer position, brush size, speed and dab opacity in fields. Draw then reads those fields,
 * redraws the previous canvas into a render target, adds drips and, when timing allows, a dab or
 * roller stripe, and reads the result back as the new canvas, so paint builds up frame by frame.
 * Init must run before Draw to create the targets, and LoadContent must load the textures before
 * drawing. The canvas can be reset to the base texture, or loaded and saved through LoadSave.
 */
namespace BelneRix
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Storage;
	using System.Collections;

	public class Paint
	{
		private Demo game;
		/// <summary>
		/// The canvas. It is read back from renderTarget at the end of every Draw that runs and fed
		/// into the next Draw as the image to paint over. While it is null, Draw starts from
		/// BaseDiffuseTexture.
		/// </summary>
		private Texture2D renderTargetTex;
		/// <summary>
		/// Canvas plus pointer, read back from renderTarget2 at the end of Draw; only this texture
		/// shows the pointer.
		/// </summary>
		private Texture2D renderTargetPointer;
		private Texture2D BaseDiffuseTexture;
		/// <summary>
		/// Target for the canvas with the pointer on top; renderTarget below is where the canvas
		/// itself is rebuilt. Init creates both at back-buffer size.
		/// </summary>
		private RenderTarget2D renderTarget2;
		private RenderTarget2D renderTarget;
		private Texture2D Brush;
		private Texture2D RollerBrush;
		private Texture2D DecalBrush;
		private Texture2D pointerTex;
		private Texture2D pointerOverlayTex;
		private Texture2D RollerOverlayTex;
		/// <summary>
		/// Depth-stencil buffer the size of the targets, set on the device while drawing into them;
		/// oldBuffer is the device's own buffer, put back after each target pass.
		/// </summary>
		private DepthStencilBuffer shadowDepthStencilBuffer;
		private DepthStencilBuffer oldBuffer;
		private Texture2D flickerTex;
		/// <summary>
		/// Milliseconds of trial-mode painting, added while the spray trigger is past 0.8 (and for
		/// markers past 0.2); Update ends the demo once it passes 60000.
		/// </summary>
		public float DemoPaintTimer;
		private Texture2D oldTex;
		/// <summary>
		/// Raw trigger value from the last Update, taken before Markers and Decals snap it to 1.
		/// </summary>
		private float alpha;
		public LoadSave loadSave;
		/// <summary>
		/// Name passed to LoadSave for loading and saving this canvas.
		/// </summary>
		private string painting;
		/// <summary>
		/// Real-time ticks (100 ns each) since the last dab; Draw compares it with sprayTimer to
		/// pace dabs.
		/// </summary>
		private float paintTimer;
		/// <summary>
		/// True while the spray trigger is held past 0.8; its first frame records startPos and
		/// restarts timer for the drip check.
		/// </summary>
		private bool brushDown;
		public bool bBrightDotEnabled;
		/// <summary>
		/// Dab opacity 0..1, set by Update for each mode; Draw multiplies it by 255 and paints
		/// nothing while it is 0 or less.
		/// </summary>
		private float alphaScalar;
		/// <summary>
		/// Milliseconds the trigger has been held since brushDown began or since the last drip
		/// check that passed.
		/// </summary>
		private float timer;
		/// <summary>
		/// Milliseconds of Draw calls since construction or the last LoadTexture; while it is under
		/// 4000, Draw runs even when inactive.
		/// </summary>
		private float initTimer;
		/// <summary>
		/// Ticks paintTimer must reach before the next dab; each Draw recomputes it from frame time
		/// and scale.
		/// </summary>
		private float sprayTimer;
		private bool active;
		public PaintState currentPaintState;
		private Texture2D decalBack;
		private float decalRotation;
		/// <summary>
		/// Set when a size, speed or rotate bar was shown during an Update. On the next Update it
		/// freezes pointer movement, because the left stick is then changing that value.
		/// </summary>
		private bool isProgressVisible;
		/// <summary>
		/// Roller heading in radians; Draw moves the roller along (cos, sin) of it.
		/// </summary>
		private float angle;
		/// <summary>
		/// Roller velocity in pixels per Draw, damped and kept within ±maxSpeed by
		/// UpdateRollerPaint; a negative value moves against angle.
		/// </summary>
		private float speed;
		/// <summary>
		/// True when the last UpdateRollerPaint read driving input; when it is false, Draw stops
		/// the roller.
		/// </summary>
		private bool bPainting;
		/// <summary>
		/// Milliseconds since the trial painting limit was passed.
		/// </summary>
		private float demooverTimer;
		/// <summary>
		/// Remembers whether the spray sound is running, so StartSpraying and StopSpraying each run
		/// once per press.
		/// </summary>
		private bool spraying;
		private float pointerRotation;
		private bool PointerEnabled;
		private bool flipX;
		private bool flipY;
		private SpriteEffects decalSpriteEffect;
		/// <summary>
		/// Drip values falling down the canvas. They are boxed in the ArrayList, so DrawDrips
		/// writes each changed copy back.
		/// </summary>
		private System.Collections.ArrayList Drips = new System.Collections.ArrayList();
		private float DecalScale = 1f;
		private float maxDecalSize = 5f;
		private float minDecalSize = 0.3f;
		private float maxBrushSpeed = 800f;
		private System.Collections.ArrayList Strokes = new System.Collections.ArrayList();
		/// <summary>
		/// Pointer centre in back-buffer pixels; in roller mode Draw overwrites it from
		/// rollerPosition every frame.
		/// </summary>
		private Vector2 position = new Vector2(400f, 300f);
		private Color brushColor = Color.Black;
		/// <summary>
		/// Pointer movement in pixels per second, derived in UpdateSprayPaint from userBrushSpeed
		/// and DistanceFromSprayableObject and kept within 10..400.
		/// </summary>
		private float brushSpeed = 100f;
		/// <summary>
		/// Speed chosen with Y and the left stick, kept within 0..maxBrushSpeed; the bars show it
		/// divided by 800.
		/// </summary>
		private float userBrushSpeed = 400f;
		/// <summary>
		/// Current dab size in pixels. Update sets it per mode: 10 for markers, 20..800 for decals,
		/// and minBrushSize..maxBrushSize for the brush. SetPaintState sets 100 for the roller.
		/// </summary>
		private float scale = 16f;
		/// <summary>
		/// Size offset chosen with X and the left stick, kept within -150..150 by the brush and
		/// decal branches; the brush adds it to maxBrushSize.
		/// </summary>
		private float userScale = -0.5f;
		// One generator for every dab, so dabs drawn within one clock tick still turn differently.
		private System.Random dabRandom = new System.Random();
		/// <summary>
		/// Marker dab and pointer size, clamped to 6..30 by the markers branch.
		/// </summary>
		private float markerScale = 15f;
		private float maxBrushSize = 200f;
		private float minBrushSize = 4f;
		private float maxMarkerSize = 30f;
		private float minMarkerSize = 6f;
		private float minRollerSize = 50f;
		private float maxRollerSize = 150f;
		private float rollerSize = 80f;
		public bool controlEnabled = true;
		private Vector2 startPos = new Vector2();
		/// <summary>
		/// Half-width in pixels of the box around startPos that the pointer must stay inside for a
		/// drip.
		/// </summary>
		private int painDist = 10;
		private Color pColor = Color.Red;
		/// <summary>
		/// Pointer glow blend factor, stepped down from 1 to 0 and wrapped by DrawPointer.
		/// </summary>
		private float colorf = 1f;
		/// <summary>
		/// Roller's own position. Draw clamps it to Resolution, moves it by speed and copies it
		/// into position.
		/// </summary>
		private Vector2 rollerPosition = new Vector2(512f, 400f);
		private float maxSpeed = 10f;
		/// <summary>
		/// Stores the game and save name and creates the LoadSave helper; no graphics resources
		/// exist until Init and LoadContent run.
		/// </summary>
		public Paint(Demo game, string painting)
		{
			this.game = game;
			this.painting = painting;
			this.loadSave = new LoadSave(game);
		}
		public void SetBrushMaxSize(float size)
		{
			this.maxBrushSize = size;
		}
		public void SetRenderTexture(Texture2D tex)
		{
			this.renderTargetTex = tex;
		}
		public void SetMaxBrushSpeed(float speed)
		{
			this.maxBrushSpeed = speed;
		}
		/// <summary>
		/// Sets both the size and the user offset. In the brush and decal modes UpdateSprayPaint
		/// recomputes scale from userScale, so there the value acts as an offset.
		/// </summary>
		public void SetBrushScale(float scale)
		{
			this.scale = scale;
			this.userScale = scale;
		}
		public void SetBrush(Texture2D brush)
		{
			this.Brush = brush;
		}
		public void SetDecal(Texture2D decal)
		{
			this.DecalBrush = decal;
		}
		/// <summary>
		/// Switches tool. Camera movement is turned off only for the roller, whose sticks steer and
		/// drive it. Markers swap in the star menu's first brush texture, and the roller resets the
		/// pointer and size.
		/// </summary>
		public void SetPaintState(PaintState state)
		{
			this.currentPaintState = state;
			if (state != PaintState.RollerPaint)
			{
				this.game.enableCameraMovement = true;
			}
			else
			{
				this.game.enableCameraMovement = false;
			}
			if (state == PaintState.Markers)
			{
				this.Brush = this.game.starMenu.Brush01;
			}
			if (state == PaintState.RollerPaint)
			{
				this.position = new Vector2(512f, 400f);
				this.scale = 100f;
			}
		}
		public Texture2D GetTexture()
		{
			return this.renderTargetTex;
		}
		public Texture2D GetPointerTexture()
		{
			return this.renderTargetPointer;
		}
		/// <summary>
		/// Creates both screen-sized targets and the matching depth buffer, and keeps the device's
		/// current depth buffer for restoring; Draw uses all of these directly.
		/// </summary>
		public void Init()
		{
			this.renderTarget = new RenderTarget2D(this.game.GraphicsDevice, this.game.graphics.PreferredBackBufferWidth, this.game.graphics.PreferredBackBufferHeight, 1, this.game.GraphicsDevice.DisplayMode.Format, RenderTargetUsage.DiscardContents);
			this.renderTarget2 = new RenderTarget2D(this.game.GraphicsDevice, this.game.graphics.PreferredBackBufferWidth, this.game.graphics.PreferredBackBufferHeight, 1, this.game.GraphicsDevice.DisplayMode.Format, RenderTargetUsage.DiscardContents);
			this.shadowDepthStencilBuffer = new DepthStencilBuffer(this.game.GraphicsDevice, this.game.graphics.PreferredBackBufferWidth, this.game.graphics.PreferredBackBufferHeight, DepthFormat.Depth24Stencil8);
			this.oldBuffer = this.game.GraphicsDevice.DepthStencilBuffer;
		}
		public Vector2 GetPointerPosition()
		{
			return this.position;
		}
		/// <summary>
		/// Loads the brush, pointer and roller textures by fixed asset names and the base canvas by
		/// the name given. DecalBrush is not loaded here; it comes only from SetDecal.
		/// </summary>
		public void LoadContent(string texture)
		{
			this.Brush = this.game.Content.Load<Texture2D>("brush2");
			this.RollerBrush = this.game.Content.Load<Texture2D>("rollerBrush");
			this.pointerTex = this.game.Content.Load<Texture2D>("POINTER");
			this.pointerOverlayTex = this.game.Content.Load<Texture2D>("POINTEROverlay");
			this.flickerTex = this.game.Content.Load<Texture2D>("lightFlicker");
			this.RollerOverlayTex = this.game.Content.Load<Texture2D>("rollerBrushOverlay");
			this.oldTex = new Texture2D(this.game.GraphicsDevice, this.game.graphics.PreferredBackBufferWidth, this.game.graphics.PreferredBackBufferHeight);
			this.BaseDiffuseTexture = this.game.Content.Load<Texture2D>(texture);
			this.decalBack = this.game.Content.Load<Texture2D>("Brush2");
		}
		public void SetColor(Color color)
		{
			this.brushColor = color;
		}
		public void ResetDemoTimer()
		{
			this.DemoPaintTimer = 0f;
			this.demooverTimer = 0f;
		}
		/// <summary>
		/// Per-frame input for the brush, marker and decal tools. It moves the pointer, adjusts
		/// speed, size and rotation, reads the spray trigger into alpha and alphaScalar, schedules
		/// drips, drives spray sound and rumble, and shows the matching progress bar. Draw reads
		/// the fields it leaves behind.
		/// </summary>
		public void UpdateSprayPaint(GameTime gameTime)
		{
			// Frame time in seconds; a tick is 100 ns.
			float elapsed = (float)gameTime.ElapsedGameTime.Ticks / 10000000f;
			// Stick Y is subtracted because stick up is positive while screen Y grows downward.
			// brushSpeed here is the value left by the previous call: at 400 px/s, full deflection
			// over 1/60 s moves about 6.7 px.
			if (this.controlEnabled && !this.isProgressVisible)
			{
				if (this.game.ButtonBrushMovementStick == Buttons.RightStick)
				{
					this.position.X += this.game.controller.GetGamePadRightThumbStick(0).X * (this.brushSpeed * elapsed);
					this.position.Y -= this.game.controller.GetGamePadRightThumbStick(0).Y * (this.brushSpeed * elapsed);
				}
				else
				{
					this.position.X += this.game.controller.GetGamePadLeftThumbStick(0).X * (this.brushSpeed * elapsed);
					this.position.Y -= this.game.controller.GetGamePadLeftThumbStick(0).Y * (this.brushSpeed * elapsed);
				}
				// Keeps the pointer on the back buffer.
				this.position.X = MathHelper.Clamp(this.position.X, 0f, this.game.graphics.PreferredBackBufferWidth);
				this.position.Y = MathHelper.Clamp(this.position.Y, 0f, this.game.graphics.PreferredBackBufferHeight);
			}
			// Cleared here and set again below only if a bar is shown this frame.
			this.isProgressVisible = false;
			if (this.currentPaintState != PaintState.Decals)
			{
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.Y))
				{
					// Full deflection changes the speed by 500 per second.
					this.userBrushSpeed += this.game.controller.GetGamePadLeftThumbStick(0).X * elapsed * 500f;
				}
				if (this.currentPaintState == PaintState.Markers)
				{
					this.userBrushSpeed = MathHelper.Clamp(this.userBrushSpeed, 0f, this.maxBrushSpeed);
				}
				else
				{
					this.userBrushSpeed = MathHelper.Clamp(this.userBrushSpeed, 0f, this.maxBrushSpeed);
				}
			}
			else
			{
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.X))
				{
					// Decal scale changes by up to 1 per second, and rotation below by up to 1
					// radian per second.
					this.DecalScale += this.game.controller.GetGamePadLeftThumbStick(0).X * elapsed;
					this.DecalScale = MathHelper.Clamp(this.DecalScale, this.minDecalSize, this.maxDecalSize);
				}
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.B))
				{
					this.decalRotation += this.game.controller.GetGamePadLeftThumbStick(0).X * elapsed;
				}
			}
			// Example: the default userBrushSpeed of 400 at distance 0.5 gives 300 px/s; at
			// distance 1, the 600 is clamped to 400.
			this.brushSpeed = MathHelper.Clamp((200f + this.userBrushSpeed) * this.game.DistanceFromSprayableObject, 10f, 400f);
			this.game.controller.TriggerEase = 4f;
			float trigger = 0f;
			// ButtonSpray chooses which trigger sprays.
			if (this.game.ButtonSpray == Buttons.LeftTrigger)
			{
				trigger = this.game.controller.GetGamePadLeftTrigger(0);
			}
			else
			{
				trigger = this.game.controller.GetGamePadRightTrigger(0);
			}
			if (this.currentPaintState == PaintState.Decals && trigger > 0.4f)
			{
				this.alphaScalar = 1f;
			}
			// Past 0.8 the trigger counts as held for the drip check and for trial time.
			if (trigger > 0.8f)
			{
				if (Guide.IsTrialMode)
				{
					this.DemoPaintTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
				}
				if (!this.brushDown)
				{
					this.brushDown = true;
					this.startPos = this.position;
					this.timer = 0f;
				}
				if (this.brushDown)
				{
					this.timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
				}
				// After half a second held, a pointer still inside ±painDist of startPos resets
				// the timer. For a brush under 50 px with drips on, it also adds a drip, so a
				// still pointer drips every 500 ms. startPos is set only when the trigger is first
				// pressed, so once the pointer leaves that box no drips follow until it returns or
				// the trigger is released.
				if (this.timer > 500f)
				{
					bool heldStill = true;
					if (this.position.X < this.startPos.X - this.painDist)
					{
						heldStill = false;
					}
					if (this.position.X > this.startPos.X + this.painDist)
					{
						heldStill = false;
					}
					if (this.position.Y < this.startPos.Y - this.painDist)
					{
						heldStill = false;
					}
					if (this.position.Y > this.startPos.Y + this.painDist)
					{
						heldStill = false;
					}
					if (heldStill)
					{
						this.timer = 0f;
						if (this.currentPaintState == PaintState.Brush && this.game.gameOptions.bDripsEnabled && this.scale < 50f)
						{
							this.CreateDrip();
						}
					}
				}
			}
			else
			{
				// Releasing resets the hold, so the next press records a new startPos.
				this.brushDown = false;
				this.timer = 0f;
			}
			float scalar = 0f;
			// Takes the analog trigger value before Markers and Decals snap trigger to 1, so
			// alphaScalar keeps the partial pressure.
			this.alpha = trigger;
			if (this.currentPaintState == PaintState.Markers)
			{
				// Markers paint once the trigger passes 0.2. alphaScalar still takes the raw
				// value, but Draw uses it only to decide whether a marker dab is drawn, since
				// marker dabs are opaque.
				if (trigger > 0.2f)
				{
					trigger = 1f;
					if (Guide.IsTrialMode)
					{
						this.DemoPaintTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					}
				}
				this.scale = 10f;
				this.alphaScalar = this.alpha;
				this.markerScale = MathHelper.Clamp(this.markerScale, this.minMarkerSize, this.maxMarkerSize);
			}
			if (this.currentPaintState == PaintState.Decals)
			{
				if (trigger > 0.2f)
				{
					trigger = 1f;
				}
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.B) && !this.game.starMenu.Enabled)
				{
					this.isProgressVisible = true;
					this.game.progressBar.SetEnabled(true);
					this.game.progressBar.SetText("Rotate");
					this.game.progressBar.SetValue(1f);
				}
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.X) && !this.game.starMenu.Enabled)
				{
					this.isProgressVisible = true;
					this.game.progressBar.SetEnabled(true);
					// Example: the default DecalScale of 1 shows 1 / 5.3, about 0.19.
					float value = this.DecalScale / (this.maxDecalSize + this.minDecalSize);
					this.game.progressBar.SetText("Decal Size");
					this.game.progressBar.SetValue(value);
				}
				this.scale = 500f;
				this.alphaScalar = this.alpha;
				// The 500 set just above is replaced at once. Decal scale becomes 20 plus
				// userScale, clamped to 20..800; userScale itself keeps the brush's -150..150.
				this.scale = MathHelper.Clamp(20f + this.userScale, 20f, 800f);
				this.userScale = MathHelper.Clamp(this.userScale, -150f, 150f);
			}
			if (this.currentPaintState == PaintState.Brush)
			{
				// Spray volume follows trigger pressure.
				this.game.audioManager.SetSprayVolume(trigger);
				if (this.game.gameOptions.bVibrationEnabled)
				{
					// Rumble strength is the trigger capped at 0.1, sent to the pad of the
					// controlling player.
					scalar = MathHelper.Clamp(trigger, 0f, 0.1f);
					switch (this.game.controllingPlayer)
					{
					case PlayerIndex.One:
						this.game.controller.SetControllerVibration(0, new Vector2(scalar, 0f));
						break;
					case PlayerIndex.Two:
						this.game.controller.SetControllerVibration(1, new Vector2(scalar, 0f));
						break;
					case PlayerIndex.Three:
						this.game.controller.SetControllerVibration(2, new Vector2(scalar, 0f));
						break;
					case PlayerIndex.Four:
						this.game.controller.SetControllerVibration(3, new Vector2(scalar, 0f));
						break;
					}
				}
				// Starts and stops the sound only on the edges of trigger pressure.
				if (trigger > 0f && !this.spraying)
				{
					this.game.audioManager.StartSpraying();
					this.spraying = true;
				}
				if (trigger == 0f && this.spraying)
				{
					this.game.audioManager.StopSpraying();
					this.spraying = false;
				}
				// Uses scale from the previous frame, so bigger brushes spray fainter. With
				// maxBrushSize 200, scale 50 and a full trigger, alphaScalar is 0.75 and the dab
				// alpha is 191; at scale 200 it is 0 and no dab is drawn.
				this.alphaScalar = this.alpha * (1f - this.scale / this.maxBrushSize);
				// Example: the default userScale of -0.5 at distance 0.5 gives 99.75 px.
				this.scale = MathHelper.Clamp((this.maxBrushSize + this.userScale) * this.game.DistanceFromSprayableObject, this.minBrushSize, this.maxBrushSize);
				this.userScale = MathHelper.Clamp(this.userScale, -150f, 150f);
			}
			// The speed and size bars appear only in the GAME and PROJECTOR states, and only while
			// the star menu is closed.
			if ((this.currentPaintState == PaintState.Markers || this.currentPaintState == PaintState.Brush) && (this.game.currentState == Demo.GameState.GAME || this.game.currentState == Demo.GameState.PROJECTOR))
			{
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.Y) && !this.game.starMenu.Enabled)
				{
					this.isProgressVisible = true;
					this.game.progressBar.SetEnabled(true);
					float speedBarValue = 0f;
					if (this.currentPaintState == PaintState.Brush)
					{
						speedBarValue = this.userBrushSpeed / 800f;
						this.game.progressBar.SetText("Brush Speed");
					}
					if (this.currentPaintState == PaintState.Markers)
					{
						speedBarValue = this.userBrushSpeed / 800f;
						this.game.progressBar.SetText("Marker Speed");
					}
					this.game.progressBar.SetValue(speedBarValue);
				}
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.X) && !this.game.starMenu.Enabled)
				{
					this.isProgressVisible = true;
					this.game.progressBar.SetEnabled(true);
					float sizeBarValue = 0f;
					if (this.currentPaintState == PaintState.Brush)
					{
						// The size offset moves by up to 4 per frame, not per second. The bar maps
						// -150..150 onto 0..1, and the value is clamped on the next brush Update.
						this.userScale += this.game.controller.GetGamePadLeftThumbStick(0).X * 4f;
						sizeBarValue = (this.userScale + 150f) / 300f;
						this.game.progressBar.SetText("Brush Size");
					}
					if (this.currentPaintState == PaintState.Markers)
					{
						// Marker size moves by up to 1 per frame; the bar maps 6..30 onto 0..1,
						// and the clamp follows on the next Update.
						this.markerScale += this.game.controller.GetGamePadLeftThumbStick(0).X;
						sizeBarValue = (this.markerScale - this.minMarkerSize) / (this.maxMarkerSize - this.minMarkerSize);
						this.game.progressBar.SetText("Marker Size");
					}
					this.game.progressBar.SetValue(sizeBarValue);
				}
			}
			// Hides the bar when none of the branches above showed it.
			if (!this.isProgressVisible)
			{
				this.game.progressBar.SetEnabled(false);
			}
		}
		/// <summary>
		/// Roller controls. With X held, the left stick resizes the roller within 50..150.
		/// Otherwise the right stick's Y accelerates, the left stick's X steers past a 0.2 dead
		/// zone, and bPainting is set. Speed then decays and is clamped whether or not input was
		/// read.
		/// </summary>
		private void UpdateRollerPaint(GameTime gameTime)
		{
			this.bPainting = false;
			float elapsed = (float)gameTime.ElapsedGameTime.Ticks / 10000000f;
			if (!this.game.starMenu.Enabled)
			{
				if (this.game.controller.IsGamePadButtonDown(0, Buttons.X))
				{
					this.rollerSize += this.game.controller.GetGamePadLeftThumbStick(0).X;
					this.rollerSize = MathHelper.Clamp(this.rollerSize, this.minRollerSize, this.maxRollerSize);
				}
				else
				{
					// Stick up lowers speed, so the roller moves against angle. Held fully up at
					// 60 fps, speed loses 0.5 each frame and, with the 0.9 decay below, settles
					// near -4.5 px per Draw.
					this.speed -= this.game.controller.GetGamePadRightThumbStick(0).Y * elapsed * 30f;
					this.bPainting = true;
					float steering = this.game.controller.GetGamePadLeftThumbStick(0).X;
					if (steering < -0.2f || steering > 0.2f)
					{
						// Turns up to 4 radians per second.
						this.angle += steering * elapsed * 4f;
					}
				}
			}
			// Damping applies on every call, so with no input speed falls by a tenth each frame
			// toward 0.
			this.speed *= 0.9f;
			this.speed = MathHelper.Clamp(this.speed, -this.maxSpeed, this.maxSpeed);
		}
		/// <summary>
		/// Does nothing while inactive. Otherwise it checks the trial limit, then runs the roller
		/// or spray update for the current tool.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			if (!this.active)
			{
				return;
			}
			// After 60 s of trial painting, the BustedByPolice effect plays once on the first
			// frame, and 15 s later the game moves to DEMOOVER; painting continues meanwhile.
			if (this.DemoPaintTimer > 60000f)
			{
				if (this.demooverTimer == 0f)
				{
					this.game.audioManager.PlayFX("BustedByPolice");
				}
				this.demooverTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
				if (this.demooverTimer > 15000f)
				{
					this.game.audioManager.StopSpraying();
					this.game.SetState(Demo.GameState.DEMOOVER);
				}
			}
			if (this.currentPaintState != PaintState.RollerPaint)
			{
				this.UpdateSprayPaint(gameTime);
				return;
			}
			this.UpdateRollerPaint(gameTime);
		}
		public void LoadTexture(StorageDevice device)
		{
			// Resetting initTimer lets Draw run for another 4 s after a load, even while inactive,
			// so the loaded image reaches the render target. It is reset only once the image is in
			// place, so a Draw on the game thread cannot replace it with the old canvas.
			this.renderTargetTex = this.loadSave.DoLoadGame(this.painting);
			this.initTimer = 0f;
		}
		/// <summary>
		/// Saves whatever canvas the last Draw left.
		/// </summary>
		public void SaveTexture(StorageDevice device)
		{
			this.loadSave.DoSaveGame(this.GetTexture(), this.painting);
		}
		public float GetScale()
		{
			return this.scale;
		}
		public Color GetColour()
		{
			return this.brushColor;
		}
		public void SetActive(bool active)
		{
			this.active = active;
		}
		public void SetActive(bool active, Vector2 PointerPosition)
		{
			this.active = active;
			this.position = PointerPosition;
		}
		/// <summary>
		/// The next Draw that gets past its early return paints the base texture into the target
		/// and reads it back, which replaces the accumulated paint.
		/// </summary>
		public void ClearCanvas()
		{
			this.renderTargetTex = this.BaseDiffuseTexture;
		}
		/// <summary>
		/// Maps the camera's X range -2.24..9.1 and Y range -2.8..1.62 linearly onto the screen,
		/// with Y flipped so a higher camera puts the pointer nearer the top. Example: camera X
		/// 3.43 is halfway, giving Resolution.X / 2. Values outside the ranges land off screen,
		/// since nothing clamps them.
		/// </summary>
		public void PointerToCamera(Vector3 cameraPosition)
		{
			float minX = -2.24f;
			float maxX = 9.1f;
			float t = (cameraPosition.X - minX) / (maxX - minX);
			this.position.X = this.game.Resolution.X * t;
			float minY = -2.8f;
			float maxY = 1.62f;
			t = (cameraPosition.Y - minY) / (maxY - minY);
			this.position.Y = this.game.Resolution.Y - this.game.Resolution.Y * t;
		}
		/// <summary>
		/// Inverse of that mapping with caller-given ranges: pointer X 0 gives minx, and the top of
		/// the screen gives maxy. Z stays 0.
		/// </summary>
		public Vector3 CameraToPointer(float minx, float maxx, float miny, float maxy)
		{
			Vector3 result = default(Vector3);
			float t = this.position.X / this.game.Resolution.X;
			result.X = (maxx - minx) * t + minx;
			t = this.position.Y / this.game.Resolution.Y;
			result.Y = (maxy - miny) * (1f - t) + miny;
			return result;
		}
		public bool IsActive()
		{
			return this.active;
		}
		public void SetPointEnabled(bool enabled)
		{
			this.PointerEnabled = enabled;
		}
		/// <summary>
		/// Starts a 14 px drip at the pointer in the brush colour, with a random opacity clamped to
		/// 0.3..1; DrawDrips shrinks it to 4 px after its first frame.
		/// </summary>
		private void CreateDrip()
		{
			Drip drip = default(Drip);
			drip.Position = this.position;
			drip.Color = this.brushColor;
			drip.Size = 14f;
			drip.Speed = 0.1f;
			System.Random random = new System.Random();
			drip.Alpha = (float)random.NextDouble();
			drip.Alpha = MathHelper.Clamp(drip.Alpha, 0.3f, 1f);
			this.Drips.Add(drip);
		}
		/// <summary>
		/// Runs inside the canvas pass of Draw, so every frame's drip dab is baked into the canvas
		/// and a falling drip leaves a streak. Each drip moves 0.1 px and fades 0.001 per frame:
		/// one starting at opacity 1 lasts 1000 frames, one at 0.3 about 300.
		/// </summary>
		private void DrawDrips()
		{
			for (int i = 0; i < this.Drips.Count; i++)
			{
				Drip drip = (Drip)this.Drips[i];
				byte alpha = (byte)(drip.Alpha * 255f);
				this.game.spriteBatch.Draw(this.Brush, new Rectangle((int)drip.Position.X, (int)drip.Position.Y, (int)drip.Size, (int)drip.Size), new Rectangle(0, 0, this.Brush.Width, this.Brush.Height), new Color(drip.Color.R, drip.Color.G, drip.Color.B, alpha), 0f, new Vector2(this.Brush.Width / 2, this.Brush.Height / 2), SpriteEffects.None, 0f);
				drip.Position.Y = drip.Position.Y + drip.Speed;
				drip.Size -= 0.001f;
				drip.Alpha -= 0.001f;
				drip.Size = MathHelper.Clamp(drip.Size, 0f, 4f);
				this.Drips[i] = drip;
				// Removal shifts later drips down, so i is stepped back to visit the one now at
				// this index.
				if (drip.Alpha <= 0f)
				{
					this.Drips.Remove(drip);
					i--;
				}
			}
		}
		/// <summary>
		/// Draws the tool marker over the canvas during the pointer pass. For decals it also reads
		/// the D-pad flips and sets decalSpriteEffect, which the decal stamp in the next Draw uses,
		/// so flips change only while the pointer is enabled.
		/// </summary>
		private void DrawPointer(float dt)
		{
			if (!this.active)
			{
				return;
			}
			float pointerSize = this.scale;
			// Overlay spin grows with brush speed.
			this.pointerRotation += this.brushSpeed * dt * 0.025f;
			// colorf steps from 1 to 0 over 200 frames and wraps, so the overlay cycles from gold
			// to red.
			this.colorf -= 0.005f;
			if (this.colorf <= 0f)
			{
				this.colorf = 1f;
			}
			this.pColor = Color.Lerp(Color.Red, Color.Gold, this.colorf);
			// The pointer is never drawn smaller than 10 px.
			if (this.scale < 10f)
			{
				pointerSize = 10f;
			}
			if (this.currentPaintState == PaintState.Markers)
			{
				this.game.spriteBatch.Draw(this.pointerTex, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.markerScale, (int)this.markerScale), new Rectangle(0, 0, this.pointerTex.Width, this.pointerTex.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 255), 0f, new Vector2(this.pointerTex.Width / 2, this.pointerTex.Height / 2), SpriteEffects.None, 0f);
				this.game.spriteBatch.Draw(this.pointerOverlayTex, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.markerScale + 5, (int)this.markerScale + 5), new Rectangle(0, 0, this.pointerTex.Width, this.pointerTex.Height), this.pColor, this.pointerRotation, new Vector2(this.pointerOverlayTex.Width / 2, this.pointerOverlayTex.Height / 2), SpriteEffects.None, 0f);
			}
			if (this.currentPaintState == PaintState.Brush)
			{
				this.game.spriteBatch.Draw(this.pointerTex, new Rectangle((int)this.position.X, (int)this.position.Y, (int)pointerSize, (int)pointerSize), new Rectangle(0, 0, this.pointerTex.Width, this.pointerTex.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 255), 0f, new Vector2(this.pointerTex.Width / 2, this.pointerTex.Height / 2), SpriteEffects.None, 0f);
				this.game.spriteBatch.Draw(this.pointerOverlayTex, new Rectangle((int)this.position.X, (int)this.position.Y, (int)pointerSize + 5, (int)pointerSize + 5), new Rectangle(0, 0, this.pointerTex.Width, this.pointerTex.Height), this.pColor, this.pointerRotation, new Vector2(this.pointerOverlayTex.Width / 2, this.pointerOverlayTex.Height / 2), SpriteEffects.None, 0f);
			}
			if (this.bBrightDotEnabled)
			{
				// Bright dot at twice the pointer size, drawn with the brush texture in white.
				this.game.spriteBatch.Draw(this.Brush, new Rectangle((int)this.position.X, (int)this.position.Y, (int)pointerSize * 2, (int)pointerSize * 2), new Rectangle(0, 0, this.Brush.Width, this.Brush.Height), new Color(255, 255, 255, 255), 0f, new Vector2(this.Brush.Width / 2, this.Brush.Height / 2), SpriteEffects.None, 0f);
			}
			if (this.currentPaintState == PaintState.Decals)
			{
				if (this.game.controller.IsAnyButtonPressed(Buttons.DPadLeft))
				{
					this.flipX = true;
				}
				if (this.game.controller.IsAnyButtonPressed(Buttons.DPadRight))
				{
					this.flipX = false;
				}
				if (this.game.controller.IsAnyButtonPressed(Buttons.DPadUp))
				{
					this.flipY = false;
				}
				if (this.game.controller.IsAnyButtonPressed(Buttons.DPadDown))
				{
					this.flipY = true;
				}
				// Each D-pad direction latches a flip; both flips together combine into one value.
				this.decalSpriteEffect = SpriteEffects.None;
				if (this.flipX)
				{
					this.decalSpriteEffect = SpriteEffects.FlipHorizontally;
				}
				if (this.flipY)
				{
					this.decalSpriteEffect = SpriteEffects.FlipVertically;
				}
				if (this.flipX && this.flipY)
				{
					this.decalSpriteEffect = (SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically);
				}
				if (this.DecalBrush != null)
				{
					// Preview: the decalBack texture at four times the decal scale, partly
					// transparent, behind the decal in the brush colour, both turned and flipped
					// as the stamp will be.
					this.game.spriteBatch.Draw(this.decalBack, new Rectangle((int)this.position.X, (int)this.position.Y, (int)(this.decalBack.Width * this.DecalScale * 4f), (int)(this.decalBack.Height * this.DecalScale * 4f)), new Rectangle(0, 0, this.decalBack.Width, this.decalBack.Height), new Color(255, 255, 255, 180), this.decalRotation, new Vector2(this.decalBack.Width / 2, this.decalBack.Height / 2), this.decalSpriteEffect, 0f);
					this.game.spriteBatch.Draw(this.DecalBrush, new Rectangle((int)this.position.X, (int)this.position.Y, (int)(this.DecalBrush.Width * this.DecalScale), (int)(this.DecalBrush.Height * this.DecalScale)), new Rectangle(0, 0, this.DecalBrush.Width, this.DecalBrush.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 255), this.decalRotation, new Vector2(this.DecalBrush.Width / 2, this.DecalBrush.Height / 2), this.decalSpriteEffect, 0f);
				}
			}
			if (this.currentPaintState == PaintState.RollerPaint)
			{
				// The roller is turned by angle minus a quarter turn, so its width (rollerSize)
				// lies across the direction of travel.
				this.game.spriteBatch.Draw(this.RollerBrush, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.rollerSize, this.RollerBrush.Height), new Rectangle(0, 0, this.RollerBrush.Width, this.RollerBrush.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 255), this.angle - MathHelper.PiOver2, new Vector2((int)(this.rollerSize / 2f), this.RollerBrush.Height / 2), SpriteEffects.None, 0f);
				this.game.spriteBatch.Draw(this.RollerOverlayTex, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.rollerSize, this.RollerOverlayTex.Height), new Rectangle(0, 0, this.RollerOverlayTex.Width, this.RollerOverlayTex.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 255), this.angle - MathHelper.PiOver2, new Vector2((int)(this.rollerSize / 2f), this.RollerOverlayTex.Height / 2), SpriteEffects.None, 0f);
				this.game.spriteBatch.Draw(this.RollerOverlayTex, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.rollerSize, this.RollerOverlayTex.Height), new Rectangle(1, 1, this.RollerOverlayTex.Width + 2, this.RollerOverlayTex.Height + 2), this.pColor, this.angle - MathHelper.PiOver2, new Vector2((int)(this.rollerSize / 2f), this.RollerOverlayTex.Height / 2), SpriteEffects.None, 0f);
			}
		}
		/// <summary>
		/// Works in two passes. The canvas pass repaints the previous canvas into renderTarget,
		/// adds drips and any due dab, and reads it back into renderTargetTex. The pointer pass
		/// draws that canvas plus the pointer into renderTarget2 for GetPointerTexture. Both are
		/// skipped once a canvas exists, while inactive, after 4000 ms of Draw time.
		/// </summary>
		public void Draw(GameTime gameTime)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.Ticks / 10000000f;
			this.initTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			if (this.renderTargetTex != null && !this.active && this.initTimer > 4000f)
			{
				return;
			}
			this.game.GraphicsDevice.SetRenderTarget(0, this.renderTarget);
			this.renderTarget.GraphicsDevice.Clear(Color.Black);
			// The target gets its own depth buffer during the pass, and the device's buffer is
			// restored after the read-back.
			this.game.GraphicsDevice.DepthStencilBuffer = this.shadowDepthStencilBuffer;
			if (this.renderTargetTex != null)
			{
				this.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
				this.game.spriteBatch.Draw(this.renderTargetTex, new Rectangle(0, 0, this.game.graphics.PreferredBackBufferWidth, this.game.graphics.PreferredBackBufferHeight), Color.White);
				// Counts ElapsedRealTime ticks, so paintTimer and sprayTimer are both in 100 ns
				// units.
				this.paintTimer += (float)gameTime.ElapsedRealTime.Ticks;
				this.DrawDrips();
				if (this.currentPaintState == PaintState.Brush)
				{
					// Brush dabs are paced by size. At 60 fps a frame is about 166,667 ticks:
					// scale 20 gives a sprayTimer of the same, so one dab a frame, and scale 100
					// gives about one dab every five frames.
					this.sprayTimer = 500000f * elapsed * this.scale;
				}
				if (this.currentPaintState == PaintState.Markers)
				{
					// Markers dab every frame.
					this.sprayTimer = 0f;
				}
				if (this.currentPaintState == PaintState.Decals)
				{
					// Decal stamps at scale 20 and 60 fps need about 3.3 million ticks, so one
					// stamp every 20 frames while the trigger is held.
					this.sprayTimer = 10000000f * elapsed * this.scale;
				}
				if (this.currentPaintState == PaintState.RollerPaint)
				{
					// Roller: paints a faint stripe (alpha 55) each paced frame while driving
					// input was read and the left trigger is past 0.2; without input the roller
					// stops. With scale 100 at 60 fps, sprayTimer is about 16,667 ticks, below one
					// frame, so it paints every frame.
					Vector2 step = new Vector2((float)System.Math.Cos(this.angle), (float)System.Math.Sin(this.angle));
					step *= this.speed;
					this.sprayTimer = 10000f * elapsed * this.scale;
					this.rollerPosition.X = MathHelper.Clamp(this.rollerPosition.X, 0f, this.game.Resolution.X);
					this.rollerPosition.Y = MathHelper.Clamp(this.rollerPosition.Y, 0f, this.game.Resolution.Y);
					// The roller's position is clamped to the screen first, then moved along the
					// current angle by speed.
					this.position = this.rollerPosition += step;
					this.position.X = MathHelper.Clamp(this.position.X, 0f, this.game.graphics.PreferredBackBufferWidth);
					this.position.Y = MathHelper.Clamp(this.position.Y, 0f, this.game.graphics.PreferredBackBufferHeight);
					float gamePadLeftTrigger = this.game.controller.GetGamePadLeftTrigger(0);
					if (this.paintTimer >= this.sprayTimer)
					{
						if (!this.bPainting)
						{
							this.speed = 0f;
						}
						else if (gamePadLeftTrigger > 0.2f)
						{
							this.game.spriteBatch.Draw(this.RollerBrush, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.rollerSize, this.RollerBrush.Height), new Rectangle(0, 0, this.RollerBrush.Width, this.RollerBrush.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 55), this.angle - MathHelper.PiOver2, new Vector2((int)(this.rollerSize / 2f), this.RollerBrush.Height / 2), SpriteEffects.None, 0f);
						}
						// Resetting here also keeps the general dab block below from firing this
						// frame, while sprayTimer is above 0.
						this.paintTimer = 0f;
					}
				}
				// Brush and marker dabs get a random turn of 0..1 radian; decal stamps use the
				// chosen rotation.
				float dabRotation = (float)this.dabRandom.NextDouble();
				if (this.currentPaintState == PaintState.Decals)
				{
					dabRotation = this.decalRotation;
				}
				if (this.paintTimer >= this.sprayTimer)
				{
					// Brush dabs use this opacity; decal and marker dabs are drawn opaque and only
					// need it above 0.
					float dabAlpha = this.alphaScalar * 255f;
					if (dabAlpha > 0f && this.PointerEnabled)
					{
						if (this.currentPaintState == PaintState.Decals)
						{
							this.game.spriteBatch.Draw(this.DecalBrush, new Rectangle((int)this.position.X, (int)this.position.Y, (int)(this.DecalBrush.Width * this.DecalScale), (int)(this.DecalBrush.Height * this.DecalScale)), new Rectangle(0, 0, this.DecalBrush.Width, this.DecalBrush.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 255), dabRotation, new Vector2(this.DecalBrush.Width / 2, this.DecalBrush.Height / 2), this.decalSpriteEffect, 0f);
							// Each decal stamp gives a rumble on pad 0.
							this.game.controller.SetControllerVibration(0, new Vector2(2f, 2f));
							this.paintTimer = 0f;
						}
						if (this.currentPaintState == PaintState.Brush)
						{
							this.game.spriteBatch.Draw(this.Brush, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.scale, (int)this.scale), new Rectangle(0, 0, this.Brush.Width, this.Brush.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, (byte)dabAlpha), dabRotation, new Vector2(this.Brush.Width / 2, this.Brush.Height / 2), SpriteEffects.None, 0f);
							this.paintTimer = 0f;
						}
						if (this.currentPaintState == PaintState.Markers)
						{
							this.game.spriteBatch.Draw(this.Brush, new Rectangle((int)this.position.X, (int)this.position.Y, (int)this.markerScale, (int)this.markerScale), new Rectangle(0, 0, this.Brush.Width, this.Brush.Height), new Color(this.brushColor.R, this.brushColor.G, this.brushColor.B, 255), dabRotation, new Vector2(this.Brush.Width / 2, this.Brush.Height / 2), SpriteEffects.None, 0f);
							this.paintTimer = 0f;
						}
						this.sprayTimer = 0f;
					}
				}
				this.game.spriteBatch.End();
			}
			else
			{
				// With no canvas yet, the base texture is painted in, and reading it back below
				// makes it the first canvas.
				this.game.GraphicsDevice.Clear(Color.LightGray);
				this.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
				this.game.spriteBatch.Draw(this.BaseDiffuseTexture, new Rectangle(0, 0, this.game.graphics.PreferredBackBufferWidth, this.game.graphics.PreferredBackBufferHeight), Color.White);
				this.game.spriteBatch.End();
			}
			this.game.GraphicsDevice.SetRenderTarget(0, null);
			this.renderTargetTex = this.renderTarget.GetTexture();
			this.game.GraphicsDevice.DepthStencilBuffer = this.oldBuffer;
			this.game.GraphicsDevice.SetRenderTarget(0, this.renderTarget2);
			this.renderTarget2.GraphicsDevice.Clear(Color.Red);
			this.game.GraphicsDevice.DepthStencilBuffer = this.shadowDepthStencilBuffer;
			this.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			// Position equals origin, so the canvas lands with its top-left at 0,0.
			this.game.spriteBatch.Draw(this.renderTargetTex, new Vector2(this.game.Resolution.X / 2f, this.game.Resolution.Y), new Rectangle(0, 0, this.game.graphics.PreferredBackBufferWidth, this.game.graphics.PreferredBackBufferHeight), Color.White, 0f, new Vector2(this.game.Resolution.X / 2f, this.game.Resolution.Y), 1f, SpriteEffects.None, 0f);
			// The pointer is drawn only into this second target, so it never becomes part of the
			// painting.
			if (this.PointerEnabled)
			{
				this.DrawPointer(elapsed);
			}
			this.game.spriteBatch.End();
			this.game.GraphicsDevice.SetRenderTarget(0, null);
			this.renderTargetPointer = this.renderTarget2.GetTexture();
			this.game.GraphicsDevice.DepthStencilBuffer = this.oldBuffer;
		}
	}
}
