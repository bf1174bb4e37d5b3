/*
 * Runs a portrait touch game where a ball bounces around the screen and knocks out bricks whose
 * layout comes from an XML file. Initialize builds the brick list and the ball's velocity.
 * base.Initialize then calls LoadContent, which gives those existing bricks their textures. Update
 * moves the ball by velocity times elapsed milliseconds, reflects it at the viewport edges,
 * removes bricks it overlaps and lets a touch near the bottom move the pad. The pad position is
 * kept in the phone's application state across deactivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Phone.Shell;
using System.Xml;
using System.Globalization;

namespace Seminar2_VZOR_Praha
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Texture2D background;
        SoundEffect clickSnd;
        PhoneApplicationService appService;
        RotatedSprite pad = new RotatedSprite();
        List<RotatedSprite> bricks = new List<RotatedSprite>();
        Random rnd = new Random();
        AnimatedSprite ball = new AnimatedSprite();
        
        /// <summary>
        /// Constructor of the whole game
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.IsFullScreen = true;
            graphics.PreferredBackBufferWidth = 480;
            graphics.PreferredBackBufferHeight = 800;
            // 333333 ticks of 100 ns each is about 33.3 ms, so Update runs at roughly 30 frames
            // per second.
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            InactiveSleepTime = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Method for initialising technical stuff
        /// </summary>
        protected override void Initialize()
        {
            pad.Position = new Vector2(100, 700);
            // This must run before base.Initialize, because LoadContent only textures bricks that
            // are already in the list.
            LoadDataFromXML(@"Content/LevelData.xml");
            ball.Position = new Vector2(400, 400);
            // The angle is pi/8 (22.5 degrees), so the direction is about (0.924, -0.383); the
            // negative Y starts the ball moving up the screen.
            float angle = MathHelper.PiOver4 / 2;
            Vector2  increment = new Vector2((float)Math.Cos(angle), -(float)Math.Sin(angle));
            // The increment is in pixels per millisecond: a speed of 0.1 gives about 3.3 pixels
            // per 33.3 ms frame.
            increment *= 0.1f;
            ball.Increment = increment;
            appService = PhoneApplicationService.Current;
            appService.Activated += appService_Activated;
            appService.Deactivated += appService_Deactivated;
            base.Initialize();
        }

        private void appService_Activated(object sender, ActivatedEventArgs e)
        {
            // The same key must be used here and in appService_Deactivated.
            string key = "pozice";
            // When the instance was not preserved, fields hold their start values, so the saved
            // pad position is restored from State if it exists.
            if (e.IsApplicationInstancePreserved == false)
            {
                if (appService.State.ContainsKey(key))
                    pad.Position = (Vector2)appService.State[key];
            }
        }

        private void appService_Deactivated(object sender, DeactivatedEventArgs e)
        {
            string key = "pozice";
            // State is a dictionary and Add fails on an existing key, so an existing entry is
            // overwritten instead.
            if (appService.State.ContainsKey(key))
                appService.State[key] = pad.Position;
            else
                appService.State.Add(key, pad.Position);
        }

        /// <summary>
        /// Method for loading the level data from the XML file
        /// </summary>
        private void LoadDataFromXML(string filename)
        {
            // Clearing first stops a repeated load from duplicating bricks.
            bricks.Clear();
            using (XmlReader reader = XmlReader.Create(filename))
                while (reader.Read())
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "SpriteInfo"))
                    {
                        RotatedSprite brick = new RotatedSprite();
                        // Convert.ToInt32 returns 0 for a missing attribute, so absent X or Y
                        // places the brick at 0.
                        brick.Position.X = Convert.ToInt32(reader.GetAttribute("X"));
                        brick.Position.Y = Convert.ToInt32(reader.GetAttribute("Y"));
                        // The invariant culture makes a decimal point parse the same way whatever
                        // the phone's regional settings are.
                        brick.Rotation = Convert.ToSingle(reader.GetAttribute("Rotation"),
                        CultureInfo.InvariantCulture);
                        brick.Color = Color.Red;
                        // The anchor is both the drawing origin and the rotation pivot, and
                        // CollidesWithCircle measures the brick's box from it.
                        brick.AnchorPoint = new Vector2(48, 15);
                        bricks.Add(brick);
                    }
        }

        /// <summary>
        /// Method for loading all the graphical and sound data and all initialising operations connected with loaded data
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            background = Content.Load<Texture2D>("back");
            pad.Texture = Content.Load<Texture2D>("pad");
            foreach (RotatedSprite brick in bricks)
            {
                // ContentManager caches assets, so every brick gets the same texture instance.
                brick.Texture = Content.Load<Texture2D>("brick");
            }
            // This loads "ball0" through "ball3", because AnimatedSprite appends the frame index
            // to the name.
            ball.LoadContent(Content, "ball", 4);
            clickSnd = Content.Load<SoundEffect>("click");
        }
        
        /// <summary>
        /// Method for unloading all the graphical and sound stuff from memory all at once
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// The main method for updating all game data
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
            if (gamePadState.Buttons.Back == ButtonState.Pressed)
                Exit();
            
            ball.ActualizeAnimation(gameTime);
            float elapsTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Scaling by elapsed time keeps the speed in pixels per millisecond even if frames run
            // late.
            ball.Position += ball.Increment * elapsTime;
            // Position is the ball's top-left corner, so the right and bottom edges are tested by
            // adding the texture size.
            if (ball.Position.X + ball.Texture.Width > GraphicsDevice.Viewport.Width)
            {
                ball.Increment.X *= -1;
            }
            if (ball.Position.X < 0)
            {
                ball.Increment.X *= -1;
            }
            if (ball.Position.Y + ball.Texture.Height > GraphicsDevice.Viewport.Height)
            {
                ball.Increment.Y *= -1;
            }
            if (ball.Position.Y < 0 )
            {
                ball.Increment.Y *= -1;
            }
            for (int k = 0; k < bricks.Count; k++)
            {
                // The circle centre is the top-left position plus half the texture size, and the
                // radius is half the width.
                Vector2 center = new Vector2(ball.Position.X + ball.Texture.Width / 2f, ball.Position.Y + ball.Texture.Height / 2f);
                if (bricks[k].CollidesWithCircle(center, ball.Texture.Width / 2f))
                {
                    bricks.RemoveAt(k);
                    clickSnd.Play();
                }
            }
            MouseState mouseState = Mouse.GetState();
            if (mouseState.LeftButton == ButtonState.Pressed)
            {
                // Only touches below Y 700 steer the pad, which is centred horizontally under the
                // finger while its Y stays fixed.
                if (mouseState.Y > 700)
                    pad.Position.X = mouseState.X - pad.Texture.Width / 2f;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Main graphic method
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();
            // Sprites are drawn in call order, so the background is drawn first and the ball last
            // ends up on top of everything.
            spriteBatch.Draw(background, Vector2.Zero, Color.White);
            pad.Draw(spriteBatch, gameTime);
            foreach (RotatedSprite brick in bricks)
            {
                brick.Draw(spriteBatch, gameTime);
            }
            ball.Draw(spriteBatch, gameTime);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }

}
