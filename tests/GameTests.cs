using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Seminar2_VZOR_Praha;
using Xunit;

// MonoGame runs one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seminar2_VZOR_Praha.Tests
{
    /// <summary>
    /// The game as it runs, with its first frame done and the private fields at hand. MonoGame's
    /// sound does not start again once a game is disposed, so all tests share one game, and each
    /// begins by initializing it anew.
    /// </summary>
    class TestGame : Game1
    {
        static TestGame shared;

        public static TestGame Started()
        {
            if (shared == null)
            {
                shared = new TestGame();
                shared.RunOneFrame();
            }
            else
            {
                GameField("ball").SetValue(shared, new AnimatedSprite());
                GameField("pad").SetValue(shared, new RotatedSprite());
                shared.Initialize();
            }
            return shared;
        }

        static FieldInfo GameField(string name)
        {
            return typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public T Field<T>(string name)
        {
            return (T)GameField(name).GetValue(this);
        }

        /// <summary>
        /// Takes in the window's pending events, which only MonoGame's run loop does, and from
        /// which it reads the pointer while the pointer is over the window.
        /// </summary>
        public void TakeInEvents()
        {
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
        }

        public void Step(double milliseconds)
        {
            Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds)));
        }
    }

    public class GameTests
    {
        [Fact]
        public void FirstFrameRuns()
        {
            TestGame.Started().RunOneFrame();
        }

        [Fact]
        public void LevelFileBecomesBricks()
        {
            TestGame game = TestGame.Started();
            XElement[] entries = XDocument.Load("Content/LevelData.xml").Descendants("SpriteInfo").ToArray();
            List<RotatedSprite> bricks = game.Field<List<RotatedSprite>>("bricks");
            Assert.Equal(entries.Length, bricks.Count);
            Assert.Contains(entries, e => ((string)e.Attribute("Rotation")).Contains('.'));
            for (int i = 0; i < entries.Length; i++)
            {
                Assert.Equal((float)(int)entries[i].Attribute("X"), bricks[i].Position.X);
                Assert.Equal((float)(int)entries[i].Attribute("Y"), bricks[i].Position.Y);
                Assert.Equal(float.Parse((string)entries[i].Attribute("Rotation"), CultureInfo.InvariantCulture), bricks[i].Rotation);
                Assert.Equal(Color.Red, bricks[i].Color);
            }
        }

        [Theory]
        [InlineData(460, 300, true)]
        [InlineData(-2, 300, true)]
        [InlineData(200, 780, false)]
        [InlineData(200, -2, false)]
        public void BallBouncesOffEachEdge(float x, float y, bool flipsX)
        {
            TestGame game = TestGame.Started();
            game.Field<List<RotatedSprite>>("bricks").Clear();
            AnimatedSprite ball = game.Field<AnimatedSprite>("ball");
            ball.Position = new Vector2(x, y);
            Vector2 before = ball.Increment;
            game.Step(1);
            Assert.Equal(flipsX ? -before.X : before.X, ball.Increment.X);
            Assert.Equal(flipsX ? before.Y : -before.Y, ball.Increment.Y);
        }

        [Fact]
        public void BrickUnderBallIsRemoved()
        {
            TestGame game = TestGame.Started();
            List<RotatedSprite> bricks = game.Field<List<RotatedSprite>>("bricks");
            AnimatedSprite ball = game.Field<AnimatedSprite>("ball");
            RotatedSprite hit = bricks[0], clear = bricks[1];
            bricks.RemoveRange(2, bricks.Count - 2);
            hit.Position = ball.Position;
            clear.Position = ball.Position + new Vector2(0, 200);
            game.Step(1);
            Assert.Equal(new[] { clear }, bricks);
        }

        [Fact]
        public void RotatedBrickCollidesWhereItIsTurned()
        {
            TestGame game = TestGame.Started();
            RotatedSprite brick = game.Field<List<RotatedSprite>>("bricks")[0];
            brick.Position = new Vector2(200, 200);
            brick.Rotation = 0.5f;
            // Turned clockwise by 0.5 rad about its centre, the 96x30 brick covers (235, 219), 40 px
            // along its length, but no longer (240, 200), which the unturned brick covers.
            Assert.True(brick.CollidesWithCircle(new Vector2(235, 219), 1));
            Assert.False(brick.CollidesWithCircle(new Vector2(240, 200), 1));
        }

        [Fact]
        public void BallAnimationAdvancesAndWraps()
        {
            TestGame game = TestGame.Started();
            game.Field<List<RotatedSprite>>("bricks").Clear();
            AnimatedSprite ball = game.Field<AnimatedSprite>("ball");
            game.Step(200);
            Assert.Equal("ball0", ball.Texture.Name);
            game.Step(200);
            Assert.Equal("ball1", ball.Texture.Name);
            // The 100 ms past the last frame change count towards the next one.
            game.Step(250);
            Assert.Equal("ball2", ball.Texture.Name);
            game.Step(301);
            Assert.Equal("ball3", ball.Texture.Name);
            game.Step(301);
            Assert.Equal("ball0", ball.Texture.Name);
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport("libSDL2-2.0.so.0")]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [Fact]
        public void BackButtonExits()
        {
            TestGame game = TestGame.Started();
            // A virtual joystick of the game controller type (1), whose fifth button SDL maps to Back.
            IntPtr pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            game.TakeInEvents();
            SDL_JoystickSetVirtualButton(pad, 4, 1);
            game.TakeInEvents();
            game.Step(1);
            SDL_JoystickSetVirtualButton(pad, 4, 0);
            game.TakeInEvents();
            // Exit only asks the game to stop at its next frame, which the other tests still need.
            FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True((bool)shouldExit.GetValue(game));
            shouldExit.SetValue(game, false);
        }

        [Fact]
        public void PadFollowsTouchOnlyBelowY700()
        {
            TestGame game = TestGame.Started();
            RotatedSprite pad = game.Field<RotatedSprite>("pad");
            Touch(game, 300, 750);
            game.Step(1);
            float belowY700 = pad.Position.X;
            Touch(game, 100, 600);
            game.Step(1);
            Process.Start("xdotool", "mouseup 1").WaitForExit();
            Assert.Equal(250, belowY700);
            Assert.Equal(250, pad.Position.X);
        }

        static void Touch(TestGame game, int x, int y)
        {
            Process.Start("xdotool", $"mousemove --sync {x} {y} mousedown 1").WaitForExit();
            game.TakeInEvents();
        }

        [Theory]
        [InlineData(false, 250)]
        [InlineData(true, 100)]
        public void PadPositionSurvivesTombstoning(bool instancePreserved, float padX)
        {
            TestGame game = TestGame.Started();
            RotatedSprite pad = game.Field<RotatedSprite>("pad");
            PhoneApplicationService.Current.State["pozice"] = new Vector2(250, 700);
            Activate(instancePreserved);
            // Only a game ended while away takes the pad back from State; a preserved one keeps its own.
            Assert.Equal(new Vector2(padX, 700), pad.Position);
            pad.Position = new Vector2(30, 700);
            PhoneApplicationService.Current.Deactivate();
            Assert.Equal(new Vector2(30, 700), PhoneApplicationService.Current.State["pozice"]);
        }

        /// <summary>
        /// Plays the phone bringing the game back, after a restart when the instance is not preserved.
        /// </summary>
        static void Activate(bool instancePreserved)
        {
            typeof(PhoneApplicationService).GetField("instancePreserved", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(PhoneApplicationService.Current, instancePreserved);
            PhoneApplicationService.Current.Activate();
        }
    }
}
