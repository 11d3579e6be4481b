/*
 * Moves a projectile sideways by a fixed step on each update and keeps its hit box in line with
 * it. Start sets the position and enables it. Update tests where the box would be after the next
 * step against every tile and moves only if none intersect, then rebuilds CollisionRectangle from
 * the current position. Draw renders the source region only while enabled. The outline helpers
 * draw a rectangle's four edges with a one-pixel texture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IronAxe.Objects
{
    public class Spear : Weapon
    {
        private Texture2D _texture2D;

        private Vector2 _position = new Vector2();
        private float _scale;
        private Rectangle _sourceRectangle;
        private SpriteEffects _spriteEffects;

        /// <summary>
        /// Pixels added to X per update; its sign sets the direction.
        /// </summary>
        private int _nextX = 0;

        public double AnimationTime = 0;

        public Spear() { }
        public Spear(Rectangle collisionRectangle, Texture2D texture2d, int nextX, float scale, Rectangle sourceRectangle, SpriteEffects spriteEffects, Rectangle offsetRectangle)
            : base(collisionRectangle)
        {
            _texture2D = texture2d;
            _nextX = nextX;
            _scale = scale;
            _sourceRectangle = sourceRectangle;
            _spriteEffects = spriteEffects;
            OffsetRectangle = offsetRectangle;
        }

        public void Start(Vector2 position)
        {
            Enable = true;
            _position = position;
        }

        public void Stop()
        {
            Enable = false;
        }

        public void Update(GameTime gameTime, List<Tile> tiles)
        {
            if (Enable)
            {
                // X after one step, used to test the move before it is made.
                int px = (int)_position.X + _nextX;

                Rectangle rectangle = CollisionRectangle;
                rectangle.X = px + OffsetRectangle.X;
                rectangle.Y = (int)_position.Y + OffsetRectangle.Y;
                // Box size is the scaled source size plus the offset size. A 32-pixel-wide source
                // at scale 0.5 with offset width -4 gives 12.
                rectangle.Width = (int)(_sourceRectangle.Width * _scale) + OffsetRectangle.Width;
                rectangle.Height = (int)(_sourceRectangle.Height * _scale) + OffsetRectangle.Height;

                bool collision = false;
                // Every tile is checked with no early exit; any single intersection blocks the
                // step.
                foreach (Tile item in tiles)
                {
                    if (item.CollisionRectangle.Intersects(rectangle))
                    {
                        collision = true;
                    }
                }

                // When blocked, the spear stays where it is and stays enabled, so it keeps drawing
                // at that spot.
                if (!collision)
                {
                    _position.X += _nextX;
                }

                // Refreshes the shared hit box from the position as it now stands, moved or not.
                SetCollisionRectangle();
            }
        }

        private void SetCollisionRectangle()
        {
            CollisionRectangle.X = (int)_position.X + OffsetRectangle.X;
            CollisionRectangle.Y = (int)_position.Y + OffsetRectangle.Y;
            CollisionRectangle.Width = (int)(_sourceRectangle.Width * _scale) + OffsetRectangle.Width;
            CollisionRectangle.Height = (int)(_sourceRectangle.Height * _scale) + OffsetRectangle.Height;
        }

        public void Draw(SpriteBatch spriteBatch, Color fadeColor, float depthLayer)
        {
            if (Enable)
            {
                if (_texture2D != null)
                {
                    spriteBatch.Draw(_texture2D, _position, _sourceRectangle, fadeColor, 0, Vector2.Zero, _scale, _spriteEffects, depthLayer);
                }
            }
        }

        private void DrawOutline(SpriteBatch spriteBatch, Rectangle rectangle, Color color)
        {
            // A new 1x1 white texture is made on every call so that the color argument alone tints
            // the lines.
            Texture2D filledRectangleTexture = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
            filledRectangleTexture.SetData(new Color[] { Color.White });

            spriteBatch.Draw(filledRectangleTexture, LeftLine(rectangle), color);
            spriteBatch.Draw(filledRectangleTexture, RightLine(rectangle), color);
            spriteBatch.Draw(filledRectangleTexture, TopLine(rectangle), color);
            spriteBatch.Draw(filledRectangleTexture, BottomLine(rectangle), color);
        }

        private Rectangle LeftLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Top, 1, rectangle.Height);
        }

        private Rectangle RightLine(Rectangle rectangle)
        {
            // Right is X + Width, so this line lies one pixel outside the rectangle; BottomLine
            // does the same with Bottom.
            return new Rectangle(rectangle.Right, rectangle.Top, 1, rectangle.Height);
        }

        private Rectangle TopLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 1);
        }

        private Rectangle BottomLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Bottom, rectangle.Width, 1);
        }

    }
}
