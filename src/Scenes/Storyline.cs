/*
 * Shows a title card: a background stretched over the title-safe area and two red text lines that
 * drift down. After about 10 seconds it hands over to the next scene. Time accumulates only in
 * UpdateControllers, while UpdateScene moves the text and checks the time, so both must run each
 * frame. LoadContent and SetNextScene must come before Draw or the switch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using IronAxe.Objects;

namespace IronAxe.Scenes
{
    public class Storyline : IScene
    {
        private Texture2D _bg;
        public SpriteFont DefaultSpriteFont;
        public Vector2 StorylineTextPosition = new Vector2(100, 100);
        private bool _enable = false;
        private Color _tintBG = Color.White;
        private double _totalTime = 0;
        private Vector2 DefaultPosition = new Vector2(100, 100);
        public Vector2 OffsetPosition = new Vector2(100, 5);
        public Vector2 SecondlineOffsetPosition = new Vector2(100, 5);
        public string StorylineText = "With evil lies internal darkness where you must battle and prepare.";
        public string SecondlineText = "- Iron Axe";
        private Texture2D _outlineTexture2D;
        private IGame _game;

        private IScene _nextScene;
        public SoundEffect Next;
        private Sprite _pc;
        private List<Sprite> _platforms;

        public Storyline(IGame game, GraphicsDevice graphicsDevice, SoundEffect next)
        {
            _game = game;
            LoadDebug(graphicsDevice);
            Reset(true);

            // Reset has already run, so after construction the text sits 20 below the safe area's
            // top. A later Reset puts it back at Y 100 but keeps this X.
            StorylineTextPosition.X = graphicsDevice.Viewport.TitleSafeArea.Left + 70;
            StorylineTextPosition.Y = graphicsDevice.Viewport.TitleSafeArea.Top + 20;

            Next = next;
        }

        /// <summary>
        /// The start flag is not read; every call restores the same texts, countdown and positions.
        /// </summary>
        public void Reset(bool start)
        {
            _totalTime = 0;
            StorylineTextPosition.Y = 100;
            // This overrides the field's initial X of 100, so the first line is drawn at
            // StorylineTextPosition plus (0, 5).
            OffsetPosition.X = 0;
            StorylineText = "With evil lies internal darkness where you must battle and prepare.";
            SecondlineText = "- Iron Axe";

        }

        Rectangle LeftLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Top, 1, rectangle.Height);
        }

        Rectangle RightLine(Rectangle rectangle)
        {
            // Rectangle.Right and Bottom are one past the last pixel, so the right and bottom
            // lines sit just outside the area, while the left and top lines lie on its edge.
            return new Rectangle(rectangle.Right, rectangle.Top, 1, rectangle.Height);
        }

        Rectangle TopLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 1);
        }

        Rectangle BottomLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Bottom, rectangle.Width, 1);
        }

        
        public void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls, ShowScreen showEquipment, ShowScreen showShop)
        {
            _totalTime += gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        private void LoadDebug(GraphicsDevice graphicsDevice)
        {
            {
                // This single white pixel is stretched into the 1-pixel outline lines.
                _outlineTexture2D = new Texture2D(graphicsDevice, 1, 1);
                _outlineTexture2D.SetData<Color>(new Color[] { Color.White });
            }
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea)
        {
            // BackToFront draws higher depths first, so the background at depth 1 goes behind the
            // text, which uses DrawString's default depth of 0.
            spriteBatch.Begin(
                sortMode: SpriteSortMode.BackToFront,
                blendState: BlendState.NonPremultiplied,
                samplerState: SamplerState.LinearClamp,
                depthStencilState: DepthStencilState.Default,
                rasterizerState: RasterizerState.CullNone);

            Color fadeColor = Color.White;
            spriteBatch.Draw(_bg, titleSafeArea, null, fadeColor, 0f, Vector2.Zero, SpriteEffects.None, 1f);

            fadeColor = Color.Red;

            var secondlineTextPosition = StorylineTextPosition;
            var size = DefaultSpriteFont.MeasureString(StorylineText);
            // If the first line is 600 wide and SecondlineOffsetPosition.X is 100, the second line
            // starts 500 right of StorylineTextPosition. OffsetPosition is ignored for it.
            secondlineTextPosition.X += size.X - SecondlineOffsetPosition.X;
            // It sits one line below the first line.
            secondlineTextPosition.Y += size.Y + SecondlineOffsetPosition.Y;

            spriteBatch.DrawString(DefaultSpriteFont, StorylineText, StorylineTextPosition + OffsetPosition, fadeColor);
            spriteBatch.DrawString(DefaultSpriteFont, SecondlineText, secondlineTextPosition, fadeColor);

            spriteBatch.End();
        }
        public bool Enable { get => _enable;
            set
            {
                if (value)
                {
                    // Enabling restarts the 10-second countdown; disabling keeps the elapsed time.
                    _totalTime = 0;
                }
                _enable = value;
            }
        }

        public void LoadContent(ContentManager content)
        {
            _bg = content.Load<Texture2D>("storylinebg");
            DefaultSpriteFont = content.Load<SpriteFont>("Default");
            _pc = new Sprite(content, "pc", 0.5f);
            Music = content.Load<Song>("storyline");
        }

        

        public void DrawDebug(SpriteBatch spriteBatch, ref Vector2 position, Rectangle titleSafeArea)
        {
            // position is only read, and its coordinates are printed at the fixed DefaultPosition
            // of (100, 100).
            spriteBatch.DrawString(DefaultSpriteFont, $"{position.X},{position.Y}", DefaultPosition, Color.White);

            spriteBatch.Draw(_outlineTexture2D, LeftLine(titleSafeArea), Color.White);
            spriteBatch.Draw(_outlineTexture2D, RightLine(titleSafeArea), Color.White);
            spriteBatch.Draw(_outlineTexture2D, TopLine(titleSafeArea), Color.White);
            spriteBatch.Draw(_outlineTexture2D, BottomLine(titleSafeArea), Color.White);
        }

        public void UpdateScene(GameTime gameTime)
        {
            // The drift is per call, not per elapsed time: at 60 updates a second it is 12 pixels
            // a second, about 120 over the wait.
            StorylineTextPosition.Y += 0.2f;
            // Nothing here zeroes _totalTime, so the switch repeats on each call until this scene
            // stops updating or Enable or Reset restarts the count. The next scene gets its music,
            // a reset and a new game before the start time and fade are taken from this frame.
            if (_totalTime > 10000)
            {
                _game.SetScene(_nextScene);
                MediaPlayer.Play(_nextScene.Music);
                _nextScene.Reset(false);
                _nextScene.NewGame();
                _game.StartTime = gameTime.TotalGameTime.TotalMilliseconds;
                _game.StartFadeAnimation(gameTime);
                // The sound plays at full volume, with no pitch change and centred pan.
                Next.Play(1f, 0f, 0f);
            }

        }

        public void Gravity(GameTime gameTime, int x, int y, bool enemy = false, List<Objects.Tile> tiles=null)
        {

        }

        public void SetNextScene(IScene scene)
        {
            _nextScene = scene;
        }

        public Song Music { get; set; }
        /// <summary>
        /// This is null until LoadContent creates the sprite.
        /// </summary>
        public Sprite ControlSprite { get => _pc; }
        public bool LevelEdit { get; set; }
        /// <summary>
        /// Nothing in this class assigns the list, so it stays null until a caller sets it.
        /// </summary>
        public List<Sprite> Platforms { get => _platforms; set { _platforms = value; } }
        public bool ExitConfirm { get; set; }
        public bool ShowControls { get; set; }

        public void SetKeyPress()
        {
            
        }

        public string Name { get; set; }
        public byte Alpha { get; set; }

        public Color TintBG { get { return _tintBG; } set { _tintBG = value; } }

        public void NewGame()
        {
            
        }

        public bool ShowEquipment { get; set; }

        public Objects.Tiles Tiles { get; set; }
        public TimeSpan TS { get; set; }
        public bool ShowShop { get; set; }

        public void ConstructTiles(List<Objects.Tiles> tilesDraw)
        {
        }

        public void HUDDisplay(SpriteBatch spriteBatch, Color fadeColor, bool torchDisplay)
        {
        }
        public int OffsetCamera { get; set; }
        public void SetWarpScene(Warp warp, Song warpMusic)
        {
        }
    }
}
