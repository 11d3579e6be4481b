using System;
using System.Collections.Generic;
using System.Globalization;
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
    /// One level. It fades in, lets the player walk, jump and fight through platforms, tiles and
    /// enemy groups, and fades out to the next scene at x 2700, or to the warp room from a warp
    /// tile.
    /// </summary>
    public class Inside : IScene
    {
        byte Alpha = 0;
        Matrix _matrix;
        Rectangle _warpOffsetCollisionRectangle = new Rectangle(35, 30, 0, 0);
        public bool JumpKeyRelease = true;
        bool _adjustCollisionBox = false;
        public Sprite PCSprite;
        public Sprite Platform;
        public SpriteFont DefaultSpriteFont;
        public Texture2D OutlineTexture2D;
        public Vector2 DefaultPosition = new Vector2(100, 100);
        public SoundEffect Pickup, OnGround, Attack, Axe;
        public Sprite Gold;
        public Sprite TorchNoFire;
        public Enemies EnemiesProjectile;
        public Sprite[] Vent = new Sprite[0];
        public Sprite[] CandleTable = new Sprite[0];
        public Sprite[] BookFrameTable = new Sprite[0];
        public bool WarpScene = false;
        public Storyline Storyline;

        /// <summary>
        /// The bottom of the player's collision box never passes this line: the levels have no
        /// floor row of platforms.
        /// </summary>
        public const int FLOOR = 390;

        /// <summary>
        /// The level ends here: the scene fades out to the next one.
        /// </summary>
        public const int END = 2700;

        IGame _game;
        Gameover _gameover;
        Color _solidColor;
        Texture2D _keyTexture2d;
        Texture2D _bg;
        Texture2D _pcAttackTexture2d;
        Rectangle _titleSafeArea;
        Rectangle _keyCollisionRectangle = new Rectangle();
        List<Sprite> _platforms = new List<Sprite>();
        Sprite _torch;
        Sprite _goldHud;
        Vector2 _goldHudPosition = new Vector2(606, 87);
        SoundEffect _pan;
        Enemies _skeletons, _walkers, _bowArrows;
        Tile _fallingRock;
        double _deadTimer = 0;
        bool _goToNextScene;
        IScene _nextScene;
        Warp _warp;
        Song _warpMusic;

        public Inside(IGame game, GraphicsDevice graphicsDevice, Color tintBG, Gameover gameover, Texture2D key)
            : this(game, graphicsDevice, tintBG, gameover, tintBG, key)
        {
        }

        /// <summary>
        /// The solid colour is the colour the solid tiles fade toward.
        /// </summary>
        public Inside(IGame game, GraphicsDevice graphicsDevice, Color tintBG, Gameover gameover, Color solidColor, Texture2D key)
        {
            _game = game;
            TintBG = tintBG;
            _gameover = gameover;
            _solidColor = solidColor;
            _keyTexture2d = key;
            _titleSafeArea = graphicsDevice.Viewport.TitleSafeArea;

            // A 1x1 white texture, stretched into outlines and rectangles.
            OutlineTexture2D = new Texture2D(graphicsDevice, 1, 1);
            OutlineTexture2D.SetData(new[] { Color.White });
        }

        public void LoadContent(ContentManager content)
        {
            LoadContent(content, new Enemies());
        }

        public void LoadContent(ContentManager content, Enemies enemies)
        {
            LoadContent(content, enemies, new Enemies(), content.Load<SoundEffect>("pan"));
        }

        public void LoadContent(ContentManager content, Enemies enemies, Enemies enemies2, SoundEffect pan)
        {
            LoadContent(content, enemies, enemies2, new Enemies(), pan);
        }

        public void LoadContent(ContentManager content, Enemies enemies, Enemies enemies2, Enemies enemies3, SoundEffect pan)
        {
            LoadContent(content, enemies, enemies2, enemies3, new Enemies(), pan);
        }

        /// <summary>
        /// The groups are skeletons, walkers, spear throwers and bows. The pan sound plays when an
        /// enemy strikes the player.
        /// </summary>
        public void LoadContent(ContentManager content, Enemies enemies, Enemies enemies2, Enemies enemies3, Enemies enemies4, SoundEffect pan)
        {
            _skeletons = enemies;
            _walkers = enemies2;
            EnemiesProjectile = enemies3;
            _bowArrows = enemies4;
            _pan = pan;

            DefaultSpriteFont = content.Load<SpriteFont>("Default");

            // Walk frames are in row 0, jump and attack frames in row 1, death frames in row 2;
            // rows 3 to 5 hold the mirror.
            PCSprite = new Sprite(content, "pc", 3, 6, 3, 0.5f, 3, 5, 3, 5, new Weapon(), 6, 8, pan, content.Load<Texture2D>("axe"));
            _pcAttackTexture2d = content.Load<Texture2D>("pc-attack");
            Platform = new Sprite(content, "tiles", 1f);

            List<int> firstBlock = new List<int>() { 0, 4 };
            List<int> fireBlock = new List<int>() { 6, 7, 8, 9, 10 };
            Tiles = new Tiles(content.Load<Texture2D>("tiles_set"), 4, 3, 11, firstBlock, fireBlock, _warpOffsetCollisionRectangle);
            Tiles.AddAnimation(1, 3, 750);
            Tiles.AddAnimation(6, 10, 750);

            _bg = content.Load<Texture2D>("inside");
            Music = content.Load<Song>("level");
            Pickup = content.Load<SoundEffect>("pickup");
            OnGround = content.Load<SoundEffect>("onground");
            Attack = content.Load<SoundEffect>("attack");
            Axe = content.Load<SoundEffect>("throw");

            var gold = content.Load<Texture2D>("gold");
            Gold = new Sprite(gold, 0.1f, 1500, 370);
            TorchNoFire = new Sprite(content.Load<Texture2D>("torch-no-fire"), 0.25f, 2000, 300);

            _torch = new Sprite(content.Load<Texture2D>("torch"), 2, 2, 4, 0.25f, new Animation(0, 3, 100));
            _goldHud = new Sprite(gold, 0.1f, 560, 90);

            // The 0.25 factor matches the key's drawing scale.
            _keyCollisionRectangle.Width = (int)(_keyTexture2d.Width * .25f);
            _keyCollisionRectangle.Height = (int)(_keyTexture2d.Height * .25f);
        }

        IEnumerable<Enemies> EnemyGroups()
        {
            yield return _skeletons;
            yield return _walkers;
            yield return EnemiesProjectile;
            yield return _bowArrows;
        }

        /// <summary>
        /// Only the walkers carry poison; the other groups swing or throw.
        /// </summary>
        bool HasPoison(Enemies enemies)
        {
            return enemies == _walkers;
        }

        /// <summary>
        /// The rectangle is a struct passed by value, so offsetting it here leaves the caller's
        /// rectangle unchanged.
        /// </summary>
        bool Collision(Rectangle firstCollisionRectangle, Rectangle secondCollisionRectangle, int nextX, int nextY)
        {
            firstCollisionRectangle.Y = firstCollisionRectangle.Y + nextY;
            firstCollisionRectangle.X = firstCollisionRectangle.X + nextX;
            return firstCollisionRectangle.Intersects(secondCollisionRectangle);
        }

        /// <summary>
        /// A broken tile stays solid until it has fully faded to alpha 0.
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

        bool CanMove(Sprite spriteControl, List<Sprite> sprites, int nextX, int nextY)
        {
            foreach (var sprite in sprites)
            {
                // The moving sprite is skipped so that it does not collide with itself.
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

        /// <summary>
        /// Platforms and solid tiles block the way. With the Power Gloves, a movable block in the
        /// way of a walk is pushed by the player's step of 3 instead.
        /// </summary>
        bool CanMove(Sprite spriteControl, int nextX, int nextY)
        {
            if (!CanMove(spriteControl, Platforms, nextX, nextY))
            {
                return false;
            }

            foreach (var tile in Tiles.TilesDraw)
            {
                if (Tiles.SolidTileNumbers.Contains(tile.TileNumber) && Solid(tile) &&
                    Collision(spriteControl.CollisionRectangle, tile.CollisionRectangle, nextX, nextY))
                {
                    if (tile.Movable && _game.Gloves && nextY == 0)
                    {
                        tile.Position.X += Math.Sign(nextX) * 3;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        bool MoveLeft(PlayerIndex playerIndex)
        {
            // A stick push past 0.25 counts as a direction, the same as the D-pad.
            return GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed || GamePad.GetState(playerIndex).ThumbSticks.Left.X <= -.25f;
        }

        bool MoveRight(PlayerIndex playerIndex)
        {
            return GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed || GamePad.GetState(playerIndex).ThumbSticks.Left.X >= .25f;
        }

        public void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls,
            ShowScreen showEquipment, ShowScreen showShop)
        {
            var x = 0;
            var y = 0;

            // While the death animation plays, input is ignored. The sprite is still updated, but
            // with no movement.
            if (!PCSprite.DeadAnimation.Enable)
            {
                UpdateControllers(PCSprite, gameTime, playerIndex, showControls, ref x, ref y, showEquipment, showShop);
            }

            sprite.Update(gameTime, x, y, false, Tiles.TilesDraw);
        }

        void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls, ref int x, ref int y,
            ShowScreen showEquipment, ShowScreen showShop)
        {
            var offsetCollisionRectangle = sprite.GetOffsetCollisionRectangle();

            if (!sprite.AttackAnimation.Enable)
            {
                if (MoveLeft(playerIndex))
                {
                    // The wall check looks 10 pixels ahead although a step moves only 3. This
                    // stops the player short of a platform edge.
                    if (!CanMove(sprite, -10, 0))
                    {
                        x = 0;
                        y = 0;
                    }
                    else
                    {
                        // In mid-air the player keeps going only in the direction already faced.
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

                if (MoveRight(playerIndex))
                {
                    if (!CanMove(sprite, 10, 0))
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

            // Back only raises the exit flag here. The exit dialog clears it.
            if (GamePad.GetState(playerIndex).Buttons.Back == ButtonState.Pressed && !ExitConfirm)
            {
                ExitConfirm = true;
            }

            //  Released keys
            showEquipment.KeyRelease(playerIndex);
            showControls.KeyRelease(playerIndex);
            showShop.KeyRelease(playerIndex);

            //  Jump
            if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Released)
            {
                JumpKeyRelease = true;
            }
            // JumpKeyRelease requires A to be let go between jumps, so holding A does not chain
            // jumps.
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
                EnableAttack(sprite, offsetCollisionRectangle);

                if ((sprite.IsJumping || !sprite.OnGround) && sprite.Moving)
                {
                    if (!sprite.JumpAttack && sprite.JumpAttackRecovery)
                    {
                        sprite.JumpAttackRecovery = false;

                        if (sprite.AttackAnimation.Activate && _game.LightBoots)
                        {
                            sprite.AttackAnimation.Activate = false;
                            sprite.JumpAttack = true;
                            // A jump attack needs Light Boots, once per airborne stretch.
                            sprite.SetOffsetCollisionRectangle(_adjustCollisionBox,
                                offsetCollisionRectangle.X, offsetCollisionRectangle.Y,
                                offsetCollisionRectangle.Width, offsetCollisionRectangle.Height - 10);
                            sprite.SetWeaponCollisionRectangle(-49, 10);
                            Attack.Play();
                        }
                    }
                }

                // An axe is thrown only when none is already in flight and all 3 lives are held.
                if (!sprite.Axe.Enable && (_game.LightBoots || (sprite.OnGround && !sprite.IsJumping)) && _game.Lives == 3 && !sprite.AttackAnimation.Activate)
                {
                    sprite.AttackAnimation.Activate = false;

                    Axe.Play();

                    sprite.Axe.Enable = true;
                    sprite.Axe.Position = sprite.Position;
                    // The axe leaves from the front of the body.
                    sprite.Axe.Position.Y += 35;
                    if (sprite.SpriteEffects == SpriteEffects.None)
                    {
                        sprite.Axe.Position.X += 125;
                    }
                    sprite.Axe.SpriteEffects = sprite.SpriteEffects;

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
            }

            // Releasing X re-arms the attack, so each melee swing needs a fresh press.
            if (GamePad.GetState(playerIndex).Buttons.X == ButtonState.Released)
            {
                sprite.AttackAnimation.Activate = true;
            }

            // The Y button opens equipment only if more than 250 ms have passed since it last did,
            // and the key is not already flagged as pressed.
            if (GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Pressed && !ShowEquipment && showEquipment.FrameTime > 250 && !showEquipment.KeyPressed)
            {
                ShowEquipment = true;
                showEquipment.FrameTime = 0;
                showEquipment.KeyPress(true);
            }

            // B opens the shop under the same guard.
            if (GamePad.GetState(playerIndex).Buttons.B == ButtonState.Pressed && !ShowShop && showShop.FrameTime > 250 && !showShop.KeyPressed)
            {
                ShowShop = true;
                showShop.FrameTime = 0;
                showShop.KeyPress(true);
            }

            // The idle branch needs the stick at exactly zero on both axes.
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

            // Start opens the controls screen under the same 250 ms guard. It is also blocked
            // while the shop key is held.
            if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed && !ShowControls && showControls.FrameTime > 250 &&
                !showControls.KeyPressed && !showShop.KeyPressed)
            {
                ShowControls = true;
                showControls.FrameTime = 0;
                showControls.KeyPress(true);
            }
        }

        void EnableAttack(Sprite sprite, Rectangle offsetCollisionRectangle)
        {
            // A ground attack starts only when none is running, the button has been re-armed, and
            // the player is on the ground.
            if (!sprite.AttackAnimation.Enable && sprite.AttackAnimation.Activate && !sprite.IsJumping && sprite.OnGround)
            {
                sprite.Attack();
                sprite.AttackAnimation.Activate = false;
                sprite.SetOffsetCollisionRectangle(_adjustCollisionBox,
                    offsetCollisionRectangle.X, offsetCollisionRectangle.Y,
                    offsetCollisionRectangle.Width, offsetCollisionRectangle.Height - 10);
                sprite.SetWeaponCollisionRectangle(-39, 0);
                sprite.SetStartAttackFrame();
                Attack.Play();
            }
        }

        public void EnableJump(Sprite sprite)
        {
            if (sprite.IsJumping)
            {
                // The jump angle grows by 3 degrees per update up to 90, so a jump lasts 30
                // updates. Each update lifts the sprite by sin(angle) times JumpDistance.
                sprite.JumpAngle += 3;
                if (sprite.JumpAngle <= 90)
                {
                    var jumpDistance = (float)Math.Sin(MathHelper.ToRadians(sprite.JumpAngle)) * sprite.JumpDistance;
                    // A platform or a solid tile in the way of the next rise ends the jump early.
                    if (!CanMove(sprite, 0, (int)-jumpDistance))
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

        void MoveLeft(Sprite sprite, ref Rectangle offsetCollisionRectangle, ref int x)
        {
            sprite.Move();
            x = x - 3;
            sprite.SetOffsetCollisionRectangle(_adjustCollisionBox, offsetCollisionRectangle.X - 5, offsetCollisionRectangle.Y, offsetCollisionRectangle.Width, offsetCollisionRectangle.Height);
            sprite.StartWalkFrame(!sprite.GetReverse());
            sprite.Reverse(true);
        }

        void MoveRight(Sprite sprite, ref Rectangle offsetCollisionRectangle, ref int x)
        {
            sprite.Move();
            x = x + 3;
            sprite.SetOffsetCollisionRectangle(_adjustCollisionBox, offsetCollisionRectangle.X + 5, offsetCollisionRectangle.Y, offsetCollisionRectangle.Width, offsetCollisionRectangle.Height);
            sprite.StartWalkFrame(sprite.GetReverse());
            sprite.Reverse(false);
        }

        /// <summary>
        /// Alpha steps down by 5 per update. At 0 the player goes to the warp room when a warp
        /// tile was touched, otherwise on to the next scene, whose name fades in.
        /// </summary>
        void GoToNextScene(GameTime gameTime)
        {
            Alpha = (byte)MathHelper.Clamp(Alpha - 5, 0, 255);

            if (Alpha == 0)
            {
                if (WarpScene)
                {
                    // With NextKey even the warp room offers the next key; with it odd the boss
                    // waits there, and the key comes from a key-carrying enemy.
                    _warp.Inside = this;
                    _warp.Boss = _game.NextKey % 2 == 1;
                    _warp.KeyEnable = _game.NextKey % 2 == 0;
                    _warp.Reset(false);
                    _game.SetScene(_warp);
                    MediaPlayer.Play(_warpMusic);
                }
                else
                {
                    _game.SetScene(_nextScene);
                    _nextScene.Reset(false);
                    MediaPlayer.Play(_nextScene.Music);
                    _game.StartFadeAnimation(gameTime);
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

            // The scene fades in while the player is left of the level's end. Reaching it, or
            // touching a warp tile below, latches the switch. From then on Alpha only falls.
            if (PCSprite.Position.X < END && !_goToNextScene)
            {
                Alpha = (byte)MathHelper.Clamp(Alpha + 5, 0, 255);
            }
            else
            {
                _goToNextScene = true;
            }

            PCSprite.Axe.Rotate = (PCSprite.Axe.Rotate + .15f) % 360;

            if (PCSprite.Axe.Enable)
            {
                // The axe is dropped once it is more than 350 pixels left or 450 pixels right of
                // the player. It travels 4 pixels per update, and 4 up or down when aimed.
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

            if (_fallingRock != null)
            {
                _fallingRock.Update(PCSprite, gameTime, Tile.Action.Fall, _titleSafeArea);
            }

            if (PCSprite.DeadAnimation.Enable)
            {
                _deadTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                PCSprite.UpdateAnimation(gameTime, 0, 0, false, Tiles.TilesDraw);
                // After 2000 ms of death animation the level restarts. The game over scene
                // follows only when no lives remain.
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
                UpdateEnemies(gameTime);
                UpdatePickups();
            }

            _torch.Move();
            _torch.Update(gameTime, 0, 0, false, Tiles.TilesDraw);
            foreach (var candleTable in CandleTable)
            {
                candleTable.Move();
                candleTable.Update(gameTime, 0, 0, false, Tiles.TilesDraw);
            }
            Tiles.UpdateAnimation(gameTime);
            Tiles.TilesDraw.ForEach(x => x.Update(gameTime));
            UpdateCamera(PCSprite);

            //  Warp to the warp room
            foreach (var tileWarp in Tiles.TilesDraw)
            {
                if (Tiles.WarpTileNumbers.Contains(tileWarp.TileNumber))
                {
                    var warpRectangle = tileWarp.CollisionRectangle;
                    // Only the first 50 pixels of a warp tile trigger the warp.
                    warpRectangle.Width = 50;
                    if (warpRectangle.Intersects(PCSprite.CollisionRectangle) && _warp != null)
                    {
                        WarpScene = true;
                        _goToNextScene = true;
                    }
                }
            }

            // The timer counts from the game's start time, not from this scene's start.
            TS = TimeSpan.FromMilliseconds(gameTime.TotalGameTime.TotalMilliseconds - _game.StartTime);
        }

        /// <summary>
        /// Moves every group, lets the player's weapon and axe strike them, and then checks what
        /// strikes the player: spears, live enemies, the skeletons' rotating weapons, the walkers'
        /// released poison and the falling rock.
        /// </summary>
        void UpdateEnemies(GameTime gameTime)
        {
            var hit = false;

            foreach (var enemies in EnemyGroups())
            {
                enemies.Update(gameTime, HasPoison(enemies), PCSprite, Tiles.TilesDraw, _keyCollisionRectangle, _game, Pickup);

                if (PCSprite.AttackAnimation.Enable || PCSprite.JumpAttack)
                {
                    enemies.CheckAttackCollision(PCSprite);
                }

                if (PCSprite.Axe.Enable)
                {
                    enemies.CheckAxeCollision(PCSprite);
                }

                hit |= enemies.CheckCollision(PCSprite);

                foreach (var enemy in enemies.Sprites)
                {
                    if (!enemy.DeadAnimation.Enable && enemy.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
                    {
                        hit = true;
                    }

                    if (enemies == _skeletons && !enemy.DeadAnimation.Enable && enemy.RotationalWeapon.Active &&
                        enemy.RotationalWeapon.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
                    {
                        hit = true;
                    }

                    if (HasPoison(enemies) && enemy.Poison.Active && enemy.Poison.SetPosition &&
                        enemy.Poison.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
                    {
                        hit = true;
                    }
                }
            }

            if (_fallingRock != null && _fallingRock.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
            {
                hit = true;
            }

            if (hit)
            {
                _pan.Play();
                StartDeathAnimation();
            }
        }

        /// <summary>
        /// The level's gold, in the full version only, and the unlit torch, lit with the Matches
        /// for a life back.
        /// </summary>
        void UpdatePickups()
        {
            if (!Guide.IsTrialMode && !Gold.Obtained && Gold.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
            {
                Gold.Obtained = true;
                _game.Gold += 100;
                Pickup.Play();
            }

            if (TorchNoFire.Enable && !TorchNoFire.Obtained && _game.Matches &&
                TorchNoFire.CollisionRectangle.Intersects(PCSprite.CollisionRectangle))
            {
                TorchNoFire.Obtained = true;
                _game.Lives = MathHelper.Clamp(_game.Lives + 1, 0, 3);
                Pickup.Play();
            }
        }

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
            // Lives stay within 0 to 3. With Cheat set the subtraction is 0, so the death
            // animation still plays but no life is lost.
            _game.Lives = MathHelper.Clamp(_game.Lives - (_game.Cheat ? 0 : 1), 0, 3);
        }

        void UpdateCamera(Sprite sprite)
        {
            if (!LevelEdit)
            {
                // The camera starts following once the player passes 400 and keeps them at screen
                // x 400.
                if (sprite.Position.X > 400)
                {
                    OffsetCamera = -(int)(sprite.Position.X - 400);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea)
        {
            Color fadeColor = Color.White;
            fadeColor.A = Alpha;
            Color fadeBackgroundColor = TintBG;
            fadeBackgroundColor.A = Alpha;
            Color fadeSolidColor = _solidColor;
            fadeSolidColor.A = Alpha;

            _matrix = Matrix.CreateTranslation(OffsetCamera, 0, 0);

            // Non-premultiplied blending makes the alpha in each tint color fade the sprites.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone, null, _matrix);

            // The depth buffer keeps what is drawn at a lower layer depth in front, so the
            // background and the scenery sprites go at depth 1, behind the player and the enemies.
            spriteBatch.Draw(_bg, new Rectangle(0, 0, 2945, 480), null, fadeBackgroundColor, 0, Vector2.Zero, SpriteEffects.None, 1);

            foreach (var platform in Platforms)
            {
                spriteBatch.Draw(platform.Texture2D, platform.Position, platform.SourceRectangle, fadeColor, 0,
                    Vector2.Zero, platform.Scale, SpriteEffects.None, 0);
            }

            foreach (var sprite in Vent)
            {
                DrawSprite(spriteBatch, sprite, fadeColor);
            }

            foreach (var sprite in BookFrameTable)
            {
                DrawSprite(spriteBatch, sprite, fadeColor);
            }

            foreach (var sprite in CandleTable)
            {
                DrawSprite(spriteBatch, sprite, fadeColor);
            }

            if (!Guide.IsTrialMode && !Gold.Obtained)
            {
                DrawSprite(spriteBatch, Gold, fadeColor);
            }

            if (TorchNoFire.Enable && !TorchNoFire.Obtained)
            {
                DrawSprite(spriteBatch, TorchNoFire, fadeColor);
            }

            foreach (var enemies in EnemyGroups())
            {
                enemies.Draw(spriteBatch, fadeColor, HasPoison(enemies), OffsetCamera, _game, _keyTexture2d, Gold.Texture2D, true);
            }

            if (_fallingRock != null)
            {
                _fallingRock.Draw(Tiles.TilesSet, spriteBatch, fadeColor, 0);
            }

            if (PCSprite.Axe.Enable)
            {
                spriteBatch.Draw(PCSprite.Axe.Texture2D, PCSprite.Axe.Position, PCSprite.Axe.SourceRectangle, fadeColor, PCSprite.Axe.Rotate,
                    Vector2.Zero, PCSprite.Axe.Scale, SpriteEffects.None, 0);
            }

            if (PCSprite.JumpAttack)
            {
                spriteBatch.Draw(_pcAttackTexture2d, PCSprite.Position, null, fadeColor, 0, Vector2.Zero, PCSprite.Scale, PCSprite.SpriteEffects, .01f);
            }
            else
            {
                spriteBatch.Draw(PCSprite.Texture2D, PCSprite.Position, PCSprite.SourceRectangle, fadeColor, 0, Vector2.Zero, PCSprite.Scale, SpriteEffects.None, .01f);
            }

            Tiles.DrawTiles(spriteBatch, fadeSolidColor, fadeColor);

            if (LevelEdit)
            {
                Tiles.DrawCurrentTile(spriteBatch, fadeColor);
            }

            spriteBatch.End();

            // The HUD uses its own batch without the camera matrix, so it stays fixed on screen.
            HUDDisplay(spriteBatch, fadeColor, true);
        }

        void DrawSprite(SpriteBatch spriteBatch, Sprite sprite, Color fadeColor)
        {
            spriteBatch.Draw(sprite.Texture2D, sprite.Position, sprite.SourceRectangle, fadeColor, 0, Vector2.Zero, sprite.Scale, SpriteEffects.None, 1);
        }

        public bool Enable { get; set; }

        public void AddObjectsVertical(float scale, int x, int y1, int y2, int nextY)
        {
            AddObjects(scale, x, x, y1, y2, 0, nextY);
        }

        public void AddObjectsHorizontal(int x, int y, int nextX)
        {
            AddObjectsHorizontal(1, y, x, x, nextX);
        }

        public void AddObjectsHorizontal(float scale, int y, int x1, int x2, int nextX)
        {
            AddObjects(scale, x1, x2, y, y, nextX, 0);
        }

        void AddObjects(float scale, int x1, int x2, int y1, int y2, int nextX, int nextY)
        {
            var x = x1;
            var y = y1;

            // Platforms are placed at each step from the first coordinate to the second,
            // inclusive.
            while (x <= x2 && y <= y2)
            {
                Platforms.Add(new Sprite(Platform.Texture2D, scale, x, y));
                x += nextX;
                y += nextY;
            }
        }

        /// <summary>
        /// One solid block. A movable one can be pushed with the Power Gloves and goes back to
        /// where it started on Reset.
        /// </summary>
        public void AddBlockTile(int x, int y, bool movable)
        {
            Tiles.Reset();
            Tiles.Position.X = x;
            Tiles.Position.Y = y;
            Tiles.AddTile(movable);
        }

        /// <summary>
        /// Each line "X:&lt;x&gt; Y:&lt;y&gt;" places the current tile there.
        /// </summary>
        public void ConstructTiles(string setupTiles)
        {
            foreach (var line in setupTiles.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var position = line.Split(' ');
                Tiles.Position.X = float.Parse(position[0].Substring(2), CultureInfo.InvariantCulture);
                Tiles.Position.Y = float.Parse(position[1].Substring(2), CultureInfo.InvariantCulture);
                Tiles.AddTile();
            }
        }

        /// <summary>
        /// One falling rock, the rock tile, dropped from (1000, 0).
        /// </summary>
        public void EnableFallingRocks()
        {
            var rockTile = 5;
            var sourceRectangle = new Rectangle(0, 0, Tiles.TilesSet.Width / 4, Tiles.TilesSet.Height / 3);
            sourceRectangle.X = rockTile % 4 * sourceRectangle.Width;
            sourceRectangle.Y = rockTile / 4 * sourceRectangle.Height;
            _fallingRock = new Tile(sourceRectangle, new Vector2(1000, 0), rockTile, Color.White, Tile.Action.Fall);
        }

        public void Gravity(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles)
        {
            // Gravity pulls 2 pixels per update when nothing is below and no jump is rising. The
            // pull stops at the floor line. The landing sound plays only when the player goes
            // from airborne to grounded.
            var fall = Math.Min(2, FLOOR - PCSprite.CollisionRectangle.Bottom);
            if (fall > 0 && CanMove(PCSprite, 0, fall) && !PCSprite.IsJumping)
            {
                PCSprite.Position.Y += fall;
                PCSprite.OnGround = false;
            }
            else
            {
                if (!PCSprite.OnGround)
                {
                    OnGround.Play();
                }

                PCSprite.OnGround = true;
            }
        }

        public void SetNextScene(IScene scene)
        {
            _nextScene = scene;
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
        /// This puts the player, the enemies, the movable blocks and the rock back at their start,
        /// returns the camera to the left edge and fades the level in again. With start set the
        /// platforms are cleared first and the side walls laid.
        /// </summary>
        public void Reset(bool start)
        {
            if (start)
            {
                Platforms.Clear();
                AddObjectsVertical(1f, 40, 0, 390, 120);
                AddObjectsVertical(1f, 2830, 0, 390, 120);
            }

            PCSprite.Alive();
            PCSprite.Position.X = 300;
            PCSprite.Position.Y = 284;
            PCSprite.Reverse(false);
            PCSprite.Stop();
            PCSprite.EndJump();
            PCSprite.AttackAnimation.End();
            PCSprite.JumpAttack = false;
            PCSprite.Axe.Enable = false;

            OffsetCamera = 0;
            Alpha = 0;
            _goToNextScene = false;
            WarpScene = false;
            _deadTimer = 0;

            foreach (var enemies in EnemyGroups())
            {
                enemies.InitialPositions(HasPoison(enemies));
            }

            foreach (var tile in Tiles.TilesDraw)
            {
                if (tile.Movable)
                {
                    tile.Position = tile.StartPosition;
                }
            }

            if (_fallingRock != null)
            {
                _fallingRock.Position = new Vector2(1000, 0);
            }

            foreach (var candleTable in CandleTable)
            {
                candleTable.Animation.Begin();
            }

            _torch.Position.X = 180;
            _torch.Position.Y = 70;
            _torch.Animation.Begin();
        }

        /// <summary>
        /// A room made from its number: the same number always gives the same four platforms.
        /// </summary>
        public void Reset(int level)
        {
            Reset(true);

            var random = new Random(level);
            for (var i = 0; i < 4; i++)
            {
                AddObjectsHorizontal(random.Next(500, 2501), random.Next(340, 371), 155);
            }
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
        public bool ExitConfirm { get; set; }
        public bool ShowControls { get; set; }

        /// <summary>
        /// The A press that cancelled the exit dialog must not make the player jump.
        /// </summary>
        public void SetKeyPress()
        {
            JumpKeyRelease = false;
        }
        public string Name { get; set; }
        public Color TintBG { get; set; }

        /// <summary>
        /// A new game has no keys, no gold and three lives. Items already held stay.
        /// </summary>
        public void NewGame()
        {
            Array.Clear(_game.Keys, 0, _game.Keys.Length);
            _game.NextKey = 0;
            _game.Gold = 0;
            _game.Lives = 3;
        }
        public Tiles Tiles { get; set; }

        public bool ShowEquipment { get; set; }

        public void HUDDisplay(SpriteBatch spriteBatch, Color fadeColor, bool displayTorch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // Only the timer, the gold and the torches fade with the scene.
            spriteBatch.DrawString(DefaultSpriteFont, HoursMinutesSeconds(TS), DefaultPosition, fadeColor);
            spriteBatch.DrawString(DefaultSpriteFont, "x " + _game.Gold.ToString(CultureInfo.InvariantCulture), _goldHudPosition, fadeColor);

            if (displayTorch)
            {
                var start = _torch.Position;

                // One torch is drawn per life, 20 pixels apart.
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

        string HoursMinutesSeconds(TimeSpan ts)
        {
            return ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        }

        public TimeSpan TS { get; set; }

        public bool ShowShop { get; set; }

        public int OffsetCamera { get; set; }

        public void SetWarpScene(Warp warp, Song warpMusic)
        {
            _warp = warp;
            _warpMusic = warpMusic;
        }
    }
}
