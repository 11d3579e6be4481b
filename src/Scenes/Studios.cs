/*
 * Splash scene. It fades a texture in by raising alpha 1 per update from 0 to 255, and plays a
 * sound once at full opacity. More than 4000 ms after the sound starts, it fades out by 1 per
 * update, and at 0 it switches to the title scene and plays the title's music. Input, gravity and
 * most other interface members are empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace IronAxe.Scenes
{
    public class Studios : IScene
    {
        private Texture2D _studiosTexture2d;
        private SoundEffect _cpuSoundEffect;

        private Rectangle _titleSafeArea;

        /// <summary>
        /// These three flags and the timer together drive the fade in, the hold and the fade out.
        /// </summary>
        private bool _soundPlay = false;
        private double _startTime = 0d;
        private bool _fadeOut = false;

        private Title _title;
        private IGame _game;

        /// <summary>
        /// Starts at 0, the default for a byte, so the first draw is fully transparent.
        /// </summary>
        private byte Alpha { get; set; }

        public Studios(IGame game, Title title)
        {
            _game = game;
            _title = title;
        }


        public void LoadContent(ContentManager content)
        {
            _studiosTexture2d = content.Load<Texture2D>("studios");
            _cpuSoundEffect = content.Load<SoundEffect>("cpu");
        }

        public void UpdateControllers(Objects.Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls, ShowScreen showEquipment, ShowScreen showShop)
        {

        }

        public void UpdateScene(GameTime gameTime)
        {
            // Once fading out begins, alpha only goes down, so the fade-in branch is not entered
            // again.
            if (_fadeOut)
            {
                Alpha = (byte)MathHelper.Clamp(Alpha - 1, 0, 255);

                // At 0 control moves to the title scene, and its music starts here because Studios
                // has no music of its own.
                if (Alpha == 0)
                {
                    _game.SetScene(_title);
                    MediaPlayer.Play(_title.Music);
                }
            }
            else
            {
                if (Alpha < 255)
                {
                    Alpha = (byte)MathHelper.Clamp(Alpha + 1, 0, 255);
                }
            }

            // Full opacity is reached only at the end of the fade in, and _soundPlay makes the
            // sound play once.
            if (Alpha == 255)
            {
                if (!_soundPlay)
                {
                    _soundPlay = true;
                    _cpuSoundEffect.Play();
                }
            }

            // The hold timer starts at the sound, not at scene start. At 60 updates a second the
            // fade in takes about 4.25 s, then more than 4 s pass before the fade out.
            if (_soundPlay)
            {
                _startTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (_startTime > 4000)
                {
                    _fadeOut = true;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea)
        {
            var fade = Color.White;
            fade.A = Alpha;

            // NonPremultiplied blending lets the color's alpha fade the texture directly.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            spriteBatch.Draw(_studiosTexture2d, titleSafeArea, fade);

            spriteBatch.End();
        }

        public bool Enable { get; set; }
        public void Gravity(GameTime gameTime, int x, int y, bool enemy, List<Objects.Tile> tiles)
        {

        }

        public void SetNextScene(IScene scene)
        {

        }

        public Song Music { get; set; }
        public Objects.Sprite ControlSprite { get; set; }

        public void Reset(bool start)
        {

        }
        public bool LevelEdit { get; set; }

        public List<Objects.Sprite> Platforms { get; set; }
        public bool ExitConfirm { get; set; }
        public bool ShowControls { get; set; }
        public void SetKeyPress()
        {
        }
        public string Name { get; set; }

        public Color TintBG { get; set; }
        public void NewGame()
        {

        }

        public Objects.Tiles Tiles { get; set; }
        public bool ShowEquipment { get; set; }

        public void HUDDisplay(SpriteBatch spriteBatch, Color fadeColor, bool torchDisplay)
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
