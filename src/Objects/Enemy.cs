/*
 * Models a patrolling enemy sprite that moves between a start and an end X, turning around at
 * either end or when its next one-pixel step would hit a platform. Depending on the constructor,
 * it also carries poison and rotating-weapon sprites loaded from content, or a spear cut from its
 * own sprite sheet. An armed enemy's walk animation waits on a timer that UpdateAnimation feeds.
 * On its last frames it launches the spear, which UpdateSpear moves and DrawSpear renders until
 * the death animation is enabled.
 */
using System.Collections.Generic;
using IronAxe.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace IronAxe.Objects
{
    public class Enemy : Sprite
    {
        /// <summary>
        /// The platform last found blocking a step; it is not cleared when the way is free.
        /// </summary>
        public Sprite CollisionSprite;

        private Texture2D _texture2d;
        public Spear Spear;
        /// <summary>
        /// Chains to the content-loading constructor, then also stores the given sound effect in
        /// Pan.
        /// </summary>
        public Enemy(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, Vector2 startPosition, Vector2 endPosition, int startDeadFrame, int endDeadFrame, List<Sprite> platforms, Texture2D texture2d, Microsoft.Xna.Framework.Audio.SoundEffect pan) : this(content,textureName,dimensionsX,dimensionsY,frames,scale, startPosition,endPosition,startDeadFrame,endDeadFrame,platforms,texture2d)
        {
            Pan = pan;
        }

        public Vector2 StartPosition = Vector2.Zero;
        public Vector2 EndPosition = Vector2.Zero;

        private List<Sprite> _platforms = new List<Sprite>();

        public bool HasWeapon = false;

        public Poison Poison = new Poison();

        public RotationalWeapon RotationalWeapon = new RotationalWeapon();

        public bool Key = false;
        public bool Gold = true;
        /// <summary>
        /// Sets a patrol range, places the enemy at its start point, and loads the "poison" and
        /// "weapon" textures from content.
        /// </summary>
        public Enemy(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, Vector2 startPosition, Vector2 endPosition, int startDeadFrame, 
            int endDeadFrame, List<Sprite> platforms, Texture2D texture2d)
            : base(texture2d, dimensionsX, dimensionsY, frames, scale)
        {
            _texture2d = texture2d;
            _platforms = platforms;
            StartDeadFrame = startDeadFrame;
            EndDeadFrame = endDeadFrame;
            DeadAnimation = new Animation(StartDeadFrame, EndDeadFrame, 100);

            StartPosition = startPosition;
            EndPosition = endPosition;

            Position = StartPosition;

            Poison = new Poison(content.Load<Texture2D>("poison"),4,1,4,1);

            RotationalWeapon = new RotationalWeapon(content.Load<Texture2D>("weapon"), 1,1,1,scale,0);

        }

        /// <summary>
        /// Milliseconds gathered by UpdateAnimation. An armed enemy's walk frames advance only
        /// while this is above 2000.
        /// </summary>
        private double _spearAnimationTime = 0;
        /// <summary>
        /// The chained constructor has already put a placeholder Spear in place; this replaces it
        /// with one drawn from a single cell of the same sheet.
        /// </summary>
        public Enemy(Texture2D texture2d, int dimensionsX, int dimensionsY, int frames, float scale, Vector2 position, int startDeadFrame, int endDeadFrame, List<Sprite> platforms, SpriteEffects spriteEffects, int spearFrame) : this(texture2d,dimensionsX,dimensionsY,frames,scale,position,startDeadFrame,endDeadFrame,platforms,spriteEffects)
        {
            var sourceRectangle = SourceRectangle;
            var frameWidth = texture2d.Width / dimensionsX;
            var frameHeight = texture2d.Height / dimensionsY;

            // Converts a frame index to its grid cell; e.g. dimensionsX 4 and spearFrame 6 give
            // column 2, row 1.
            sourceRectangle.X = (spearFrame % dimensionsX) * frameWidth;
            sourceRectangle.Y = (spearFrame / dimensionsX) * frameHeight;
            sourceRectangle.Width = frameWidth;
            sourceRectangle.Height = frameHeight;
            // Passes the collision rectangle as it stands now, at the start position.
            Spear = new Spear(CollisionRectangle, texture2d, -3,scale,sourceRectangle,spriteEffects,new Rectangle(0,30,-40,-100));

            HasWeapon = true;
        }

        public Enemy(Texture2D texture2d, int dimensionsX, int dimensionsY, int frames, float scale, Vector2 position, int startDeadFrame, int endDeadFrame, List<Sprite> platforms, SpriteEffects spriteEffects) : base(texture2d,dimensionsX,dimensionsY,frames,scale)
        {
            Position = position;
            StartDeadFrame = startDeadFrame;
            EndDeadFrame = endDeadFrame;
            _platforms = platforms;
            SpriteEffects = spriteEffects;
            DeadAnimation = new Animation(StartDeadFrame, EndDeadFrame, 100);
            StartPosition = position;

            if (Spear == null)
            {
                Spear = new Spear();
            }
        }
        public Enemy(Texture2D texture2D, int dimensionsX, int dimensionsY, int frames, float scale) : base(texture2D, dimensionsX, dimensionsY, frames, scale)
        {
            if (Spear == null)
            {
                Spear = new Spear();
            }
        }
        /// <summary>
        /// Reverse(true) is requested at or past the end X and Reverse(false) at or before the
        /// start X. GetReverse then picks a step of -1 or +1; e.g. with start 100 and end 300,
        /// reaching X 300 gives -1.
        /// </summary>
        public override void Update(GameTime gameTime,bool enemy, List<Tile> tiles)
        {
            var collisionRectangle = CollisionRectangle;

            if (Position.X >= EndPosition.X)
            {
                Reverse(true);
            }
            else if (Position.X <= StartPosition.X)
            {
                Reverse(false);
            }
            var step = GetReverse() ? -1 : 1;
            collisionRectangle.X += step;
            // Only a one-pixel test move is checked against the platforms. If it is blocked, the
            // direction flips and the update runs with a zero offset.
            if(CanMove(collisionRectangle, _platforms))
            {
                Update(gameTime,step, 0,true, tiles);
            }
            else
            {
                Reverse(!GetReverse());
                Update(gameTime, 0, 0, true, tiles);

            }
        }

        public override void DeathAnimation(GameTime gameTime)
        {
            DeadAnimation.Update(gameTime,ref CurrentFrame, ref SourceRectangle, Texture2D, FrameWidth, FrameHeight, 0);
        }
        /// <summary>
        /// Returns false at the first intersecting platform and records it; an empty list returns
        /// true.
        /// </summary>
        private bool CanMove(Rectangle collisionRectangle, List<Sprite> sprites)
        {
            foreach (var sprite in sprites)
            {
                if (collisionRectangle.Intersects(sprite.CollisionRectangle))
                {
                    CollisionSprite = sprite;
                    return false;
                }
            }
            return true;

        }
        public override void WalkAnimation()
        {
            // An unarmed enemy advances one cell on every call. Wrapping restarts at frame 1
            // rather than 0, and the row wraps at the texture edges.
            if(!HasWeapon)
            {
                SourceRectangle.X += FrameWidth;
                if (++CurrentFrame >= Frames)
                {
                    CurrentFrame = 1;
                    SourceRectangle.X = FrameWidth;
                    SourceRectangle.Y = 0;
                }

                if (SourceRectangle.X >= Texture2D.Width)
                {
                    SourceRectangle.X = 0;
                    SourceRectangle.Y += FrameHeight;
                }

                if (SourceRectangle.Y >= Texture2D.Height)
                {
                    CurrentFrame = 1;
                    SourceRectangle.X = FrameWidth;
                    SourceRectangle.Y = 0;
                }
            }
            else
            {
                // The timer resets only when the cycle wraps. So once 2000 ms have passed, every
                // call advances until the whole cycle completes.
                if (_spearAnimationTime > 2000)
                {
                    SourceRectangle.X += FrameWidth;
                    if (++CurrentFrame >= Frames)
                    {
                        CurrentFrame = 1;
                        SourceRectangle.X = FrameWidth;
                        SourceRectangle.Y = 0;
                        _spearAnimationTime = 0;
                    }

                    if (SourceRectangle.X >= Texture2D.Width)
                    {
                        SourceRectangle.X = 0;
                        SourceRectangle.Y += FrameHeight;
                    }

                    if (SourceRectangle.Y >= Texture2D.Height)
                    {
                        CurrentFrame = 1;
                        SourceRectangle.X = FrameWidth;
                        SourceRectangle.Y = 0;
                    }
                    // Fires on each of the last two frames before the wrap; e.g. Frames 6 throws
                    // on frames 4 and 5.
                    if (CurrentFrame >= Frames-2)
                    {
                        ThrowSpear();

                    }
                   
                }
            }
        }

        private void ThrowSpear()
        {
            var position = Position;
            // The spear starts 20 pixels left of the enemy's position.
            position.X -= 20;
            Spear.Start(position);
        }
        public override void UpdateAnimation(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles)
        {
            // Time is added before the base update, so WalkAnimation sees this call's elapsed
            // time.
            _spearAnimationTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            base.UpdateAnimation(gameTime, x, y, enemy, tiles);
            
        }

        public override void UpdateSpear(GameTime gameTime, List<Tile> tiles)
        {
            // Makes sure a spear exists, so unarmed enemies can be updated the same way as armed
            // ones.
            if (Spear == null)
            {
                Spear = new Spear();
            }
            Spear.Update(gameTime, tiles);
            
        }

        public override void DrawSpear(SpriteBatch spriteBatch,Color fadeColor, float depthLayer)
        {
            // The spear is hidden once the death animation is enabled.
            if (!DeadAnimation.Enable)
            {
                if (Spear == null)
                {
                    Spear = new Spear();
                }
                Spear.Draw(spriteBatch,fadeColor,depthLayer);
            }
        }
    }
}
