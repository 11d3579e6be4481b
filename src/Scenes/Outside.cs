/*
 * Final scene. It walks an NPC away while fading it and the background together, shows the
 * completion time and gold, and then invites a new game. LoadContent loads the music, background,
 * both sprites and the font, then calls Reset. UpdateScene moves the NPC, lowers its alpha once it
 * is past a point, and records the elapsed time on its first run. Draw picks the message by that
 * alpha. Pressing Start switches to the scene given through SetNextScene and plays that scene's
 * music. Many interface members here are empty or only store a value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using IronAxe.Animations;
using IronAxe.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace IronAxe.Scenes
{
    class Outside : IScene
    {
        private GraphicsDevice _graphicsDevice;
        private Texture2D _bg;
        public Sprite NPCSprite;
        /// <summary>
        /// Top-left point where both messages are drawn.
        /// </summary>
        private Vector2 Position = new Vector2(300, 200);

        public SpriteFont DefaultSpriteFont;

        private List<Sprite> _platforms = new List<Sprite>();

        private Color _tintBG = Color.White;

        public Sprite PCSprite;
        public string _bgTextureName;

        private IGame _game;

        private IScene _nextScene;

        private bool _endGameSet = false;

        private TimeSpan _ts;

        private IScene _previousScene;

        private IScene _resetNextScene;

        public Outside(IGame game, GraphicsDevice graphicsDevice)
        {
            _game = game;
            _graphicsDevice = graphicsDevice;

            _bgTextureName = "outside";
        }

        public void Reset(bool start)
        {
            // The NPC walks in again from X 600, fully shown, and the completion time is taken
            // anew on the next update.
            NPCSprite.Position.X = 600;
            NPCSprite.Position.Y = 270;
            NPCSprite.Alpha = 255;
            NPCSprite.Moving = true;
            _endGameSet = false;

            // The player sprite is placed at X 100 on the same row as the NPC.
            PCSprite.Position.X = 100;
            PCSprite.Position.Y = 270;
        }

        public void LoadContent(ContentManager content, String bgTextureName)
        {
            // The name must be stored before the load below, because that overload reads
            // _bgTextureName.
            _bgTextureName = bgTextureName;

            LoadContent(content);
        }
        public void LoadContent(ContentManager content)
        {
            Music = content.Load<Song>("end");

            _bg = content.Load<Texture2D>(_bgTextureName);

            NPCSprite = new Sprite(content, "npc", 3, 2, 5, 0.5f);
            PCSprite = new Sprite(content, "pc", 3, 2, 6, 0.5f);

            DefaultSpriteFont = content.Load<SpriteFont>("Default");

            // Reset writes to both sprites, so it has to come after they are created.
            Reset(true);
        }

        public void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls, ShowScreen showEquipment, ShowScreen showShop)
        {
            if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed)
            {
                // With no next scene set, pressing Start does nothing.
                if (_nextScene != null)
                {
                    _game.SetScene(_nextScene);
                    MediaPlayer.Play(_nextScene.Music);
                }
            }
        }

        public void UpdateScene(GameTime gameTime)
        {
            // Alpha drops by 1 per update once the NPC's X is below 300. From 255 it reaches 0
            // after 255 such updates, and the clamp holds it at 0.
            if (NPCSprite.Position.X < 300)
            {
                NPCSprite.Alpha = (byte)MathHelper.Clamp((NPCSprite.Alpha - 1), 0, 255);
            }
            NPCSprite.Update(gameTime, -5, 0, false, Tiles.TilesDraw);

            // The time is fixed once, at the first update after a Reset: total game time minus the
            // game's StartTime in ms. For example, 3,723,000 ms becomes 1h 2m 3s.
            if (!_endGameSet)
            {
                _endGameSet = true;
                _ts = TimeSpan.FromMilliseconds(gameTime.TotalGameTime.TotalMilliseconds - _game.StartTime);
            }
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea)
        {
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);

            var tintBG = Color.White;
            // The background fades in step with the NPC because it uses the NPC's alpha.
            tintBG.A = NPCSprite.Alpha;

            spriteBatch.Draw(_bg, titleSafeArea, null, tintBG, 0, Vector2.Zero, SpriteEffects.None, 1f);

            // The new-game prompt replaces the time message only after the fade reaches 0.
            if (tintBG.A == 0)
            {
                spriteBatch.DrawString(DefaultSpriteFont,"Press start to begin new game",Position,Color.Yellow); 
            }
            else
            {
                // The parts are joined without zero padding, so 1h 2m 3s shows as "1:2:3". Hours
                // is the 0–23 part, so whole days are left out.
                spriteBatch.DrawString(DefaultSpriteFont, "Congratulations. Time Beaten with " + _game.Gold.ToString(CultureInfo.InvariantCulture) + " Gold: " + _ts.Hours + ":" + _ts.Minutes + ":" + _ts.Seconds, Position, Color.Yellow);
            }

            spriteBatch.End();
        }

        public bool Enable { get; set; }

        public void Gravity(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles)
        {

        }

        /// <summary>
        /// Gives the scene that the Start button switches to.
        /// </summary>
        public void SetNextScene(IScene scene)
        {
            _nextScene = scene;
        }

        /// <summary>
        /// Only stores the two scenes passed in.
        /// </summary>
        public void ResetNextScene(IScene previousScene, IScene resetNextScene)
        {
            _previousScene = previousScene;
            _resetNextScene = resetNextScene;
        }

        public Song Music { get; set; }

        /// <summary>
        /// The player sprite is the sprite this scene hands out as the one under control.
        /// </summary>
        public Sprite ControlSprite
        {
            get
            {
                return PCSprite;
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
        public void SetKeyPress()
        {
        }
        public string Name { get; set; }
        public byte Alpha { get; set; }

        public Color TintBG
        {
            get
            {
                return _tintBG;
            }
            set
            {
                _tintBG = value;
            }
        }
        public void NewGame()
        {
        }

        public Tiles Tiles { get; set; }

        public void ConstructTiles(List<Tiles> tilesDraw)
        {
        }

        public bool ShowEquipment { get; set; }

        public void HUDDisplay(SpriteBatch spriteBatch, Color fadeColor, bool torchDisplays)
        {

        }

        public TimeSpan TS { get; set; }
        public bool ShowShop { get; set; }

        public int OffsetCamera { get; set; }

        public void SetWarpScene(Warp warp, Song warpMusic)
        {
        }
    }
}
