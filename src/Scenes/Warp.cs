/*
 * Runs one side-scrolling passage scene. It reads one gamepad, moves and animates the player
 * sprite against platform sprites and tiles, and draws everything through a camera translation
 * followed by a fixed HUD. Each update advances the jump, then the leave-or-fade-in logic, the fog
 * and the thrown axe. Outside trial mode it then runs either a boss fight with a falling rock or a
 * fading ghost and a key pickup, and finally the tiles, camera and warp-tile checks. The
 * scene-wide Alpha tints nearly every draw: it rises while the player is inside and falls once
 * leaving starts, and at zero control passes to the Inside scene. LoadContent must run before any
 * update or draw, because it creates Tiles and the boss, rock and boss-warp sprites that both use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IronAxe.Animations;
using IronAxe.Objects;

namespace IronAxe.Scenes
{
    /// <summary>
    /// Most state lives in this instance and is changed in place each update; public fields such as
    /// PCSprite, KeyEnable, Boss and CameraX expose that state to other code.
    /// </summary>
    public class Warp : IScene
    {
        /// <summary>
        /// Scene fade level used as the alpha of almost every draw; 0 is invisible, and updates
        /// move it by 5 per call, so a full fade in or out takes 51 updates (255 / 5).
        /// </summary>
        byte Alpha = 0;
        /// <summary>
        /// Horizontal world translation, zero or negative; UpdateCamera sets it to -(player X -
        /// 400) and Draw builds the sprite batch matrix from it.
        /// </summary>
        public float CameraX = 0;
        Matrix _matrix;
        /// <summary>
        /// Five fog layers drifting left; the constructor spreads them about 1000 px apart and
        /// UpdateScene recycles them to the right.
        /// </summary>
        Vector2[] _fogPosition = new Vector2[5];
        Texture2D _platformTexture2d;
        Texture2D _fogTexture2d;
        Random _random = new Random((int)DateTime.Now.Ticks);
        Texture2D _ghostTexture2d;
        /// <summary>
        /// The ghost keeps this Y; only X changes when it reappears beside the player.
        /// </summary>
        Vector2 _ghostPosition = new Vector2(484, 285);
        /// <summary>
        /// White with only its alpha changed; the ghost starts fully visible and fading out, since
        /// _ghostFadeIn starts false.
        /// </summary>
        Color _ghostFade = Color.White;
        bool _ghostFadeIn = false;
        SpriteEffects _ghostSpriteEffect = SpriteEffects.FlipHorizontally;
        /// <summary>
        /// Fixed key location far into the passage; KeyEnable says whether it is still there to
        /// collect.
        /// </summary>
        Vector2 _keyPosition = new Vector2(2300, 371);
        public bool KeyEnable = false;
        Texture2D _keyTexture2d;
        Color _keyColor;
        Sprite _torch;
        /// <summary>
        /// Passed to Tiles in LoadContent; only X and Y are set, while Width and Height stay 0.
        /// </summary>
        Rectangle _warpOffsetCollisionRectangle = new Rectangle(35, 30, 0, 0);
        /// <summary>
        /// Edge latch for the A button: cleared when a jump starts and set again only once A is
        /// released, so holding A gives one jump.
        /// </summary>
        public bool JumpKeyRelease = true;
        bool _adjustCollisionBox = false;
        public Sprite PCSprite;
        /// <summary>
        /// Latched true by the Back button in the controller update and cleared only through
        /// ExitConfirm.
        /// </summary>
        bool _exitConfirm = false;

        Rectangle _keyCollisionRectangle = new Rectangle();
        /// <summary>
        /// Milliseconds spent in the death animation; above 2000 the scene resets and it returns to
        /// 0.
        /// </summary>
        double _deadTimer = 0;
        /// <summary>
        /// Rebuilt on every non-boss update from the ghost position and texture size at the 0.58
        /// draw scale, so its Width is already set by the time the ghost is first placed left of
        /// the player.
        /// </summary>
        Rectangle _ghostCollisionRectangle = new Rectangle();
        List<Sprite> _platforms = new List<Sprite>();
        IGame _game;
        Vector2 _goldHudPosition = new Vector2(606, 87);
        Sprite _goldHud;
        Gameover _gameover;
        /// <summary>
        /// Screen position of the elapsed-time text in the HUD.
        /// </summary>
        public Vector2 DefaultPosition = new Vector2(100, 100);
        public SpriteFont DefaultSpriteFont;
        /// <summary>
        /// Chooses the boss fight instead of the ghost and key in both UpdateScene and Draw;
        /// neither runs in trial mode.
        /// </summary>
        public bool Boss = false;
        public Sprite BossSprite;
        Sprite Rock;
        public Sprite BossWarpSprite;

        public const int STEP = 5;

        SoundEffect _attack, _axe, _damage, _pan, _pickup, _onGround;

        Texture2D _pcAttackTexture2d;

        /// <summary>
        /// Only stores arguments and builds the torch and gold HUD sprites; Tiles and the boss
        /// sprites do not exist until LoadContent runs.
        /// </summary>
        public Warp(Texture2D platformTexture2d, SpriteFont defaultSpriteFont, Texture2D fogTexture2d,
             Sprite pcSprite, Texture2D ghostTexture2d, Texture2D keyTexture2d, Color keyColor, bool keyEnable,
             IGame game, Texture2D torchTexture2d, Texture2D goldTexture2d, Gameover gameover,
             SoundEffect pan, SoundEffect pickup, SoundEffect onGround, SoundEffect attack, SoundEffect axe, SoundEffect damage)
        {
            _gameover = gameover;
            _torch = new Sprite(torchTexture2d, 2, 2, 4, 0.25f, new Animation(0, 3, 100));

            _platformTexture2d = platformTexture2d;
            DefaultSpriteFont = defaultSpriteFont;
            _fogTexture2d = fogTexture2d;
            _ghostTexture2d = ghostTexture2d;
            // Spreads the fog about 1000 px apart, each pulled left by a random 100 to 499; for
            // example slot 2 with a pull of 300 starts at X 1800 (100 + 2000 - 300).
            for (var x = 0; x < _fogPosition.Length; x++)
            {
                var pullLeft = _random.Next(100, 500);
                _fogPosition[x] = new Vector2(100 + (1000 * x) - pullLeft, 225);
            }
            PCSprite = pcSprite;
            _keyTexture2d = keyTexture2d;
            _keyColor = keyColor;
            KeyEnable = keyEnable;

            _game = game;
            _goldHud = new Sprite(goldTexture2d, 0.1f, 560, 90);
            _pan = pan;
            _pickup = pickup;
            _onGround = onGround;
            _attack = attack;
            _axe = axe;
            _damage = damage;
        }

        public void LoadContent(ContentManager content)
        {
            // Tile number lists handed to Tiles; the second list is the same 6 to 10 range that
            // gets the second animation below.
            List<int> firstBlock = new List<int>() { 0, 4 };
            List<int> fireBlock = new List<int>() { 6, 7, 8, 9, 10 };
            Tiles = new Tiles(content.Load<Texture2D>("tiles_set"), 4, 3, 11, firstBlock, fireBlock, _warpOffsetCollisionRectangle);
            Tiles.AddAnimation(1, 3, 750);
            Tiles.AddAnimation(6, 10, 750);

            _pcAttackTexture2d = content.Load<Texture2D>("pc-attack");

            BossSprite = new Sprite(content.Load<Texture2D>("boss"), 3, 2, 5, 0.5f, 1728, 269, new Animation(0, 4, 75));
            BossSprite.Lives = 10;
            Rock = new Sprite(content.Load<Texture2D>("rock-warp"), 1f, 1628, 269);
            // The warp animation takes its position from the boss sprite just built, so the boss
            // must be created first.
            BossWarpSprite = new Sprite(content.Load<Texture2D>("boss-warp"), 3, 3, 9, 0.5f, (int)BossSprite.Position.X, (int)BossSprite.Position.Y, new Animation(0, 8, 75));
        }

        /// <summary>
        /// Tests whether the first rectangle, moved by nextX and nextY, would overlap the second;
        /// Rectangle is a struct, so the shift changes only this copy and the caller's box stays
        /// put. Example: first at X 0 width 10, second at X 12, nextX 3: the moved span 3..13
        /// overlaps.
        /// </summary>
        bool Collision(Rectangle firstCollisionRectangle, Rectangle secondCollisionRectangle, int nextX, int nextY)
        {
            firstCollisionRectangle.Y = firstCollisionRectangle.Y + nextY;
            firstCollisionRectangle.X = firstCollisionRectangle.X + nextX;
            return firstCollisionRectangle.Intersects(secondCollisionRectangle);
        }

        /// <summary>
        /// A tile stops counting as solid only once it is broken and its alpha has fallen to 0; a
        /// broken tile still fading out stays solid.
        /// </summary>
        bool Solid(Tile tile)
        {
            if (tile.Broken)
            {
                if (tile.Alpha == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false as soon as spriteControl, shifted by the offsets, would overlap any other
        /// sprite in the list; the sprite itself is skipped by reference so it cannot block itself,
        /// and an empty list always allows the move.
        /// </summary>
        bool CanMove(Sprite spriteControl, List<Sprite> sprites, int nextX, int nextY)
        {
            foreach (var sprite in sprites)
            {
                if (sprite != spriteControl)
                {
                    if (Collision(spriteControl.CollisionRectangle, sprite.CollisionRectangle, nextX, nextY))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        bool MoveLeft(PlayerIndex playerIndex)
        {
            // Left input is the D-pad or the left stick pushed to -0.25 or beyond, so slight stick
            // drift does not walk the player.
            return GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed || GamePad.GetState(playerIndex).ThumbSticks.Left.X <= -.25f;
        }

        bool MoveRight(PlayerIndex playerIndex)
        {
            return GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed || GamePad.GetState(playerIndex).ThumbSticks.Left.X >= .25f;
        }

        /// <summary>
        /// Reads input only while the death animation is off, then calls Update on the given sprite
        /// with the resulting step; while dead the step stays 0,0. Input is applied to PCSprite,
        /// not to the sprite argument.
        /// </summary>
        public void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls,
            ShowScreen showEquipment, ShowScreen showShop)
        {
            var x = 0;
            var y = 0;

            if (!PCSprite.DeadAnimation.Enable)
            {
                UpdateControllers(PCSprite, gameTime, playerIndex, showControls, ref x, ref y, showEquipment, showShop);
            }

            sprite.Update(gameTime, x, y, false, Tiles.TilesDraw);
        }

        /// <summary>
        /// Applies one frame of gamepad input, returning the horizontal step through x (y is only
        /// ever zeroed here). offsetCollisionRectangle is read once at the start, so each later
        /// SetOffsetCollisionRectangle call builds on the frame's original box rather than on an
        /// earlier change in the same call.
        /// </summary>
        void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls, ref int x, ref int y,
            ShowScreen showEquipment, ShowScreen showShop)
        {
            var offsetCollisionRectangle = sprite.GetOffsetCollisionRectangle();

            // Walking is ignored during a ground swing; the buttons below are still read.
            if (!sprite.AttackAnimation.Enable)
            {
                if (MoveLeft(playerIndex))
                {
                    // A wall within 10 px cancels the step even though a step is only 3 px, so the
                    // player stops short of platforms.
                    if (!CanMove(sprite, Platforms, -10, 0))
                    {
                        x = 0;
                        y = 0;
                    }
                    else
                    {
                        // In the air the player keeps moving left only if already facing left;
                        // pushing the other way mid-jump does nothing, so a jump cannot change
                        // direction.
                        if (sprite.IsJumping)
                        {
                            if (sprite.GetReverse())
                            {
                                MoveLeft(sprite, ref offsetCollisionRectangle, ref x);
                            }
                        }
                        else
                        {
                            MoveLeft(sprite, ref offsetCollisionRectangle, ref x);
                        }
                    }
                }

                // If both directions are held, the left step of -3 and the right step of +3 cancel
                // to 0, and the sprite ends facing right.
                if (MoveRight(playerIndex))
                {
                    if (!CanMove(sprite, Platforms, 10, 0))
                    {
                        x = 0;
                        y = 0;
                    }
                    else
                    {
                        if (sprite.IsJumping)
                        {
                            if (!sprite.GetReverse())
                            {
                                MoveRight(sprite, ref offsetCollisionRectangle, ref x);
                            }
                        }
                        else
                        {
                            MoveRight(sprite, ref offsetCollisionRectangle, ref x);
                        }
                    }
                }

                // With no direction held, a jump keeps the sprite in its moving state while a
                // grounded sprite is stopped; the step is zeroed either way.
                if (!MoveLeft(playerIndex) && !MoveRight(playerIndex))
                {
                    if (sprite.IsJumping || sprite.AttackAnimation.Enable)
                    {
                        sprite.Move();
                    }
                    else
                    {
                        if (sprite.OnGround)
                        {
                            sprite.Stop();
                        }
                    }

                    x = 0;
                    y = 0;
                }
            }

            

            // Back only sets the latch; nothing in this method clears it.
            if (GamePad.GetState(playerIndex).Buttons.Back == ButtonState.Pressed && !_exitConfirm)
            {
                _exitConfirm = true;
            }

            //  Released keys
            showEquipment.KeyRelease(playerIndex);
            showControls.KeyRelease(playerIndex);

            //  Jump
            if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Released)
            {
                // Re-arms jumping only once A is seen released.
                JumpKeyRelease = true;
            }
            // A jump needs a grounded, non-jumping sprite with no swing running, the X button
            // re-armed, a fresh A press and the equipment key not held; the collision box is made
            // 10 px narrower for the jump.
            if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed && sprite.OnGround && !sprite.IsJumping && !sprite.AttackAnimation.Enable && sprite.AttackAnimation.Activate &&
                JumpKeyRelease && !showEquipment.KeyPressed)
            {
                JumpKeyRelease = false;
                sprite.StartJump(sprite.Position.Y);
                sprite.Move();
                sprite.SetOffsetCollisionRectangle(_adjustCollisionBox,
                    offsetCollisionRectangle.X, offsetCollisionRectangle.Y,
                    offsetCollisionRectangle.Width - 10, offsetCollisionRectangle.Height);
                sprite.SetStartJumpFrame();
            }

            //  Weapon
            if (GamePad.GetState(playerIndex).Buttons.X == ButtonState.Pressed)
            {
                // Starts a ground swing when allowed; the air attack and axe throw below are
                // checked on the same press.
                EnableAttack(sprite, offsetCollisionRectangle);

                // An air attack needs the sprite airborne and moving, no air attack already
                // running and recovery available; recovery is cleared before the Light Boots
                // check, so it is spent even when no air attack starts.
                if ((sprite.IsJumping || !sprite.OnGround) && sprite.Moving)
                {
                    if (!sprite.JumpAttack && sprite.JumpAttackRecovery)
                    {
                        sprite.JumpAttackRecovery = false;

                        if (sprite.AttackAnimation.Activate && _game.LightBoots)
                        {
                            sprite.AttackAnimation.Activate = false;
                            sprite.JumpAttack = true;
                            sprite.SetOffsetCollisionRectangle(_adjustCollisionBox,
                                offsetCollisionRectangle.X, offsetCollisionRectangle.Y,
                                offsetCollisionRectangle.Width, offsetCollisionRectangle.Height - 10);
                            sprite.SetWeaponCollisionRectangle(-49, 10);
                            _attack.Play();
                        }
                    }
                }

                // An axe is thrown only when none is already in flight and all 3 lives are held.
                // The player must also have Light Boots or be standing on the ground. Clearing
                // Activate here, as a swing does, means the button must be released and pressed
                // again before the next swing can start.
                if (!sprite.Axe.Enable && (_game.LightBoots || (sprite.OnGround && !sprite.IsJumping)) && _game.Lives == 3 && !sprite.AttackAnimation.Activate)
                {
                    sprite.AttackAnimation.Activate = false;

                    _axe.Play();

                    sprite.Axe.Enable = true;
                    // The axe spawns 35 px below the sprite's position and, when facing right (no
                    // flip), 125 px to the right, then flies the way the sprite faces.
                    sprite.Axe.Position = sprite.Position;
                    sprite.Axe.Position.Y += 35;
                    if (sprite.SpriteEffects == SpriteEffects.None)
                    {
                        sprite.Axe.Position.X += 125;
                    }
                    sprite.Axe.SpriteEffects = sprite.SpriteEffects;

                    // Holding up or down, by D-pad or by stick at 0.25 or beyond, sets a diagonal
                    // course that UpdateScene applies at 4 px per update on each axis.
                    if (GamePad.GetState(playerIndex).DPad.Up == ButtonState.Pressed || GamePad.GetState(playerIndex).ThumbSticks.Left.Y >= 0.25f)
                    {
                        sprite.Axe.NextDirection = Sprite.Direction.Up;
                    }
                    else if (GamePad.GetState(playerIndex).DPad.Down == ButtonState.Pressed || GamePad.GetState(playerIndex).ThumbSticks.Left.Y <= -0.25f)
                    {
                        sprite.Axe.NextDirection = Sprite.Direction.Down;
                    }
                    else
                    {
                        sprite.Axe.NextDirection = Sprite.Direction.None;
                    }
                }

                // A melee hit counts only while the boss is not already flashing from a hit; the
                // hit on its last life plays a different sound.
                if (!BossSprite.Damaged)
                {
                    if (sprite.Weapon.CollisionRectangle.Intersects(BossSprite.CollisionRectangle))
                    {
                        BossSprite.Damaged = true;

                        if (BossSprite.Lives == 1)
                        {
                            _pan.Play();
                        }
                        else
                        {
                            _damage.Play();
                        }
                    }
                }
            }
            
            // Re-arms swings and jumps: Activate is cleared when a swing or air attack starts and
            // comes back only once X is released.
            if (GamePad.GetState(playerIndex).Buttons.X == ButtonState.Released)
            {
                sprite.AttackAnimation.Activate = true;
            }

            // Equipment opens on a Y press only if it is closed, its FrameTime has passed 250 and
            // the key is not still held; FrameTime is zeroed so the next open waits again.
            if (GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Pressed && !ShowEquipment && showEquipment.FrameTime > 250 && !showEquipment.KeyPressed)
            {
                ShowEquipment = true;
                showEquipment.FrameTime = 0;
                showEquipment.KeyPress(true);
            }

            // The stick must sit at exactly 0 on both axes here, so a slight tilt under the 0.25
            // walk threshold skips this grounded stop.
            if (GamePad.GetState(playerIndex).DPad.Left == ButtonState.Released && GamePad.GetState(playerIndex).DPad.Right == ButtonState.Released &&
                GamePad.GetState(playerIndex).ThumbSticks.Left.X == 0 && GamePad.GetState(playerIndex).ThumbSticks.Left.Y == 0 &&
                sprite.OnGround)
            {
                if (sprite.IsJumping || sprite.AttackAnimation.Enable)
                {
                    sprite.Move();
                }
                else
                {
                    sprite.Stop();
                }

                x = 0;
                y = 0;
            }

            // Start opens the controls screen under the same FrameTime and held-key rules, and not
            // while the shop key is held.
            if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed && !ShowControls && showControls.FrameTime > 250 &&
                !showControls.KeyPressed && !showShop.KeyPressed)
            {
                ShowControls = true;
                showControls.FrameTime = 0;
                showControls.KeyPress(true);
            }
        }

        /// <summary>
        /// A ground swing starts only when no swing runs, X has been re-armed and the sprite stands
        /// on the ground; the collision box loses 10 px of height and the weapon box is set at -39,
        /// 0 for the swing.
        /// </summary>
        void EnableAttack(Sprite sprite, Rectangle offsetCollisionRectangle)
        {
            if (!sprite.AttackAnimation.Enable && sprite.AttackAnimation.Activate && !sprite.IsJumping && sprite.OnGround)
            {
                sprite.Attack();
                sprite.AttackAnimation.Activate = false;
                sprite.SetOffsetCollisionRectangle(_adjustCollisionBox,
                    offsetCollisionRectangle.X, offsetCollisionRectangle.Y,
                    offsetCollisionRectangle.Width, offsetCollisionRectangle.Height - 10);
                sprite.SetWeaponCollisionRectangle(-39, 0);
                sprite.SetStartAttackFrame();
                _attack.Play();
            }
        }

        /// <summary>
        /// Raises a jumping sprite by sin(JumpAngle) × JumpDistance, adding 3 degrees per call, so
        /// the lift grows toward the top of the arc; past 90 degrees, or when a platform is in the
        /// way, the jump ends. Example: JumpDistance 10 at angle 30 lifts 5 px that update.
        /// </summary>
        public void EnableJump(Sprite sprite)
        {
            if (sprite.IsJumping)
            {
                sprite.JumpAngle += 3;
                if (sprite.JumpAngle <= 90)
                {
                    var jumpDistance = (float)Math.Sin(MathHelper.ToRadians(sprite.JumpAngle)) * sprite.JumpDistance;
                    // The collision test truncates the lift to whole pixels, so a lift under 1 px
                    // is tested as no move while the full fraction is still applied.
                    if (!CanMove(sprite, Platforms, 0, (int)-jumpDistance))
                    {
                        sprite.EndJump();
                    }
                    else
                    {
                        sprite.Position.Y -= jumpDistance;
                    }
                }
                else
                {
                    sprite.EndJump();
                }
            }
        }

        /// <summary>
        /// Steps 3 px left and shifts the collision box 5 px left of the frame's starting box;
        /// StartWalkFrame gets true only when the sprite was not yet reversed, that is when this
        /// step turns it around.
        /// </summary>
        void MoveLeft(Sprite sprite, ref Rectangle offsetCollisionRectangle, ref int x)
        {
            sprite.Move();
            x = x - 3;
            sprite.SetOffsetCollisionRectangle(_adjustCollisionBox, offsetCollisionRectangle.X - 5, offsetCollisionRectangle.Y, offsetCollisionRectangle.Width, offsetCollisionRectangle.Height);
            sprite.StartWalkFrame(!sprite.GetReverse());
            sprite.Reverse(true);
        }

        /// <summary>
        /// Mirror of the left step: +3 px, box shifted 5 px right, and StartWalkFrame gets true
        /// only when the sprite was reversed and now turns.
        /// </summary>
        void MoveRight(Sprite sprite, ref Rectangle offsetCollisionRectangle, ref int x)
        {
            sprite.Move();
            x = x + 3;
            sprite.SetOffsetCollisionRectangle(_adjustCollisionBox, offsetCollisionRectangle.X + 5, offsetCollisionRectangle.Y, offsetCollisionRectangle.Width, offsetCollisionRectangle.Height);
            sprite.StartWalkFrame(sprite.GetReverse());
            sprite.Reverse(false);
        }

        /// <summary>
        /// Scene entered when this passage is left; while it is null the fade-out never switches
        /// scenes.
        /// </summary>
        public Inside Inside { get; set; }
        /// <summary>
        /// Latched true when the player reaches X 2700 or touches a warp tile; cleared only by
        /// Reset.
        /// </summary>
        bool _goToNextScene;
        /// <summary>
        /// Fades the scene out by 5 per call and hands over to Inside once Alpha reaches 0; from
        /// full alpha that takes 51 calls.
        /// </summary>
        void GoToNextScene(GameTime gameTime)
        {
            if (Inside != null)
            {
                Alpha = (byte)MathHelper.Clamp(Alpha - 5, 0, 255);

                if (Alpha == 0)
                {
                    // The reset clears the latch and the camera before control passes on. The
                    // other scene's player is placed at its end, where this passage leads.
                    Reset(false);
                    this.Inside.PCSprite.Position.X = Inside.END;
                    this.Inside.WarpScene = false;
                    _game.SetScene(this.Inside);
                    _game.StartFadeAnimation(gameTime);
                    MediaPlayer.Play(this.Inside.Music);
                }
            }
        }

        public void UpdateScene(GameTime gameTime)
        {
            EnableJump(PCSprite);

            if (_goToNextScene)
            {
                GoToNextScene(gameTime);
            }

            // Alpha climbs only while the player is left of X 2700 and not leaving; because the
            // fade-out runs before this check, a leave latched here starts fading on the next
            // update.
            if (PCSprite.Position.X < 2700 && !_goToNextScene)
            {
                Alpha = (byte)MathHelper.Clamp(Alpha + 5, 0, 255);
            }
            else
            {
                _goToNextScene = true;
            }

            for (var x = 0; x < _fogPosition.Length; x++)
            {
                // A fog layer past X -625 is moved to 3000 only while every layer is left of 2400;
                // drifting 1 px per update, a layer moved to 3000 blocks the next move for about
                // 600 updates, which keeps recycled layers spaced.
                if (_fogPosition[x].X < -625 && _fogPosition.Max(x1 => x1.X) < 2400)
                {
                    _fogPosition[x].X = 3000;
                }
                else
                {
                    _fogPosition[x].X -= 1;
                }
            }

            // The axe spins by 0.15 per update, wrapped at 360 to keep the value bounded.
            PCSprite.Axe.Rotate = (PCSprite.Axe.Rotate + .15f) % 360;

            if (PCSprite.Axe.Enable)
            {
                // The axe is switched off once it is more than 350 px left or 450 px right of the
                // player; the limits move with the player, and the move below still applies on the
                // update it is switched off.
                if (PCSprite.Axe.Position.X < PCSprite.Position.X - 350 || PCSprite.Axe.Position.X > PCSprite.Position.X + 450)
                {
                    PCSprite.Axe.Enable = false;
                }

                if (PCSprite.Axe.SpriteEffects == SpriteEffects.None)
                {
                    PCSprite.Axe.Position.X += 4;
                }
                else
                {
                    PCSprite.Axe.Position.X -= 4;
                }

                switch (PCSprite.Axe.NextDirection)
                {
                    case Sprite.Direction.Up:
                        PCSprite.Axe.Position.Y -= 4;
                        break;
                    case Sprite.Direction.Down:
                        PCSprite.Axe.Position.Y += 4;
                        break;
                }
            }

            // Enemies, the rock, the key and death handling run only outside trial mode.
            if (!Guide.IsTrialMode)
            {
                if (Boss)
                {
                    if (PCSprite.DeadAnimation.Enable)
                    {
                        // While the death animation plays, the sprite animates without moving;
                        // after more than 2000 ms the scene resets, and with no lives left the
                        // game-over scene takes over with its music.
                        _deadTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        PCSprite.UpdateAnimation(gameTime, 0, 0, false, Tiles.TilesDraw);
                        if (_deadTimer > 2000)
                        {
                            _deadTimer = 0;
                            Reset(false);

                            if (_game.Lives == 0)
                            {
                                MediaPlayer.Play(_gameover.Music);
                                _game.SetScene(_gameover);
                            }
                        }

                        // While the player is dying, the rock keeps falling 5 px per update until
                        // it is more than 1000 px below the boss's lower edge.
                        if (Rock.Position.Y <= BossSprite.CollisionRectangle.Bottom + 1000)
                        {
                            Rock.Position.Y += 5;
                        }
                    }
                    else
                    {
                        // Touching either the rock or the boss kills the player; the else-if means
                        // only one death starts per update.
                        if (Rock.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
                        {
                            _pan.Play();
                            StartDeathAnimation();
                        }
                        else if (BossSprite.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
                        {
                            _pan.Play();
                            StartDeathAnimation();
                        }

                        // The rock falls 5 px per update and, once below the boss's lower edge,
                        // restarts at Y 100, 50 px right of the player, so each drop aims at where
                        // the player stands at that moment.
                        Rock.Position.Y += 5;
                        if (Rock.Position.Y > BossSprite.CollisionRectangle.Bottom)
                        {
                            Rock.Position.X = PCSprite.Position.X + 50;
                            Rock.Position.Y = 100;
                        }
                    }

                    if (BossSprite.Lives > 0)
                    {
                        BossSprite.Animation.Enable = true;
                        BossSprite.UpdateAnimation(gameTime, 0, 0, false, Tiles.TilesDraw);

                        // A thrown axe damages the boss only while it is not already flashing.
                        if (!BossSprite.Damaged)
                        {
                            if (PCSprite.Axe.Enable)
                            {
                                if (PCSprite.Axe.CollisionRectangle.Intersects(BossSprite.CollisionRectangle))
                                {
                                    BossSprite.Damaged = true;

                                    if (BossSprite.Lives == 1)
                                    {
                                        _pan.Play();
                                    }
                                    else
                                    {
                                        _damage.Play();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Damage flashes the boss: DamagedTime % 500 above 250 gives red, so
                            // at 300 ms it is red and at 600 white; after more than 3000 ms the
                            // boss can be hit again.
                            BossSprite.DamagedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                            if (BossSprite.DamagedTime % 500 > 250)
                            {
                                BossSprite.Tint = Color.Red;
                            }
                            else
                            {
                                BossSprite.Tint = Color.White;
                            }

                            if (BossSprite.DamagedTime > 3000)
                            {
                                BossSprite.DamagedTime = 0;
                                BossSprite.Damaged = false;
                            }
                        }
                    }
                    else
                    {
                        if (BossWarpSprite.Enable)
                        {
                            // With no boss lives left, the warp animation runs until its current
                            // frame reaches the last one and is then disabled, which also stops it
                            // being drawn.
                            BossWarpSprite.Animation.Enable = true;
                            BossWarpSprite.UpdateAnimation(gameTime, 0, 0, false, Tiles.TilesDraw);

                            if (BossWarpSprite.CurrentFrame == (BossWarpSprite.Frames - 1))
                            {
                                BossWarpSprite.Enable = false;
                            }
                        }
                    }
                }
                else
                {
                    // The ghost fades in and out by 5 alpha per update; each time it vanishes it
                    // is moved beside the player and starts fading back in.
                    if (_ghostFadeIn)
                    {
                        _ghostFade.A = (byte)MathHelper.Clamp(_ghostFade.A + 5f, 0f, 255f);
                        if (_ghostFade.A == 255)
                        {
                            _ghostFadeIn = false;
                        }
                    }
                    else
                    {
                        _ghostFade.A = (byte)MathHelper.Clamp(_ghostFade.A - 5f, 0f, 255f);
                        if (_ghostFade.A == 0)
                        {
                            _ghostFadeIn = true;
                            // The gap from the player is 150, 100 or 50 px for difficulty 1, 2 or
                            // 3, and 0 for any other value. Example: difficulty 2 on side 1 puts
                            // the ghost's left edge at the player's left edge - 100 - ghost width.
                            var side = _random.Next(0, 2);
                            var distance = 0;

                            switch (_game.DifficultyLevel)
                            {
                                case 1:
                                    distance = 150;
                                    break;
                                case 2:
                                    distance = 100;
                                    break;
                                case 3:
                                    distance = 50;
                                    break;
                            }

                            // Next(0, 2) yields only 0 or 1: side 0 places the ghost right of the
                            // player and flipped, side 1 places it left so its right edge sits the
                            // gap away.
                            switch (side)
                            {
                                case 0:
                                    _ghostSpriteEffect = SpriteEffects.FlipHorizontally;
                                    _ghostPosition.X = PCSprite.CollisionRectangle.Right + distance;
                                    break;
                                case 1:
                                    _ghostSpriteEffect = SpriteEffects.None;
                                    _ghostPosition.X = PCSprite.CollisionRectangle.Left - distance - _ghostCollisionRectangle.Width;
                                    break;
                            }
                        }
                    }

                    // The ghost's collision box follows its position at the 0.58 draw scale;
                    // contact counts at any fade level.
                    _ghostCollisionRectangle.X = (int)_ghostPosition.X;
                    _ghostCollisionRectangle.Y = (int)_ghostPosition.Y;
                    _ghostCollisionRectangle.Width = (int)(_ghostTexture2d.Width * .58f);
                    _ghostCollisionRectangle.Height = (int)(_ghostTexture2d.Height * .58f);

                    if (PCSprite.DeadAnimation.Enable)
                    {
                        _deadTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        PCSprite.UpdateAnimation(gameTime, 0, 0, false, Tiles.TilesDraw);
                        if (_deadTimer > 2000)
                        {
                            _deadTimer = 0;
                            Reset(false);

                            if (_game.Lives == 0)
                            {
                                MediaPlayer.Play(_gameover.Music);
                                _game.SetScene(_gameover);
                            }
                        }
                    }
                    else
                    {
                        if (_ghostCollisionRectangle.Intersects(PCSprite.CollisionRectangle))
                        {
                            _pan.Play();
                            StartDeathAnimation();
                        }
                    }

                    // The key's box matches its 0.25 draw scale.
                    _keyCollisionRectangle.X = (int)_keyPosition.X;
                    _keyCollisionRectangle.Y = (int)_keyPosition.Y;
                    _keyCollisionRectangle.Width = (int)(_keyTexture2d.Width * .25f);
                    _keyCollisionRectangle.Height = (int)(_keyTexture2d.Height * .25f);

                    if (_keyCollisionRectangle.Intersects(PCSprite.CollisionRectangle))
                    {
                        // Collecting the key sets the current slot in Keys, then advances NextKey,
                        // plays the pickup and refills lives to 3; clearing KeyEnable stops a
                        // second pickup.
                        if (KeyEnable)
                        {
                            KeyEnable = false;
                            _game.Keys[_game.NextKey++] = true;
                            _pickup.Play();

                            _game.Lives = 3;
                        }
                    }
                }
            }

            // Tiles.TilesDraw must already exist here, so LoadContent has to have run.
            _torch.Move();
            _torch.Update(gameTime, 0, 0, false, Tiles.TilesDraw);
            Tiles.UpdateAnimation(gameTime);
            Tiles.TilesDraw.ForEach(x => x.Update(gameTime));
            UpdateCamera(PCSprite);

            //  Warp to next scene
            foreach (var tileWarp in Tiles.TilesDraw)
            {
                // A warp tile's box is cut to 50 px wide from its left edge before the test, so
                // only that strip starts the leave.
                if (Tiles.WarpTileNumbers.Contains(tileWarp.TileNumber))
                {
                    var warpRectangle = tileWarp.CollisionRectangle;
                    warpRectangle.Width = 50;
                    if (warpRectangle.Intersects(PCSprite.CollisionRectangle))
                    {
                        _goToNextScene = true;
                    }
                }
            }

            // HUD time is the total game time minus the game's StartTime, both in milliseconds.
            TS = TimeSpan.FromMilliseconds(gameTime.TotalGameTime.TotalMilliseconds - _game.StartTime);
        }

/// <summary>
/// Lets other code read the Back-button latch and clear it.
/// </summary>
public bool ExitConfirm
{
  get { return _exitConfirm; }
  set { _exitConfirm = value; }
}

        /// <summary>
        /// Ends any air attack, costs a life and starts the death frames; UpdateScene then times
        /// the animation and resets after 2000 ms.
        /// </summary>
        void StartDeathAnimation()
        {
            PCSprite.JumpAttack = false;
            LoseLife(PCSprite);
            PCSprite.SetStartDeadFrame();
            PCSprite.Move();
        }

        void LoseLife(Sprite spriteControl)
        {
            spriteControl.Dead();
            // Cheat mode subtracts 0; the clamp keeps lives between 0 and 3, so a death at 0 stays
            // at 0.
            _game.Lives = MathHelper.Clamp(_game.Lives - (_game.Cheat ? 0 : 1), 0, 3);
        }

        /// <summary>
        /// Keeps the player at screen X 400 once past world X 400: at X 1000 the camera is -600.
        /// Below 400 the camera is left as it was, and level editing freezes it.
        /// </summary>
        void UpdateCamera(Sprite sprite)
        {
            if (!LevelEdit)
            {
                if (sprite.Position.X > 400)
                {
                    CameraX = -(sprite.Position.X - 400);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea)
        {
            // Three colours share the scene alpha; the two White ones hold the same value.
            Color fadeColor = Color.White;
            fadeColor.A = Alpha;
            Color fadeWhite = Color.White;
            fadeWhite.A = Alpha;
            Color fadeBackgroundColor = Color.DarkSalmon;
            fadeBackgroundColor.A = Alpha;

            // Everything in this batch is shifted by the camera; the HUD batch that follows has no
            // matrix and stays fixed on screen.
            _matrix = Matrix.CreateTranslation(CameraX, 0, 0);

            // Deferred sorting draws in call order, so later draws cover earlier ones and the
            // layer depths passed below have no effect; tiles are drawn last and sit on top.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone, null, _matrix);

            foreach (var platform in Platforms)
            {
                // Every platform uses the scene's platform texture with its own source rectangle
                // and scale.
                spriteBatch.Draw(_platformTexture2d, platform.Position, platform.SourceRectangle, fadeColor, 0,
                    Vector2.Zero, platform.Scale, SpriteEffects.None, 0);
            }

            foreach (var fogPosition in _fogPosition)
            {
                spriteBatch.Draw(_fogTexture2d, fogPosition, null, fadeColor, 0,
                    Vector2.Zero, .99f, SpriteEffects.None, 0);
            }

            if (PCSprite.Axe.Enable)
            {
                spriteBatch.Draw(PCSprite.Axe.Texture2D, PCSprite.Axe.Position, PCSprite.Axe.SourceRectangle, fadeWhite, PCSprite.Axe.Rotate,
                    Vector2.Zero, PCSprite.Axe.Scale, SpriteEffects.None, 0);
            }

            // During an air attack the separate attack texture is drawn whole and mirrored with
            // the sprite's SpriteEffects; otherwise the sprite-sheet frame is drawn with no
            // effects.
            if (PCSprite.JumpAttack)
            {
                spriteBatch.Draw(_pcAttackTexture2d, PCSprite.Position, null, fadeWhite, 0, Vector2.Zero, PCSprite.Scale, PCSprite.SpriteEffects, .01f);
            }
            else
            {
                spriteBatch.Draw(PCSprite.Texture2D, PCSprite.Position, PCSprite.SourceRectangle, fadeWhite, 0, Vector2.Zero, PCSprite.Scale, SpriteEffects.None, .01f);
            }

            if (!Guide.IsTrialMode)
            {
                if (Boss)
                {
                    if (BossSprite.Lives > 0)
                    {
                        // The boss's red or white damage tint takes the scene alpha, so it fades
                        // with the scene.
                        var tint = BossSprite.Tint;
                        tint.A = fadeWhite.A;
                        spriteBatch.Draw(BossSprite.Texture2D, BossSprite.Position, BossSprite.SourceRectangle, tint, 0, Vector2.Zero, BossSprite.Scale, SpriteEffects.None, 0);
                        spriteBatch.Draw(Rock.Texture2D, Rock.Position, Rock.SourceRectangle, fadeWhite, 0, Vector2.Zero, Rock.Scale, SpriteEffects.None, 0);
                    }
                    else
                    {
                        if (BossWarpSprite.Enable)
                        {
                            // The warp animation is drawn at the boss's position.
                            spriteBatch.Draw(BossWarpSprite.Texture2D, BossSprite.Position, BossWarpSprite.SourceRectangle, fadeWhite, 0, Vector2.Zero, BossWarpSprite.Scale, SpriteEffects.None, 0);
                        }
                    }
                }
                else
                {
                    // The ghost uses its own fade colour, not the scene alpha.
                    spriteBatch.Draw(_ghostTexture2d, _ghostPosition, null, _ghostFade, 0, new Vector2(0, 0), .58f, _ghostSpriteEffect, .01f);

                    // The key colour is read from the game's Key table at NextKey on every draw,
                    // replacing the colour given to the constructor.
                    _keyColor = _game.Key[_game.NextKey];
                    _keyColor.A = fadeWhite.A;

                    if (KeyEnable)
                    {
                        spriteBatch.Draw(_keyTexture2d, _keyPosition, null, _keyColor, 0, Vector2.Zero, .25f, SpriteEffects.None, .02f);
                    }
                }
            }

            Tiles.DrawTiles(spriteBatch, fadeWhite, fadeWhite);

            spriteBatch.End();

            // The HUD is drawn after End with the scene fade colour and the torch row turned on.
            HUDDisplay(spriteBatch, fadeColor, true);
        }
        public bool Enable { get; set; }

        /// <summary>
        /// Adds a column of platforms at x from y1 to y2, one every nextY; nextY must be positive
        /// or the loop never ends.
        /// </summary>
        public void AddObjectsVertical(float scale, int x, int y1, int y2, int nextY)
        {
            AddObjects(scale, x, x, y1, y2, 0, nextY);
        }

        /// <summary>
        /// Adds one scale-1 platform at (x, y): x is both start and end, so the loop stops after
        /// the first add when nextX is positive.
        /// </summary>
        public void AddObjectsHorizontal(int x, int y, int nextX)
        {
            AddObjectsHorizontal(1, y, x, x, nextX);
        }

        /// <summary>
        /// Adds a row at height y from x1 to x2, one every nextX; for example x1 0, x2 200, nextX
        /// 50 gives five platforms at 0, 50, 100, 150 and 200.
        /// </summary>
        public void AddObjectsHorizontal(float scale, int y, int x1, int x2, int nextX)
        {
            AddObjects(scale, x1, x2, y, y, nextX, 0);
        }

        /// <summary>
        /// Walks x and y together and stops when either passes its end, so a step of 0 or less on
        /// both axes never ends; the vertical and horizontal helpers pass 0 for the other axis, so
        /// their own step must be positive.
        /// </summary>
        void AddObjects(float scale, int x1, int x2, int y1, int y2, int nextX, int nextY)
        {
            var x = x1;
            var y = y1;

            while (x <= x2 && y <= y2)
            {
                Platforms.Add(new Sprite(_platformTexture2d, scale, x, y));
                x += nextX;
                y += nextY;
            }
        }

        /// <summary>
        /// Drops PCSprite 2 px whenever nothing is 2 px below and no jump runs. Otherwise the
        /// sprite counts as grounded, and the landing sound plays only on the update that turns
        /// OnGround from false to true. During a jump the else branch runs, so OnGround is set true
        /// then as well.
        /// </summary>
        public void Gravity(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles)
        {
            if (CanMove(PCSprite, Platforms, 0, 2) && !PCSprite.IsJumping)
            {
                PCSprite.Position.Y += 2;
                PCSprite.OnGround = false;
            }
            else
            {
                if (!PCSprite.OnGround)
                {
                    _onGround.Play();
                }

                PCSprite.OnGround = true;
            }
        }

        public void SetNextScene(IScene scene)
        {
        }

        public Song Music { get; set; }
        public Sprite ControlSprite
        {
            get
            {
                return PCSprite;
            }
        }
        /// <summary>
        /// Called after a death and before leaving the scene; the torch position set here also
        /// fixes where the HUD's life row starts.
        /// </summary>
        public void Reset(bool start)
        {
            PCSprite.DeadAnimation.Enable = false;
            PCSprite.Position.X = 300;
            PCSprite.Position.Y = 284;

            CameraX = 0;

            _torch.Position.X = 180;
            _torch.Position.Y = 70;
            _torch.Animation.Begin();

            _goToNextScene = false;
        }
        public bool LevelEdit { get; set; }
        public List<Sprite> Platforms
        {
            get
            {
                return _platforms;
            }
            set
            {
                _platforms = value;
            }
        }
        public bool ShowControls { get; set; }
        public void SetKeyPress()
        {
        }
        public string Name { get; set; }
        public Color TintBG { get; set; }
        public void NewGame()
        {
        }
        public Tiles Tiles { get; set; }

        public bool ShowEquipment { get; set; }

        /// <summary>
        /// Draws in its own batch with no camera matrix: one torch frame per life, 20 px apart from
        /// the torch position, so 3 lives after Reset sit at X 180, 200 and 220. Gold is formatted
        /// with the invariant culture.
        /// </summary>
        public void HUDDisplay(SpriteBatch spriteBatch, Color fadeColor, bool displayTorch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.DrawString(DefaultSpriteFont, HoursMinutesSeconds(TS), DefaultPosition, fadeColor);
            spriteBatch.DrawString(DefaultSpriteFont, "x " + _game.Gold.ToString(System.Globalization.CultureInfo.InvariantCulture), _goldHudPosition, fadeColor);

            if (displayTorch)
            {
                var start = _torch.Position;

                for (var x = 0; x < _game.Lives; x++)
                {
                    spriteBatch.Draw(_torch.Texture2D, start, _torch.SourceRectangle, fadeColor, 0, Vector2.Zero, _torch.Scale, SpriteEffects.None, 0);
                    start.X += 20;
                }
            }

            spriteBatch.Draw(_goldHud.Texture2D, _goldHud.Position, _goldHud.SourceRectangle, fadeColor, 0, Vector2.Zero,
                _goldHud.Scale, SpriteEffects.None, 0);
            spriteBatch.End();
        }

        /// <summary>
        /// Uses the Hours component, which runs 0 to 23, so 1 h 2 min 5 s shows 01:02:05 and 25
        /// hours shows 01:00:00.
        /// </summary>
        string HoursMinutesSeconds(TimeSpan ts)
        {
            return ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        }

        /// <summary>
        /// Elapsed play time, set at the end of each UpdateScene and shown by the HUD.
        /// </summary>
        public TimeSpan TS { get; set; }

        public bool ShowShop { get; set; }

        public int OffsetCamera { get; set; }

        public void SetWarpScene(Warp warp, Song warpMusic)
        {
        }
    }
}
