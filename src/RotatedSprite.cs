using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Seminar2_VZOR_Praha
{
    public class RotatedSprite
    {
        public Vector2 Position;
        public Vector2 AnchorPoint;
        public float Rotation;
        public Texture2D Texture;
        public float Scale = 1;
        public Color Color = Color.White;

        /// <summary>
        /// Method that draws rotated sprite and uses current information about its attributes, rotation,...
        /// </summary>
        /// <param name="spriteBatch">
        /// Instance of SpriteBatch class we use in Game1.cs
        /// </param>
        /// <param name="gameTime">
        /// current state of time we use for animations
        /// </param>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Position is where the anchor point lands on screen, and the sprite is rotated around
            // that point.
            spriteBatch.Draw(Texture, Position, null, Color, Rotation, AnchorPoint, Scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Boolean method for checking if two sprites collides, rotated sprite and the circle
        /// </summary>
        /// <param name="center">
        /// Center of the circle
        /// </param>
        /// <param name="radius">
        /// Radius of the circle
        /// </param>
        /// <returns>
        /// Boolean value, true if colisioning, false if not
        /// </returns>
        public bool CollidesWithCircle(Vector2 center, float radius)
        {
            // The box is built in the sprite's own frame, with the anchor at the origin, so the
            // texture spans from -Anchor*Scale to (size - Anchor)*Scale.
            Vector2 topLeft = -AnchorPoint * Scale;
            Vector2 bottomRight = topLeft + new Vector2(Texture.Width, Texture.Height) * Scale;
            // Translating by -Position and then rotating by -Rotation moves the circle centre into
            // the brick's unrotated frame. The order matters because rotating first would turn the
            // centre about the screen origin.
            Matrix rotationMatrix = Matrix.CreateRotationZ(-Rotation);
            Matrix translationMatrix = Matrix.CreateTranslation(new Vector3(-Position, 0));
            Vector2 localCenter = Vector2.Transform(center, translationMatrix * rotationMatrix);
            // Clamping gives the box point nearest the centre. A distance no greater than the
            // radius, including a centre inside the box (distance 0), counts as a hit.
            Vector2 clamped = Vector2.Clamp(localCenter, topLeft, bottomRight);
            return Vector2.Distance(localCenter, clamped) <= radius;
        }
    }
}
