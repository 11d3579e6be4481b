/*
 * Keeps a group of enemies that share one sprite setup. The constructors store texture, frame,
 * scale and sound settings, and the AddEnemy overloads use them to build Enemy instances in the
 * public Sprites list. Every other method loops over that list. Update moves the enemies and
 * handles key and gold pickups, the Check methods test the player's body, weapon and axe against
 * enemies and their spears, and Draw renders each enemy with its drops and either its poison or
 * its rotational weapon. The last three methods change only the most recently added enemy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace IronAxe.Objects
{
    public class Enemies
    {
        private ContentManager _content;
        private string _textureName;
        public Texture2D Texture2D;
        private int _dimensionsX;
        private int _dimensionsY;
        private int _frames;
        private float _scale;
        private int _startDeadFrame;
        private int _endDeadFrame;
        private float _positionY;
        private SoundEffect _pan;
        private int _spearFrame;
        /// <summary>
        /// When true, CheckCollision never reports a spear hit and CheckAttackCollision does
        /// nothing, but CheckAxeCollision still kills enemies.
        /// </summary>
        private bool _animateOnly;
        public List<Enemy> Sprites = new List<Enemy>();
        /// <summary>
        /// Starts as an empty list and is replaced only by the constructors that take platforms, so
        /// enemies built otherwise get no platforms.
        /// </summary>
        private List<Sprite> _platforms = new List<Sprite>();
        /// <summary>
        /// Seeded from the clock ticks cast to int and used only to roll gold amounts in Update.
        /// </summary>
        private Random _random = new Random((int)DateTime.Now.Ticks);
        /// <summary>
        /// The negative Y origin pushes the drawn key below the enemy position: at scale 0.25 the
        /// texture's top-left lands 350 × 0.25 = 87.5 pixels lower.
        /// </summary>
        private Vector2 _keyOrigin = new Vector2(0,-350);
        /// <summary>
        /// Same offset idea for gold: at scale 0.1 the texture's top-left lands 850 × 0.1 = 85
        /// pixels below the enemy position.
        /// </summary>
        private Vector2 _goldOrigin = new Vector2(0, -850);

        public Enemies() { }

        /// <summary>
        /// Each longer overload chains to the next shorter one and then sets its one extra field,
        /// so the base fields are always assigned first. Fields an overload does not take keep
        /// their defaults: null pan or texture, and spear frame 0.
        /// </summary>
        public Enemies(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startDeadFrame, int endDeadFrame, float positionY
            , List<Sprite> platforms, Texture2D texture2d, SoundEffect pan, int spearFrame, bool animateOnly)
            : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startDeadFrame, endDeadFrame, positionY, platforms, texture2d, pan, spearFrame)
        {
            _animateOnly = animateOnly;
        }

        public Enemies(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startDeadFrame, int endDeadFrame, float positionY
            , List<Sprite> platforms, Texture2D texture2d, SoundEffect pan, int spearFrame)
            : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startDeadFrame, endDeadFrame, positionY, platforms, texture2d, pan)
        {
            _spearFrame = spearFrame;
        }

        public Enemies(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startDeadFrame, int endDeadFrame, float positionY
            , List<Sprite> platforms, Texture2D texture2d, SoundEffect pan)
            : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startDeadFrame, endDeadFrame, positionY, platforms, texture2d)
        {
            _pan = pan;
        }

        public Enemies(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startDeadFrame, int endDeadFrame, float positionY
            , List<Sprite> platforms, Texture2D texture2d)
            : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startDeadFrame, endDeadFrame, positionY, platforms)
        {
            Texture2D = texture2d;
        }

        public Enemies(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startDeadFrame, int endDeadFrame, float positionY
            , List<Sprite> platforms)
            : this(content, textureName, dimensionsX, dimensionsY, frames, scale, startDeadFrame, endDeadFrame, positionY)
        {
            _platforms = platforms;
        }

        public Enemies(ContentManager content, string textureName, int dimensionsX, int dimensionsY, int frames, float scale, int startDeadFrame, int endDeadFrame, float positionY)
        {
            _content = content;
            _textureName = textureName;
            _dimensionsX = dimensionsX;
            _dimensionsY = dimensionsY;
            _frames = frames;
            _scale = scale;
            _startDeadFrame = startDeadFrame;
            _endDeadFrame = endDeadFrame;
            _positionY = positionY;
        }

        /// <summary>
        /// Puts every enemy back at its StartPosition and revives it. With poison, it rearms the
        /// poison, clears its timer and has its position set again. Without poison, it turns the
        /// poison off.
        /// </summary>
        public void InitialPositions(bool poison)
        {
            foreach (var enemy in Sprites)
            {
                enemy.Position = enemy.StartPosition;
                enemy.Alive();

                if (poison)
                {
                    enemy.Poison.SetPosition = false;
                    enemy.Poison.Active = true;
                    enemy.Poison.SetTimer = 0;
                }
                else { enemy.Poison.Active = false; }
            }
        }

        /// <summary>
        /// These two overloads use the texture already held and pass _spearFrame. This Enemy
        /// constructor gets no content manager, texture name or pan sound.
        /// </summary>
        public void AddEnemy(float positionX, SpriteEffects spriteEffects)
        {
            Sprites.Add(new Enemy(Texture2D, _dimensionsX, _dimensionsY, _frames, _scale, new Vector2(positionX, _positionY), _startDeadFrame, _endDeadFrame, _platforms, spriteEffects, _spearFrame));
        }

        public void AddEnemy(float positionX, float positionY, SpriteEffects spriteEffects)
        {
            Sprites.Add(new Enemy(Texture2D, _dimensionsX, _dimensionsY, _frames, _scale, new Vector2(positionX, positionY), _startDeadFrame, _endDeadFrame, _platforms, spriteEffects, _spearFrame));
        }

        /// <summary>
        /// These two overloads take a start and an end X at the same Y and call the Enemy
        /// constructor that also gets the content manager, texture name and pan sound. They do not
        /// pass _spearFrame.
        /// </summary>
        public void AddEnemy(float startPositionX, float endPositionX)
        {
            Sprites.Add(new Enemy(_content, _textureName, _dimensionsX, _dimensionsY, _frames, _scale, new Vector2(startPositionX, _positionY), new Vector2(endPositionX, _positionY), _startDeadFrame, _endDeadFrame, _platforms, Texture2D, _pan));
        }

        public void AddEnemy(float startPositionX, float endPositionX, float positionY)
        {
            Sprites.Add(new Enemy(_content, _textureName, _dimensionsX, _dimensionsY, _frames, _scale, new Vector2(startPositionX, positionY), new Vector2(endPositionX, positionY), _startDeadFrame, _endDeadFrame, _platforms, Texture2D, _pan));
        }

        /// <summary>
        /// Stops the spear of every dead enemy it reaches, then returns true on the first live
        /// spear touching a living player. Because it returns at once, enemies after that one skip
        /// the spear stop on this call.
        /// </summary>
        public bool CheckCollision(Sprite spriteControl)
        {
            foreach (var enemy in Sprites)
            {
                if (enemy.DeadAnimation.Enable) enemy.Spear.Stop();
                
                if (!spriteControl.DeadAnimation.Enable && enemy.Spear.Enable && !_animateOnly)
                {
                    var spearRectangle = enemy.Spear.CollisionRectangle;

                    if (spriteControl.CollisionRectangle.Intersects(spearRectangle))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The same weapon rectangle is tested against every enemy. A body hit kills the enemy,
        /// giving it the group's pan sound if it has none. A hit on a spear only stops the spear.
        /// </summary>
        public void CheckAttackCollision(Sprite spriteControl)
        {
            foreach (var enemy in Sprites)
            {
                if (!_animateOnly)
                {
                    var controlRectangle = spriteControl.Weapon.CollisionRectangle;

                    if (controlRectangle.Intersects(enemy.CollisionRectangle))
                    {
                        if (enemy.Pan == null) enemy.Pan = _pan;
                        enemy.Dead();
                    }

                    if (enemy.Spear.Enable)
                    {
                        var enemySpearRectangle = enemy.Spear.CollisionRectangle;

                        if (controlRectangle.Intersects(enemySpearRectangle))
                        {
                            enemy.Spear.Stop();
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Unlike the weapon check, this ignores _animateOnly.
        /// </summary>
        public void CheckAxeCollision(Sprite spriteControl)
        {
            foreach (var enemy in Sprites)
            {
                var controlRectangle = spriteControl.Axe.CollisionRectangle;
                // Grows the axe box 30 pixels upward while keeping its bottom edge fixed. For
                // example, Y 200 with Height 40 becomes Y 170 with Height 70, still ending at 240.
                controlRectangle.Y = controlRectangle.Y - 30;
                controlRectangle.Height = controlRectangle.Height + 30;

                if (controlRectangle.Intersects(enemy.CollisionRectangle))
                {
                    if (enemy.Pan == null) enemy.Pan = _pan;
                    enemy.Dead();
                }
            }
        }

        /// <summary>
        /// Gives every enemy the player's current frame time so their animation keeps the same
        /// pace.
        /// </summary>
        public void SetFrameTime(Sprite spriteControl)
        {
            foreach (var enemy in Sprites)
            {
                enemy.SetFrameTime(spriteControl.GetFrameTime());
            }
        }

        /// <summary>
        /// Advances animation only, with fixed arguments for every enemy. It does not move them or
        /// run their weapons.
        /// </summary>
        public void UpdateAnimation(GameTime gameTime, List<Tile> tiles)
        {
            foreach (var enemy in Sprites)
            {
                enemy.UpdateAnimation(gameTime, 0, 0, true, tiles);
            }
        }

        /// <summary>
        /// keyCollisionRectangle is a struct passed by value, so moving it here changes only this
        /// local copy. The caller's size is kept while the copy is moved to each enemy in turn.
        /// </summary>
        public void Update(GameTime gameTime, bool poison, Sprite controlSprite, List<Tile> tiles, Rectangle keyCollisionRectangle, IGame game, SoundEffect pickup)
        {
            foreach (var enemy in Sprites)
            {
                keyCollisionRectangle.X = (int)enemy.Position.X;
                // Places the key box 50 pixels below the enemy position.
                keyCollisionRectangle.Y = (int)enemy.Position.Y + 50;

                // A key can be picked up only while NextKey is odd. Taking one sets Keys at that
                // index and makes NextKey even, so no other enemy's key can be taken until NextKey
                // is odd again.
                if (game.NextKey % 2 == 1 && enemy.DeadAnimation.Enable && enemy.Key)
                {
                    if (controlSprite.CollisionRectangle.Intersects(keyCollisionRectangle))
                    {
                        game.Keys[game.NextKey++] = true;
                        enemy.Key = false;
                    }
                }

                // Gold drops from dead enemies only outside trial mode and can be collected once
                // per enemy.
                if (enemy.DeadAnimation.Enable && enemy.Gold && !Guide.IsTrialMode)
                {
                    if (controlSprite.CollisionRectangle.Intersects(enemy.CollisionRectangle))
                    {
                        enemy.Gold = false;
                        // Next(10, 50) excludes its upper bound, so each pickup adds 10 to 49
                        // gold.
                        game.Gold += _random.Next(10,50);
                        pickup.Play();
                    }
                }

                // The offset collision rectangle is set before Move and Update, so those calls and
                // later collision checks use the adjusted box.
                enemy.SetOffsetCollisionRectangle(true, 20, 0, -40, 0);
                enemy.Move();
                enemy.Update(gameTime, true, tiles);
                
                // The poison flag decides which attack runs: poison (update plus animation) or the
                // rotational weapon, never both.
                if (poison)
                {
                    enemy.Poison.Update(gameTime, enemy, controlSprite);
                    enemy.Poison.UpdateAnimation(gameTime, 0, 0, true, tiles);
                }
                else
                {
                    enemy.RotationalWeapon.Update(gameTime, enemy, controlSprite);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Color fadeColor, bool poison, int offsetCamera, IGame game, Texture2D keyTexture2d, Texture2D goldTexture2d, bool gold)
        {
            foreach (var enemy in Sprites)
            {
                // Uses the same odd-NextKey rule as Update, so the key is drawn only while it can
                // be picked up.
                if (game.NextKey % 2 == 1 && enemy.DeadAnimation.Enable && enemy.Key)
                {
                    // The key takes its tint from game.Key at the current NextKey, the same index
                    // Update will mark as collected, with alpha copied from fadeColor so it fades
                    // along with everything else.
                    Color foreGroundColor = game.Key[game.NextKey];
                    foreGroundColor.A = fadeColor.A;
                    // The key is flipped opposite to the enemy's facing.
                    spriteBatch.Draw(keyTexture2d, enemy.Position, null, foreGroundColor, 0f, _keyOrigin, 0.25f, enemy.SpriteEffects == SpriteEffects.FlipHorizontally ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0.01f);
                }

                // The gold parameter controls only drawing. Update can still collect gold when
                // this flag is false.
                if (gold)
                {
                    if (enemy.DeadAnimation.Enable && enemy.Gold && !Guide.IsTrialMode)
                    {
                        spriteBatch.Draw(goldTexture2d, enemy.Position, null, fadeColor, 0f, _goldOrigin, 0.1f, SpriteEffects.None, 0.01f);
                    }
                }

                // Layer depths are key and gold 0.01, enemy 0.02 and poison 0. Their drawn order
                // depends on the sort mode of the caller's Begin.
                spriteBatch.Draw(enemy.Texture2D, position: enemy.Position, sourceRectangle: enemy.SourceRectangle, color: fadeColor, rotation: 0f,
                    origin: Vector2.Zero, scale: enemy.Scale, effects: enemy.SpriteEffects, layerDepth: 0.02f);

                enemy.DrawSpear(spriteBatch, fadeColor, 0f);

                // Mirrors Update: draw the poison when it is active, otherwise the rotational
                // weapon.
                if (poison)
                {
                    if (enemy.Poison.Active)
                    {
                        spriteBatch.Draw(enemy.Poison.Texture2D, position: enemy.Poison.Position, sourceRectangle: enemy.Poison.SourceRectangle, color: fadeColor, rotation: 0f,
                            origin: Vector2.Zero, scale: enemy.Poison.Scale, effects: SpriteEffects.None, layerDepth: 0f);
                    }

                }
                else
                {
                    enemy.RotationalWeapon.Draw(spriteBatch, fadeColor, 0f, enemy);
                }

            }
        }

        /// <summary>
        /// Writes the last added enemy's position to the debug output. Does nothing when the list
        /// is empty.
        /// </summary>
        public void DebugLastEnemyPosition()
        {
            if (Sprites.Count > 0)
            {
                var enemy = Sprites.Last();
                Debug.WriteLine(string.Format("X: {0} Y: {1}", enemy.Position.X, enemy.Position.Y));
            }
        }

        /// <summary>
        /// Shifts the last added enemy by the given step. Does nothing when the list is empty.
        /// </summary>
        public void SetLastEnemyStepPosition(float nextX, float nextY)
        {
            if (Sprites.Count > 0)
            {
                var enemy = Sprites.Last();
                enemy.Position.X += nextX;
                enemy.Position.Y += nextY;
            }
        }

        /// <summary>
        /// Sets the last added enemy to an absolute position. StartPosition is not changed, so
        /// InitialPositions undoes this.
        /// </summary>
        public void SetLastEnemyPosition(float x, float y)
        {
            if (Sprites.Count > 0)
            {
                var enemy = Sprites.Last();
                enemy.Position.X = x;
                enemy.Position.Y = y;
            }
        }
    }
}
