using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Seminar2_VZOR_Praha
{
    public class AnimatedSprite : RotatedSprite
    {
        /// <summary>
        /// Each frame is shown for 300 ms before the next one.
        /// </summary>
        private const double ANIMATION_TIME = 300;
        private double actualTime = 0;
        private Texture2D[] textures;
        private int animIndex = 0;
        public Vector2 Increment = Vector2.Zero;
        
        /// <summary>
        /// Method for loading the content of some class, in this case textures
        /// </summary>
        /// <param name="content">
        /// Content manager among we use in Game
        /// </param>
        /// <param name="assetName">
        /// the name we use for the file we want to load
        /// </param>
        /// <param name="count">
        /// number of files we want to load
        /// </param>
        public void LoadContent(ContentManager content, string assetName, int count)
        {
            // count must be at least 1, because frame 0 becomes the starting Texture. Asset names
            // are assetName followed by 0 to count-1.
            textures = new Texture2D[count];
            for (int i = 0; i < count; i++)
                textures[i] = content.Load<Texture2D>(assetName + i);
            Texture = textures[0];
        }

        /// <summary>
        /// Method for animation we use in game
        /// </summary>
        /// <param name="gameTime">
        /// Current state of time in Game
        /// </param>
        public void ActualizeAnimation(GameTime gameTime)
        {
            // ActualizeAnimation must not be called before LoadContent, because textures is still
            // null until then.
            actualTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (actualTime > ANIMATION_TIME)
            {
                // Subtracting rather than resetting keeps the extra time, so frame timing does not
                // drift. Only one frame can advance per call even after a long gap.
                actualTime -= ANIMATION_TIME;
                animIndex += 1;
                // Reaching the end of the array wraps back to frame 0, so the animation loops.
                if (animIndex >= textures.Length)
                    animIndex = 0;
                Texture = textures[animIndex];
            }
        }
    }
}
