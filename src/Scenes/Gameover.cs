/*
 * Shows a game-over screen made of a tinted background and an animated torch, and after ten
 * seconds hands control to the scene given through SetNextScene. LoadContent must run before
 * UpdateScene or Draw, since it creates the torch sprite both of them use. UpdateScene adds each
 * frame's elapsed milliseconds to a timer. Once the timer passes 10000 it resets itself, switches
 * MainGame to the next scene, resets that scene and starts its song. Most other scene members
 * either do nothing here or just store a value.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IronAxe.Objects;
using IronAxe.Animations;
using IronAxe.Scenes;

namespace IronAxe.Scenes
{
    public class Gameover : IScene
    {
        Texture2D _bg;
        Sprite _torch;
        SpriteFont _defaultSpriteFont;

        /// <summary>
        /// Scene that UpdateScene switches to once the timer expires; SetNextScene must set it
        /// before ten seconds pass, because UpdateScene dereferences it.
        /// </summary>
        IScene _nextScene;
        Sprite _controlSprite;
        MainGame _mainGame;
        GraphicsDevice _graphicsDevice;
        Color _color;
        bool _enable;
        Song _music;
        bool _levelEdit;
        bool _exitConfirm;
        bool _showControls;
        string _name;
        Color _tintBG;
        Tiles _tiles;
        bool _showEquipment;
        bool _showShop;

        /// <summary>
        /// Milliseconds this scene has been updated since the last switch; it goes back to zero on
        /// each switch, so the full ten seconds run again if the scene is shown again.
        /// </summary>
        double _sceneTime = 0;
        Vector2 _defaultPosition = new Vector2(100, 100);

        List<Sprite> _platforms = new List<Sprite>();

        public Gameover(MainGame mainGame, GraphicsDevice graphicsDevice, Color color)
        {
            _mainGame = mainGame;
            _graphicsDevice = graphicsDevice;
            _color = color;
        }

        public List<Sprite> Platforms
        {
            get { return _platforms; }
            set { _platforms = value; }
        }

        public bool ExitConfirm
        {
            get { return _exitConfirm; }
            set { _exitConfirm = value; }
        }

        public bool ShowControls
        {
            get { return _showControls; }
            set { _showControls = value; }
        }

        /// <summary>
        /// Puts the torch at a fixed screen point (120, 140) and starts its animation; LoadContent
        /// calls this right after building the sprite.
        /// </summary>
        void InitialPositions()
        {
            _torch.Position.X = 120;
            _torch.Position.Y = 140;
            _torch.Animation.Begin();
        }

        public void SetKeyPress()
        {
        }

        public void LoadContent(ContentManager content)
        {
            _bg = content.Load<Texture2D>("gameover");

            _torch = new Sprite(content.Load<Texture2D>("torch"), 2, 2, 4,
                0.5f, new Animation(0, 3, 100));

            _defaultSpriteFont = content.Load<SpriteFont>("Default");

            Music = content.Load<Song>("gameover-music");

            InitialPositions();
        }

        public void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, 
            ShowScreen showControls, ShowScreen showEquipment, ShowScreen showShop)
        {
        }

        /// <summary>
        /// Each call moves the torch 10 pixels for every D-pad direction held, so holding Left and
        /// Right together leaves X unchanged.
        /// </summary>
        void ControlTorch(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed)
            {
                _torch.Position.X -= 10;
            }

            if (GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed)
            {
                _torch.Position.X += 10;
            }

            if (GamePad.GetState(playerIndex).DPad.Up == ButtonState.Pressed)
            {
                _torch.Position.Y -= 10;
            }

            if (GamePad.GetState(playerIndex).DPad.Down == ButtonState.Pressed)
            {
                _torch.Position.Y += 10;
            }
        }


        public void UpdateScene(GameTime gameTime)
        {
            // At about 16.7 ms per frame (60 fps), the timer passes 10000 after roughly 600
            // updates.
            _sceneTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            _torch.Move();
            _torch.Update(gameTime, false, Tiles.TilesDraw);

            if (_sceneTime > 10000)
            {
                _sceneTime = 0;
                // The scene is switched first and then reset with false, and the next scene's
                // Music is played through MediaPlayer.
                _mainGame.SetScene(_nextScene);
                _nextScene.Reset(false);
                MediaPlayer.Play(_nextScene.Music);
            }
        }


        public void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea)
        {
            // BackToFront sorting uses the layer depth, not call order: the background at depth 1
            // sits behind the torch at depth 0.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
            // The background is stretched over the whole title-safe area and tinted with the color
            // passed to the constructor.
            spriteBatch.Draw(_bg, titleSafeArea, null, _color, 0.0f, Vector2.Zero, SpriteEffects.None, 1);

            spriteBatch.Draw(_torch.Texture2D, _torch.Position, _torch.SourceRectangle,
                Color.White, 0.0f, Vector2.Zero, _torch.Scale, SpriteEffects.None, 0.0f);

            spriteBatch.End();
        }

        /// <summary>
        /// Writes the torch's current position as text at (100, 100), which helps when placing the
        /// torch with ControlTorch.
        /// </summary>
        void DrawTextDebug(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(_defaultSpriteFont, _torch.Position.ToString(), _defaultPosition, Color.White,
                0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
        }

        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public void Gravity(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles)
        {
        }

        public void SetNextScene(IScene scene)
        {
            _nextScene = scene;
        }


        public Song Music
        {
            get { return _music; }
            set { _music = value; }
        }

        public Sprite ControlSprite
        {
            get { return _controlSprite; }
        }

        public void Reset(bool start)
        { 
        }

        public bool LevelEdit
        {
            get { return _levelEdit; }
            set { _levelEdit = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Color TintBG
        {
            get { return _tintBG; }
            set { _tintBG = value; }
        }

        public void NewGame()
        { 
        }

        public Tiles Tiles
        {
            get { return _tiles; }
            set { _tiles = value; }
        }

        public void ConstructTiles(List<Tiles> tilesDraw)
        {
            
        }

        public bool ShowEquipment
        {
            get { return _showEquipment; }
            set { _showEquipment = value; }
        }

        public void HUDDisplay(SpriteBatch spriteBatch, Color fadeColor, bool torchDisplay)
        {
         
        }

        TimeSpan _ts;
        public TimeSpan TS
        {
            get { return _ts; }
            set { _ts = value; }
        }

        public bool ShowShop
        {
            get { return _showShop; }
            set { _showShop = value; }
        }

        int _offsetCamera;
        public int OffsetCamera
        {
            get { return _offsetCamera; }
            set { _offsetCamera = value; }
        }

        public void SetWarpScene(Warp warp, Song warpMusic)
        {
        }
    }
}
