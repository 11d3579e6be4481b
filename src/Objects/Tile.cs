/*
 * Represents a single map tile: a sprite-sheet source rectangle drawn at a world position, with a
 * fade color and an alpha that breaking lowers and recovery raises. Collision uses the source size
 * shifted and resized by OffsetRectangle. Tiles built with an Action can be driven by the Fall
 * update, which drops them and recycles them to the top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IronAxe.Objects
{
    public class Tile
    {
        /// <summary>
        /// Creates a movable tile that keeps a separate start position.
        /// </summary>
        public Tile(Rectangle sourceRectangle, Vector2 position, int tileNumber, Color fadeColor, bool movable, Vector2 startPosition) : this(sourceRectangle, position, tileNumber, fadeColor)
        {
            Movable = movable;
            StartPosition = startPosition;
        }

        public Tile(Rectangle sourceRectangle, Vector2 position, int tileNumber, Color fadeColor, Action action) : this(sourceRectangle, position, tileNumber,fadeColor)
        {
            TileAction = action;

        }

        public Rectangle SourceRectangle = new Rectangle();
        public Vector2 Position = new Vector2();

        public int TileNumber = 0;
        public bool Broken = false;
        public byte Alpha = 255;
        public Color FadeColor = Color.White;

        public bool Movable = false;
        public Vector2 StartPosition = new Vector2();

        public bool Auto = false;
        public Action TileAction = Action.Fall;
        public enum Action { Fall }

        public Rectangle OffsetRectangle = new Rectangle();

        public Tile(Rectangle sourceRectangle, Vector2 position, int tileNumber, Color fadeColor)
        {
            SourceRectangle = sourceRectangle;
            Position = position;
            TileNumber = tileNumber;
            FadeColor = fadeColor;
        }

        public void SetSourceRectangle(Rectangle sourceRectangle)
        {
            SourceRectangle = sourceRectangle;
        }

        /// <summary>
        /// Uses the source rectangle's size at the tile's position, adjusted by the offsets. E.g. a
        /// 32x32 source at (100,50) with offset (2,4,-4,-4) gives (102,54,28,28).
        /// </summary>
        public Rectangle CollisionRectangle
        {
            get
            {
                var rectangle = SourceRectangle;
                rectangle.X = (int)Position.X + OffsetRectangle.X;
                rectangle.Y = (int)Position.Y + OffsetRectangle.Y;
                rectangle.Width += OffsetRectangle.Width;
                rectangle.Height += OffsetRectangle.Height;
                return rectangle;
            }
        }

        public Color Fade(Color fadeColor)
        {

            // Lowers the given alpha by how transparent this tile is, stopping at zero: for
            // example 100 - 200 gives 0.
            fadeColor.A = (byte)MathHelper.Clamp(fadeColor.A - (255 - FadeColor.A), 0, 255);
            return fadeColor;
        }

        /// <summary>
        /// A broken tile fades out by 2 per call, and any other tile fades back in by 3 per call,
        /// clamped to 0–255.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (Broken)
            {
                Alpha = (byte)MathHelper.Clamp(Alpha - 2, 0, 255);
                FadeColor.A = Alpha;
            }
            else
            {
                Alpha = (byte)MathHelper.Clamp(Alpha + 3, 0, 255);
                FadeColor.A = Alpha;
            }
        }

        public void Update(Sprite spriteControl, GameTime gameTime, Action action, Rectangle titleSafeArea)
        {
            switch (action)
            {
                case Action.Fall:
                    // Drops 3 pixels per call. Once it falls more than 400 pixels below the safe
                    // area (e.g. Y over 1120 for a bottom of 720), it returns to Y 0 at the
                    // sprite's X.
                    Position.Y += 3;
                    if (Position.Y > titleSafeArea.Bottom + 400)
                    {
                        Position.Y = 0;
                        Position.X = spriteControl.Position.X;
                    }
                    break;

            }
        }

        /// <summary>
        /// Drawn unrotated, at scale 1 and with no flip, using the caller's color and layer depth.
        /// </summary>
        public void Draw(Texture2D texture2d, SpriteBatch spriteBatch, Color fadeColor, float layerDepth)
        {
            spriteBatch.Draw(texture2d, Position, SourceRectangle, fadeColor, 0, Vector2.Zero, 1.0f, SpriteEffects.None, layerDepth);
        }

    }
}
