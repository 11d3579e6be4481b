/*
 * Holds one sprite-sheet character or object: its grid of frames, position, scale, collision box,
 * counters such as lives and gold, and the animations and weapon that act on it. Every constructor
 * chain ends in the texture constructor, which sizes frames from the grid and fills animations,
 * weapon and axe with defaults; the longer overloads then overwrite those defaults. Each tick a
 * caller runs Update, which either snaps to the standing frame or, while Moving, lets
 * UpdateAnimation follow the generic, death, attack or walk/jump path, in that order of priority.
 * Facing the other way uses frames in the lower half of the sheet, indexed by adding half the cell
 * count, and also flips drawing horizontally.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using IronAxe.Animations;
using Microsoft.Xna.Framework.Audio;

namespace IronAxe.Objects
{
    public class Sprite
    {
        public enum Direction { Up, Down, None }

        /// <summary>
        /// Grid of the sheet: DimensionsX columns by DimensionsY rows, so each half of the sheet
        /// holds DimensionsX * DimensionsY / 2 cells.
        /// </summary>
        public int DimensionsX;
        public int DimensionsY;

        /// <summary>
        /// Milliseconds added up since the last walk or jump frame step; reset to 0 on each step
        /// and forced to 100 while standing.
        /// </summary>
        private double _frameTime = 0;
        public Rectangle SourceRectangle = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Pixel size of the whole texture, captured at construction; _height picks the row of the
        /// standing frame.
        /// </summary>
        private int _width;
        private int _height;

        public Texture2D Texture2D;
        public int FrameWidth;
        public int FrameHeight;
        /// <summary>
        /// Walk cycle length counted from frame 0 of a half; NextWalkFrame loops back to frame 1
        /// once CurrentFrame reaches it.
        /// </summary>
        public int Frames = 0;
        public int CurrentFrame = 0;

        public Vector2 Position = new Vector2(600, 150);
        public float Scale = 1;

        public bool Moving = false;

        public byte Alpha = 255;

        /// <summary>
        /// Cached result of CollisionRectangle; it is rebuilt on each read unless
        /// SetCollisionRectangle is true.
        /// </summary>
        private Rectangle _collisionRectangle = new Rectangle();
        /// <summary>
        /// Added field by field to the box built from position and scaled frame size.
        /// </summary>
        private Rectangle _offsetCollisionRectangle = new Rectangle();

        public bool OnGround = false;
        public bool IsJumping = false;
        public float JumpAngle = 0;
        public float JumpDistance = 3;
        /// <summary>
        /// Jump frames are indices within a half of the sheet; the column comes from StartJumpFrame
        /// % DimensionsX.
        /// </summary>
        public int StartJumpFrame = 0;
        public int EndJumpFrame = 0;
        /// <summary>
        /// Time since the last jump frame step, used to hold the first jump frame longer than the
        /// others.
        /// </summary>
        private double _jumpFrameTime = 0;

        public int StartDeadFrame = 0;
        public int EndDeadFrame = 0;

        public int StartAttackFrame = 0;
        public int EndAttackFrame = 0;

        public SpriteEffects SpriteEffects = SpriteEffects.None;

        private bool _reverseDirection = false;

        public int Lives = 3;
        public int Score = 0;
        public int Gold = 0;
        public bool Obtained = false;
        public bool Enable = true;
        public Animation DeadAnimation;
        public Animation AttackAnimation;
        public Animation Animation;

        public Weapon Weapon;
        public SoundEffect Pan;

        /// <summary>
        /// Stays null only for the parameterless constructor; the texture constructor sets it to an
        /// empty Sprite and the longest overload to a real single-frame axe.
        /// </summary>
        public Sprite Axe = null;
        public float Rotate = 0;

        public bool JumpAttack = false;

        private bool _damaged = false;
        /// <summary>
        /// The setter looks at the old value: a life is lost only when Damaged was already true,
        /// whatever is being assigned. Example: Lives 3 and Damaged true, then Damaged = false
        /// leaves Lives at 2; going from false to true costs nothing. Lives is clamped to 0..10.
        /// </summary>
        public bool Damaged
        {
            get { return _damaged; }
            set
            {
                if (_damaged)
                {
                    Lives = MathHelper.Clamp(Lives - 1, 0, 10);
                }
                _damaged = value;
            }
        }
        public double DamagedTime = 0;

        public Color Tint = Color.White;

        public Rectangle DestinationRectangle = new Rectangle(0, 0, 0, 0);

        public Direction NextDirection = Direction.None;

        /// <summary>
        /// When true, CollisionRectangle returns whatever was last assigned to it instead of
        /// following Position.
        /// </summary>
        public bool SetCollisionRectangle = false;

        /// <summary>
        /// Time the current jump attack has lasted; JumpAttack is cleared after just over 100 ms.
        /// </summary>
        private double _jumpAttackTime = 0;
        /// <summary>
        /// Time spent with JumpAttack off before JumpAttackRecovery turns true, after just over 300
        /// ms.
        /// </summary>
        public double JumpAttackRecoveryTime = 0;
        public bool JumpAttackRecovery = false;

        /// <summary>
        /// Builds an empty sprite with no texture, animations, weapon or axe; the texture
        /// constructor uses it as the placeholder Axe.
        /// </summary>
        public Sprite()
        {
        }

        public Sprite(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startJumpFrame, int endJumpFrame, int startAttackFrame, int endAttackFrame, Weapon weapon, int startDeadFrame, int endDeadFrame, SoundEffect pan, Texture2D axe) : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startJumpFrame, endJumpFrame, startAttackFrame, endAttackFrame, weapon, startDeadFrame, endDeadFrame, pan)
        {
            // The axe is a single-cell sprite at the owner's scale and starts disabled.
            Axe = new Sprite(axe, 1, 1, 1, scale);
            Axe.Enable = false;
        }

        public Sprite(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startJumpFrame, int endJumpFrame, int startAttackFrame, int endAttackFrame, Weapon weapon, int startDeadFrame, int endDeadFrame, SoundEffect pan) : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startJumpFrame, endJumpFrame, startAttackFrame, endAttackFrame, weapon, startDeadFrame, endDeadFrame)
        {
            Pan = pan;
        }

        public Sprite(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startJumpFrame, int endJumpFrame, int startAttackFrame, int endAttackFrame, Weapon weapon, int startDeadFrame, int endDeadFrame) : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startJumpFrame, endJumpFrame, startAttackFrame, endAttackFrame, weapon)
        {
            StartDeadFrame = startDeadFrame;
            EndDeadFrame = endDeadFrame;
            // Replaces the default dead animation that the texture constructor made with zero
            // start and end frames.
            DeadAnimation = new Animation(StartDeadFrame, EndDeadFrame, 100);
        }

        public Sprite(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startJumpFrame, int endJumpFrame, int startAttackFrame, int endAttackFrame, Weapon weapon) : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startJumpFrame, endJumpFrame, startAttackFrame, endAttackFrame)
        {
            Weapon = weapon;
        }

        public Sprite(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startJumpFrame, int endJumpFrame, int startAttackFrame, int endAttackFrame) : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startJumpFrame, endJumpFrame)
        {
            StartAttackFrame = startAttackFrame;
            EndAttackFrame = endAttackFrame;
            // Replaces the default attack animation in the same way, using the given frame range.
            AttackAnimation = new AttackAnimation(StartAttackFrame, EndAttackFrame, 100);
        }

        /// <summary>
        /// A single-cell sprite (1x1 grid, one frame) placed at the given position.
        /// </summary>
        public Sprite(Texture2D texture2D, float scale, int initialPositionX, int initialPositionY) : this(texture2D, 1, 1, 1, scale)
        {
            Position.X = initialPositionX;
            Position.Y = initialPositionY;
        }

        public Sprite(ContentManager content, string textureName, float scale, int initialPositionX, int initialPositionY) : this(content, textureName, 1, 1, 1, scale)
        {
            Position.X = initialPositionX;
            Position.Y = initialPositionY;
        }

        public Sprite(ContentManager content, string textureName, float scale) : this(content, textureName, 1, 1, 1, scale)
        {
        }

        public Sprite(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startJumpFrame, int endJumpFrame) : this(content, textureName, dimensionsX, dimensionsY, frames, scale)
        {
            StartJumpFrame = startJumpFrame;
            EndJumpFrame = endJumpFrame;
        }

        /// <summary>
        /// Loads the texture by asset name through the content manager, then delegates to the
        /// texture constructor.
        /// </summary>
        public Sprite(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale) : this(content.Load<Texture2D>(textureName), dimensionsX, dimensionsY, frames, scale)
        {
        }

        public Sprite(Texture2D texture2d, int dimensionsX, int dimensionsY, int frames, float scale, Animation animation) : this(texture2d, dimensionsX, dimensionsY, frames, scale)
        {
            Animation = animation;
        }

        public Sprite(Texture2D texture2d, int dimensionsX, int dimensionsY, int frames, float scale, int x, int y, Animation animation) : this(texture2d, dimensionsX, dimensionsY, frames, scale)
        {
            Position.X = x;
            Position.Y = y;
            Animation = animation;
        }

        /// <summary>
        /// Every other texture-based constructor reaches this one first, so its body runs before
        /// theirs. Example: a 512x512 texture with an 8x8 grid gives 64x64 frames, and the source
        /// rectangle starts on the top-left cell. Integer division drops any leftover pixels, and a
        /// zero dimension throws.
        /// </summary>
        public Sprite(Texture2D texture2D, int dimensionsX, int dimensionsY, int frames, float scale)
        {
            this.Texture2D = texture2D;
            this.DimensionsX = dimensionsX;
            this.DimensionsY = dimensionsY;
            SourceRectangle.X = 0;
            SourceRectangle.Y = 0;
            this.FrameWidth = Texture2D.Width / dimensionsX;
            this.FrameHeight = Texture2D.Height / dimensionsY;
            SourceRectangle.Width = FrameWidth;
            SourceRectangle.Height = FrameHeight;
            this.Frames = frames;
            _width = Texture2D.Width;
            _height = Texture2D.Height;
            this.Scale = scale;

            // The fields below have no initializers, so they are still null here and these
            // defaults are always created; the chained constructors replace them afterwards.
            if (DeadAnimation == null)
            {
                DeadAnimation = new Animation(StartDeadFrame, EndDeadFrame, 100);
            }
            if (AttackAnimation == null)
            {
                AttackAnimation = new AttackAnimation(StartAttackFrame, EndAttackFrame, 100);
            }
            if (Weapon == null)
            {
                Weapon = new Weapon(new Rectangle());
            }
            if (Animation == null)
            {
                Animation = new Animation();
            }
            if (Axe == null)
            {
                Axe = new Sprite();
            }
        }

        /// <summary>
        /// Turns off all three animations so UpdateAnimation falls through to the walk/jump path.
        /// </summary>
        public void ResetAnimation()
        {
            AttackAnimation.Enable = false;
            DeadAnimation.Enable = false;
            Animation.Enable = false;
        }

        /// <summary>
        /// Only Lives is restored; Score, Gold and position keep their values.
        /// </summary>
        public void NewGame()
        {
            Lives = 3;
        }

        /// <summary>
        /// Moves the sprite and clears Obtained so it can be picked up again.
        /// </summary>
        public void SetObtainPosition(float x, float y)
        {
            Position.X = x;
            Position.Y = y;
            Obtained = false;
        }

        public bool GetReverse()
        {
            return _reverseDirection;
        }

        /// <summary>
        /// Keeps the reverse flag and the draw flip in step; GetFrame and the frame setters read
        /// the flag.
        /// </summary>
        public void Reverse(bool reverse)
        {
            if (reverse)
            {
                _reverseDirection = true;
                SpriteEffects = SpriteEffects.FlipHorizontally;
            }
            else
            {
                _reverseDirection = false;
                SpriteEffects = SpriteEffects.None;
            }
        }

        /// <summary>
        /// Maps a frame index to the lower half when reversed. Example: with an 8x8 grid (64
        /// cells), frame 3 becomes 35 when reversed and stays 3 otherwise.
        /// </summary>
        public int GetFrame(int frame)
        {
            if (GetReverse())
            {
                return frame + ((DimensionsX * DimensionsY) / 2);
            }

            return frame;
        }

        public void Attack()
        {
            AttackAnimation.Begin();
        }

        /// <summary>
        /// The guard keeps a running death from restarting, so the sound plays only once per death.
        /// </summary>
        public void Dead()
        {
            if (!DeadAnimation.Enable)
            {
                if (Pan != null)
                {
                    Pan.Play();
                }
                DeadAnimation.Begin();
            }
        }

        public void Alive()
        {
            DeadAnimation.End();
        }

        public void SetFrameTime(double frameTime)
        {
            _frameTime = frameTime;
        }

        public double GetFrameTime()
        {
            return _frameTime;
        }

        /// <summary>
        /// Example: Position (600,150), 64x64 frames, Scale 1.5 and offset (10,5,-20,-10) give a
        /// box of (610,155,76,86). Scaled sizes are truncated to int.
        /// </summary>
        public Rectangle CollisionRectangle
        {
            get
            {
                if (!SetCollisionRectangle)
                {
                    _collisionRectangle.X = (int)Position.X;
                    _collisionRectangle.Y = (int)Position.Y;
                    _collisionRectangle.Width = (int)(FrameWidth * Scale);
                    _collisionRectangle.Height = (int)(FrameHeight * Scale);
                    
                    _collisionRectangle.X += _offsetCollisionRectangle.X;
                    _collisionRectangle.Y += _offsetCollisionRectangle.Y;
                    _collisionRectangle.Width += _offsetCollisionRectangle.Width;
                    _collisionRectangle.Height += _offsetCollisionRectangle.Height;
                }

                return _collisionRectangle;
            }
            set
            {
                _collisionRectangle = value;
            }
        }

        public Rectangle GetOffsetCollisionRectangle()
        {
            return _offsetCollisionRectangle;
        }

        /// <summary>
        /// With enable false nothing changes, and the previous offsets stay in force.
        /// </summary>
        public void SetOffsetCollisionRectangle(bool enable, int x, int y, int width, int height)
        {
            if (enable)
            {
                _offsetCollisionRectangle.X = x;
                _offsetCollisionRectangle.Y = y;
                _offsetCollisionRectangle.Width = width;
                _offsetCollisionRectangle.Height = height;
            }
        }

        /// <summary>
        /// The row is fixed to the second row of the active half, whatever row StartJumpFrame would
        /// fall in. Example: 512x512 texture, 8x8 grid, StartJumpFrame 10 gives X = 128, and Y =
        /// 64, or 256 + 64 = 320 when reversed.
        /// </summary>
        public void SetStartJumpFrame()
        {
            if (GetReverse())
            {
                SourceRectangle.X = FrameWidth * (StartJumpFrame % DimensionsX);
                SourceRectangle.Y = (Texture2D.Height / 2) + (Texture2D.Height / DimensionsY);
                CurrentFrame = GetFrame(StartJumpFrame);
            }
            else
            {
                SourceRectangle.X = FrameWidth * (StartJumpFrame % DimensionsX);
                SourceRectangle.Y = (Texture2D.Height / DimensionsY);
                CurrentFrame = GetFrame(StartJumpFrame);
            }
        }

        /// <summary>
        /// Uses the same rows as the jump frames, the second row of each half.
        /// </summary>
        public void SetStartAttackFrame()
        {
            if (GetReverse())
            {
                SourceRectangle.X = FrameWidth * (StartAttackFrame % DimensionsX);
                SourceRectangle.Y = (Texture2D.Height / 2) + (Texture2D.Height / DimensionsY);
                CurrentFrame = GetFrame(StartAttackFrame);
            }
            else
            {
                SourceRectangle.X = FrameWidth * (StartAttackFrame % DimensionsX);
                SourceRectangle.Y = (Texture2D.Height / DimensionsY);
                CurrentFrame = GetFrame(StartAttackFrame);
            }
        }

        /// <summary>
        /// Uses the third row of the active half. With the 8x8, 512-pixel sheet, Y is 128, or 384
        /// when reversed.
        /// </summary>
        public void SetStartDeadFrame()
        {
            if (GetReverse())
            {
                SourceRectangle.X = FrameWidth * (StartDeadFrame % DimensionsX);
                SourceRectangle.Y = (Texture2D.Height / 2) + (Texture2D.Height / DimensionsY * 2);
                CurrentFrame = GetFrame(StartDeadFrame);
            }
            else
            {
                SourceRectangle.X = FrameWidth * (StartDeadFrame % DimensionsX);
                SourceRectangle.Y = (Texture2D.Height / DimensionsY * 2);
                CurrentFrame = GetFrame(StartDeadFrame);
            }
        }

        /// <summary>
        /// Does nothing unless start is true. When reversed it uses the top-left cell and frame 0;
        /// otherwise it uses the first cell of the lower half with the matching index (32 on an 8x8
        /// grid).
        /// </summary>
        public void StartWalkFrame(bool start)
        {
            if (start)
            {
                if (GetReverse())
                {
                    SourceRectangle.X = 0;
                    SourceRectangle.Y = 0;
                    CurrentFrame = 0;
                }
                else
                {
                    SourceRectangle.X = 0;
                    SourceRectangle.Y = Texture2D.Height / 2;
                    CurrentFrame = (DimensionsX * DimensionsY) / 2;
                }
            }
        }

        public void Move()
        {
            Moving = true;
        }

        /// <summary>
        /// Only CurrentFrame is reset here; the source rectangle is realigned by the next Update
        /// through SetStandingSourceRectangle.
        /// </summary>
        public void Stop()
        {
            Moving = false;
            CurrentFrame = 0;
        }

        /// <summary>
        /// Animates in place by passing zero movement.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool enemy, List<Tile> tiles)
        {
            Update(gameTime, 0, 0, enemy, tiles);
        }

        /// <summary>
        /// Steps one cell right and wraps to the next row; past the bottom of the texture it
        /// restarts at frame 1 on the top row.
        /// </summary>
        private void GoToNextFrame()
        {
            SourceRectangle.X += FrameWidth;
            CurrentFrame++;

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

        /// <summary>
        /// Frame 0 of the active half is the standing pose. Setting _frameTime to 100 makes it
        /// exceed both step limits (60 and 100) on the next moving tick, so walking advances at
        /// once.
        /// </summary>
        private void SetStandingSourceRectangle()
        {
            CurrentFrame = GetFrame(0);
            SourceRectangle.X = 0;
            SourceRectangle.Y = GetReverse() ? _height / 2 : 0;
            _frameTime = 100;
            JumpAttack = false;
        }

        /// <summary>
        /// The last argument is the index offset of the reversed half, so the death frames come
        /// from the side the sprite faces.
        /// </summary>
        public virtual void DeathAnimation(GameTime gameTime)
        {
            DeadAnimation.Update(gameTime, ref CurrentFrame, ref SourceRectangle, Texture2D, FrameWidth, FrameHeight, GetReverse() ? (DimensionsX * DimensionsY) / 2 : 0);
        }

        /// <summary>
        /// Only one branch runs per tick, and the position moves only in the walk/jump branch, so
        /// the sprite stands still while a generic, death or attack animation plays. The
        /// jump-attack timers after the branches run every tick.
        /// </summary>
        public virtual void UpdateAnimation(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles)
        {
            _frameTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (Animation.Enable)
            {
                Animation.Update(gameTime, ref CurrentFrame, ref SourceRectangle, Texture2D, FrameWidth, FrameHeight, 0);

                // A generic animation loops by jumping back to frame 0 at the top-left once it
                // runs past EndFrame.
                if (CurrentFrame > Animation.EndFrame)
                {
                    CurrentFrame = 0;
                    SourceRectangle.X = 0;
                    SourceRectangle.Y = 0;
                }
            }
            else if (DeadAnimation.Enable)
            {
                DeathAnimation(gameTime);
            }
            else if (AttackAnimation.Enable)
            {
                AttackAnimation.Update(gameTime, ref CurrentFrame, ref SourceRectangle, Texture2D, FrameWidth, FrameHeight, GetReverse() ? (DimensionsX * DimensionsY) / 2 : 0);

                // The end frame is mapped through GetFrame because CurrentFrame holds reversed
                // indices when facing the other way.
                if (CurrentFrame > GetFrame(AttackAnimation.EndFrame))
                {
                    AttackAnimation.End();
                }
            }
            else
            {
                _jumpFrameTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                Position.X += x;
                Position.Y += y;

                // Enemies step every 100 ms, other sprites every 60 ms; the jump hold times below
                // are checked only on these steps.
                if (_frameTime > (enemy ? 100 : 60))
                {
                    _frameTime = 0d;
                    if (IsJumping)
                    {
                        // The first jump frame is held for more than 250 ms and later ones for
                        // more than 100 ms.
                        if ((CurrentFrame == GetFrame(StartJumpFrame) && _jumpFrameTime > 250) || (CurrentFrame > GetFrame(StartJumpFrame) && _jumpFrameTime > 100))
                        {
                            _jumpFrameTime = 0;
                            // Once the count passes EndJumpFrame the source rectangle stays on the
                            // last jump cell.
                            if (++CurrentFrame <= GetFrame(EndJumpFrame))
                            {
                                SourceRectangle.X += FrameWidth;
                                if (SourceRectangle.X >= Texture2D.Width)
                                {
                                    SourceRectangle.X = 0;
                                    SourceRectangle.Y += FrameHeight;
                                }
                            }
                        }
                    }
                    else
                    {
                        WalkAnimation();
                    }
                }
                UpdateSpear(gameTime, tiles);
            }

            // After a jump attack ends, time adds up until recovery is granted after 300 ms; while
            // the recovery flag stays true, nothing more is added.
            if (!JumpAttack)
            {
                if (!JumpAttackRecovery)
                {
                    JumpAttackRecoveryTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (JumpAttackRecoveryTime > 300)
                    {
                        _jumpAttackTime = 0;
                        JumpAttackRecoveryTime = 0;
                        JumpAttackRecovery = true;
                    }
                }
            }
            else
            {
                // A jump attack lasts just over 100 ms of update time, then clears itself.
                _jumpAttackTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (_jumpAttackTime > 100)
                {
                    _jumpAttackTime = 0;
                    JumpAttack = false;
                }
            }
        }

        /// <summary>
        /// Empty by default and virtual so a subclass can supply it; the walk/jump branch of
        /// UpdateAnimation calls it each tick.
        /// </summary>
        public virtual void UpdateSpear(GameTime gameTime, List<Tile> tiles)
        {
        }

        public virtual void DrawSpear(SpriteBatch spriteBatch, Color fadeColor, float depthLayer)
        {
        }

        /// <summary>
        /// Loops the walk cycle inside the active half, skipping frame 0 (the standing pose).
        /// Example: Frames 6, not reversed, CurrentFrame 5 becomes 6, which reaches the limit, so
        /// it returns to frame 1 with X = FrameWidth on row 0. Reversed, the limit is GetFrame(6) =
        /// 38 on an 8x8 grid.
        /// </summary>
        private void NextWalkFrame(bool reverse)
        {
            SourceRectangle.X += FrameWidth;
            if (GetReverse())
            {
                if (++CurrentFrame >= GetFrame(Frames))
                {
                    CurrentFrame = GetFrame(1);
                    SourceRectangle.X = FrameWidth;
                    SourceRectangle.Y = Texture2D.Height / 2;
                }
                // Wraps to the next row when the cycle spans more than one row.
                if (SourceRectangle.X >= Texture2D.Width)
                {
                    SourceRectangle.X = 0;
                    SourceRectangle.Y += FrameHeight;
                }
                // The reversed half ends at the bottom of the texture.
                if (SourceRectangle.Y >= Texture2D.Height)
                {
                    CurrentFrame = GetFrame(1);
                    SourceRectangle.X = FrameWidth;
                    SourceRectangle.Y = Texture2D.Height / 2;

                }
            }
            else
            {
                if (++CurrentFrame >= GetFrame(Frames))
                {
                    CurrentFrame = GetFrame(1);
                    SourceRectangle.X = FrameWidth;
                    SourceRectangle.Y = 0;
                }
                if (SourceRectangle.X >= Texture2D.Width)
                {
                    SourceRectangle.X = 0;
                    SourceRectangle.Y += FrameHeight;
                }
                // The forward half ends at the middle of the texture, so the walk never runs into
                // reversed frames.
                if (SourceRectangle.Y >= Texture2D.Height/2)
                {
                    CurrentFrame = GetFrame(1);
                    SourceRectangle.X = FrameWidth;
                    SourceRectangle.Y = 0;

                }
            }
        }

        public virtual void WalkAnimation()
        {
            NextWalkFrame(GetReverse());
        }

        /// <summary>
        /// The reversal offset is added only when reversed, to both the X position and the width.
        /// Example: Position (100,200), 64x64 frames, Scale 1, reversed with reversalOffset 20,
        /// offset (5,0,-10,0) and jumpAttackOffset 0 give X = 125 and width 74.
        /// </summary>
        public void SetWeaponCollisionRectangle(int reversalOffset, int jumpAttackOffset)
        {
            Weapon.ReversalOffset = GetReverse() ? reversalOffset : 0;

            Weapon.CollisionRectangle.X = (int) Position.X;
            Weapon.CollisionRectangle.Y = (int) Position.Y;
            Weapon.CollisionRectangle.Width = (int) ((Texture2D.Width / DimensionsX) * Scale + Weapon.ReversalOffset);
            Weapon.CollisionRectangle.Height = (int) ((Texture2D.Height / DimensionsY) * Scale);

            Weapon.CollisionRectangle.X += Weapon.OffsetRectangle.X + Weapon.ReversalOffset + jumpAttackOffset;
            Weapon.CollisionRectangle.Y += Weapon.OffsetRectangle.Y;
            Weapon.CollisionRectangle.Width += Weapon.OffsetRectangle.Width;
            Weapon.CollisionRectangle.Height += Weapon.OffsetRectangle.Height;
        }

        public void SetWeaponOffsetRectangle(int x, int y, int width, int height)
        {
            Weapon.OffsetRectangle.X = x;
            Weapon.OffsetRectangle.Y = y;
            Weapon.OffsetRectangle.Width = width;
            Weapon.OffsetRectangle.Height = height;
        }

        /// <summary>
        /// A stopped sprite is pinned to its standing frame every tick instead of animating.
        /// </summary>
        public void Update(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles)
        {
            if (Moving == true)
            {
                UpdateAnimation(gameTime, x, y, enemy, tiles);
            }
            else
            {
                SetStandingSourceRectangle();
            }
        }

        /// <summary>
        /// Clearing the jump timer makes the first jump frame's 250 ms hold count from now.
        /// </summary>
        public void StartJump(float groundY)
        {
            IsJumping = true;
            _jumpFrameTime = 0;
        }

        public void EndJump()
        {
            JumpAngle = 0;
            IsJumping = false;
        }

        /// <summary>
        /// Returns true for an empty list; any intersection with any listed sprite blocks movement.
        /// </summary>
        public bool CanMove(List<Sprite> sprites)
        {
            foreach (var item in sprites)
            {
                if (CollisionRectangle.Intersects(item.CollisionRectangle))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
