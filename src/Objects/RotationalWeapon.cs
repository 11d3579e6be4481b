/*
 * Keeps a weapon frame attached to an enemy and swings it out when the controlled sprite comes
 * near the enemy's flipped side. Update snaps the weapon to the enemy each frame, turns Active on
 * or off, and rebuilds the hit box from the enemy's rectangle. Draw then reads Active, Rotate and
 * the enemy's facing to choose a pivot, so Update must run before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace IronAxe.Objects
{
    public class RotationalWeapon : Sprite
    {
        private float _frameWidth;
        private float _frameHeight;
        public float Rotate = 0f;
        private float _degrees = 0f;
        private Rectangle _sourceRectangle = new Rectangle();
        public bool Active = false;
        /// <summary>
        /// Milliseconds accumulated while Active; zeroed whenever the weapon deactivates.
        /// </summary>
        public double SetTimer = 0;
        /// <summary>
        /// Pivots are in source-frame pixels and are passed to SpriteBatch as the origin, which is
        /// the point placed on Position and rotated about. Draw picks one by enemy facing and
        /// Active.
        /// </summary>
        private Vector2 _rightInactive = new Vector2(-90f, 80f);
        private Vector2 _leftActive = new Vector2(-50f, 25f);
        private Vector2 _leftInactive = new Vector2(-10f, 80f);
        private Vector2 _debugText = new Vector2();
        public RotationalWeapon()
        {

        }
        public RotationalWeapon(Texture2D texture2D, int dimensionsX, int dimensionsY, int frames, float scale, int frame) : base(texture2D, dimensionsX, dimensionsY, frames, scale)
        {
            // Both divisions are integer divisions, so a sheet 250 wide with 4 columns gives
            // 62-pixel frames. Frames run row by row: with 4 columns of 64x64, frame 5 is column
            // 1, row 1, starting at (64, 64).
            _frameWidth = texture2D.Width / dimensionsX;
            _frameHeight = texture2D.Height / dimensionsY;
            _sourceRectangle.X = (int)(frame % (dimensionsX) * _frameWidth);
            _sourceRectangle.Y = (int)(frame / (dimensionsX) * _frameHeight);
            _sourceRectangle.Width = (int)_frameWidth;
            _sourceRectangle.Height = (int)_frameHeight;
        }

        public void Update(GameTime gameTime, Enemy enemy, Sprite controlSprite)
        {
            // Rotate comes from Active before this call's toggle, so a change shows in Rotate only
            // on the next Update, while Draw already sees the new Active.
            _degrees = Active ? 90 : 0;
            Rotate = MathHelper.ToRadians(_degrees);
            Position.X = enemy.Position.X;
            Position.Y = enemy.Position.Y + 42;

            if (!Active)
            {
                // The controlled sprite has no right-hand limit: for an enemy at X 500, any
                // control X of 300 or more qualifies if the enemy is flipped.
                if (controlSprite.Position.X >= enemy.Position.X - 200)
                {
                    if (enemy.SpriteEffects == SpriteEffects.FlipHorizontally)
                    {
                        Active = true;
                    }
                }
            }
            else
            {
                SetTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                // The timer is zeroed, so the next activation gets the full 3 seconds again.
                if (SetTimer > 3000 || enemy.SpriteEffects == SpriteEffects.None)
                {
                    SetTimer = 0;
                    Active = false;
                }
            }
            UpdateCollisionRectangle(enemy);
        }

        private void UpdateCollisionRectangle(Enemy enemy)
        {
            SetCollisionRectangle = true;

            // Rectangle is a value type, so collisionRectangle is a copy and the enemy's
            // rectangle is left unchanged.
            var collisionRectangle = enemy.CollisionRectangle;
            // With these offsets, an enemy rectangle at (100, 200) sized 50x150 gives a hit box at
            // (20, 265) sized 145x45.
            SetOffsetCollisionRectangle(true,-80, 65, 95, -105);
            var offset = GetOffsetCollisionRectangle();
            collisionRectangle.X += offset.X;
            collisionRectangle.Y += offset.Y;
            collisionRectangle.Width += offset.Width;
            collisionRectangle.Height += offset.Height;

            CollisionRectangle = collisionRectangle;
        }

        /// <summary>
        /// On player one, the left shoulder alone makes the D-pad move the rectangle, and both
        /// shoulders make it resize. Each call changes it by step while a direction is held.
        /// </summary>
        private void ControlOffsetCollisionRectangle(ref Rectangle offsetCollisionRectangle, int step)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.LeftShoulder == ButtonState.Pressed)
            {
                if (GamePad.GetState(PlayerIndex.One).Buttons.RightShoulder == ButtonState.Pressed)
                {
                    if (GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.Width -= step;
                    }
                    if (GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.Width += step;
                    }
                    if (GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.Height -= step;
                    }
                    if (GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.Height += step;
                    }
                }
                else
                {
                    if (GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.X -= step;
                    }
                    if (GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.X += step;
                    }
                    if (GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.Y -= step;
                    }
                    if (GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Pressed)
                    {
                        offsetCollisionRectangle.Y += step;
                    }
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Color fadeColor, float layerDepth, Enemy enemy)
        {
            if (Texture2D != null && enemy.DeadAnimation.Enable == false)
            {
                // An unflipped enemy gets the right-side pivot whatever Active holds, and the
                // texture is never mirrored.
                if(enemy.SpriteEffects == SpriteEffects.None)
                {
                    spriteBatch.Draw(Texture2D, Position, _sourceRectangle, fadeColor, Rotate, _rightInactive, Scale, SpriteEffects.None, layerDepth);
                }
                else
                {
                    if (Active)
                    {
                        spriteBatch.Draw(Texture2D, Position, _sourceRectangle, fadeColor, Rotate, _leftActive, Scale, SpriteEffects.None, layerDepth);
                    }
                    else
                    {
                        spriteBatch.Draw(Texture2D, Position, _sourceRectangle, fadeColor, Rotate, _leftInactive, Scale, SpriteEffects.None, layerDepth);
                    }
                }

                
            }
        }
    }
}
