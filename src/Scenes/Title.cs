/*
 * Runs the title screen: a background, a drifting cloud and a two-stage menu. The menu first
 * offers Start, Buy Game (trial only) and Exit, then Easy, Medium and Hard once Start is
 * confirmed. UpdateControllers waits one second after each Reset or Enable = true. It then polls
 * all four gamepads, moves the highlighted Selection, feeds every direction into the cheat
 * sequences and raises the shared _alpha fade by 2 per call. Draw uses that same _alpha for every
 * sprite and string, and NextScene hands control to _nextScene only once the fade has reached 254.
 * Jump cheats work by replacing _nextScene through SetNextScene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using IronAxe.Objects;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace IronAxe.Scenes
{
    public class Title : IScene
    {
        #region Fields

        /// <summary>
        /// Loaded in LoadContent; Draw and DrawDebug both draw with it, so LoadContent must run
        /// before either.
        /// </summary>
        public SpriteFont DefaultSpriteFont;
        /// <summary>
        /// A 1x1 white texture made in LoadDebug and stretched over the 1-pixel edges that
        /// LeftLine, RightLine, TopLine and BottomLine return.
        /// </summary>
        private Texture2D _outlineTexture2D;
        private Texture2D _titleBG;
        private IGame _game;

        /// <summary>
        /// The scene NextScene switches to. It is set only through SetNextScene, including by the
        /// jump cheats, and must be set before a difficulty is confirmed or Auto mode finishes the
        /// fade.
        /// </summary>
        private IScene _nextScene;
        private SoundEffect _click;
        public SoundEffect Next;
        private SoundEffect _pickup;
        private Texture2D _cloudTexture2d;
        private Sprite _pc;
        /// <summary>
        /// These are the targets for the four jump cheats. They are assigned from outside this
        /// class and passed to SetNextScene when the matching sequence completes.
        /// </summary>
        public Inside FirstScene;
        public Inside SecondScene;
        public Inside ThirdScene;
        public Inside FourthScene;
        /// <summary>
        /// Storyline and Inside must be set before the first A or Start press, since every confirm
        /// calls Storyline.SetNextScene(Inside).
        /// </summary>
        public Storyline Storyline;
        public Inside Inside;

        /// <summary>
        /// The pad that last registered a press; only this pad is examined when deciding whether
        /// input has been released.
        /// </summary>
        private PlayerIndex _currentPlayerIndex;

        #region Start Screen Vars

        /// <summary>
        /// These defaults do not last: Reset, run from the constructor, moves Start to (365, 210)
        /// and Exit to (340, 270), and Draw rewrites the X of Buy and Exit on every frame.
        /// </summary>
        public Vector2 StartGamePosition = new Vector2(75, 100);
        public Vector2 ExitGamePosition = new Vector2(100, 100);
        public Vector2 BuyGamePosition = new Vector2(340, 240);

        /// <summary>
        /// Moved one pixel left per UpdateScene call and wrapped back to X 650 after passing -250.
        /// </summary>
        private Vector2 _cloudPosition = new Vector2(532, 28);

        private Vector2 DefaultPosition = new Vector2(100, 100);
        /// <summary>
        /// Shared fade level for the background, the cloud and the menu text. It climbs by 2 from 0
        /// and settles at 254, the value NextScene waits for.
        /// </summary>
        private byte _alpha = 0;
        private bool _startFadeIn = true;
        /// <summary>
        /// Milliseconds since the last Reset or Enable = true; input and fading stay off until it
        /// exceeds 1000.
        /// </summary>
        private double _totalTime = 0;
        /// <summary>
        /// One enum serves both menus: the first three values belong to the main menu and the last
        /// three to difficulty. _difficultySelection tells which half TitleSelection is expected to
        /// hold.
        /// </summary>
        private enum Selection
        {
            StartGame,
            BuyGame,
            ExitGame,
            Easy,
            Medium,
            Hard
        }

        private Selection TitleSelection = Selection.StartGame;

        /// <summary>
        /// False shows Start/Buy/Exit and true shows Easy/Medium/Hard; confirming Start sets it and
        /// Reset clears it.
        /// </summary>
        private bool _difficultySelection = false;
        public bool DifficultySelection
        {
            get { return _difficultySelection; }
            set { _difficultySelection = value; }
        }

        #endregion

        #region Cheat Code

        /// <summary>
        /// Directions fed to the cheat matcher; A and Start are never part of a sequence.
        /// </summary>
        public enum Control
        {
            Left,
            Right,
            Up,
            Down
        }

        /// <summary>
        /// A nine-step sequence; finishing it sets _game.Cheat and grants Gloves, Matches and
        /// LightBoots. Each Cheat keeps its own CodeIndex, so all five sequences are tracked at
        /// once from the same presses.
        /// </summary>
        private Cheat _allCheats = new Cheat(new []
        {
            Control.Up,     Control.Down,   Control.Left,   Control.Right,
            Control.Right,  Control.Up,     Control.Left,   Control.Right,
            Control.Up
        });

        /// <summary>
        /// Finishing this sequence only swaps _nextScene for FirstScene, and the other three jump
        /// cheats do the same with their own scenes. The jump still waits for a confirmed
        /// difficulty (or Auto) and a finished fade.
        /// </summary>
        private Cheat _jumpToFirstScene = new Cheat(new[]
        {
          Control.Right,    Control.Left,   Control.Up,     Control.Down,
          Control.Down,     Control.Up,     Control.Left,   Control.Right,
          Control.Up
        });

        private Cheat _jumpToSecondScene = new Cheat(new[]
        {
          Control.Left,   Control.Up,   Control.Right,     Control.Down,
          Control.Down,     Control.Up,     Control.Left,   Control.Right,
          Control.Up
        });

        private Cheat _jumpToThirdScene = new Cheat(new[]
        {
          Control.Left,   Control.Right,    Control.Up,     Control.Up,
          Control.Down,     Control.Down,     Control.Left,   Control.Right,
          Control.Left
        });

        private Cheat _jumpToFourthScene = new Cheat(new[]
        {
          Control.Down,   Control.Right,   Control.Left,     Control.Up,
          Control.Right,     Control.Right,     Control.Down,   Control.Down,
          Control.Left
        });
        

        #endregion

        #region Input Vars

        /// <summary>
        /// Edge latch: a press is acted on only while this is true. Any registered press clears it
        /// until the current pad returns to neutral, so holding a direction moves the selection
        /// only once.
        /// </summary>
        private bool _keyReleased = true;

        #endregion
        
        private bool _enable = false;

        //Fade color length
        private Color _fadeColorStartGame = Color.White;
        /// <summary>
        /// These three colours are recomputed in every Draw call: white for the highlighted entry
        /// and gray otherwise, with the alpha copied from _alpha.
        /// </summary>
        private Color _fadeColorBuyGame = Color.White;
        private Color _fadeColorExitGame = Color.White;

        private List<Sprite> _platforms;
        #endregion
        #region Properties
        private Vector2 _position = new Vector2(100, 200);

        /// <summary>
        /// Steps through 0, 2, 4 and so on up to 254. At 254 the test 256 &lt;= 255 fails, so alpha
        /// stays at 254 for good, which is why NextScene compares against 254. The climb takes 127
        /// calls.
        /// </summary>
        private void FadeIn()
        {
            if (_alpha + 2 <= 255)
                _alpha = (byte)(_alpha + 2);
        }

        /// <summary>
        /// Edges are 1 pixel thick, so the 1x1 outline texture stretched over them draws a thin
        /// border around titleSafeArea.
        /// </summary>
        private Rectangle LeftLine(
            Rectangle rectangle)
        {
            return new Rectangle(
                rectangle.Left,
                rectangle.Top,
                1,
                rectangle.Height);
        }



        #endregion
        #region Properties

        /// <summary>
        /// Rectangle.Right is X + Width. For an area at X 64 with Width 1152, this line is drawn at
        /// column 1216, one pixel past the last column inside the area.
        /// </summary>
        private Rectangle RightLine(
            Rectangle rectangle)
        {
            return new Rectangle(
                rectangle.Right,
                rectangle.Top,
                1,
                rectangle.Height);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Spans the full width along the top row of the area.
        /// </summary>
        private Rectangle TopLine(
            Rectangle rectangle)
        {
            return new Rectangle(
                rectangle.Left,
                rectangle.Top,
                rectangle.Width,
                1);
        }

        #endregion
        #region Properties

        /// <summary>
        /// As with RightLine, Rectangle.Bottom is Y + Height, so this line sits one row below the
        /// area.
        /// </summary>
        private Rectangle BottomLine(
            Rectangle rectangle)
        {
            return new Rectangle(
                rectangle.Left,
                rectangle.Bottom,
                rectangle.Width,
                1);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Puts the title back into its first state. It restarts the one-second input delay,
        /// returns to the main menu with Start highlighted, moves Start and Exit to their menu
        /// positions and gives _game three lives. _alpha and the cheat indices are not touched
        /// here, so a fade already at 254 stays finished.
        /// </summary>
        public void Reset(bool start)
        {
            _totalTime = 0;
            StartGamePosition.X = 365;
            StartGamePosition.Y = 210;
            ExitGamePosition.X = 340;
            ExitGamePosition.Y = 270;
            _game.Lives = 3;
            _difficultySelection = false;
            TitleSelection = Selection.StartGame;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game"></param>
        /// <param name="graphicsDevice"> </param>
        /// <param name="cloudTexture2d"> </param>
        public Title(IGame game,
            GraphicsDevice graphicsDevice, Texture2D cloudTexture2d)
        {
            // _game must be stored before Reset runs, because Reset writes _game.Lives.
            _game = game;

            // Setting Enable also zeroes _totalTime, as Reset does next.
            Enable = true;

            Reset(true);

            // The outline texture needs the graphics device, so it is built here rather than in
            // LoadContent.
            LoadDebug(graphicsDevice);

            _cloudTexture2d = cloudTexture2d;
        }

        private void LoadDebug(GraphicsDevice graphicsDevice)
        {
            // A single white pixel; SpriteBatch.Draw can tint and stretch it into any solid
            // rectangle.
            _outlineTexture2D = new Texture2D(graphicsDevice, 1, 1);
            _outlineTexture2D.SetData(new[] { Color.White });
        }

        #endregion

        #region Input

        /// <summary>
        /// LoadContent
        /// </summary>
        /// <param name="content"></param>
        public void LoadContent(ContentManager content)
        {
            DefaultSpriteFont = content.Load<SpriteFont>("Default");
            _titleBG = content.Load<Texture2D>("outside");
            Music = content.Load<Song>("title");
            // IsRepeating is a global MediaPlayer setting, so it applies to whatever song is
            // playing or started next.
            MediaPlayer.IsRepeating = true;

            // Exposed read-only through ControlSprite.
            _pc = new Sprite(content, "pc", 0.5f);
            _click = content.Load<SoundEffect>("click");
            Next = content.Load<SoundEffect>("next");
            _pickup = content.Load<SoundEffect>("pickup");
        }

        /// <summary>
        /// Called on every confirm and, in Auto mode, on every update after the delay, but it acts
        /// only once the fade-in has completed at _alpha 254. A confirm made earlier does nothing,
        /// and the player must release and press again. On success the next scene becomes current
        /// and is reset with false. Its Music then starts on repeat, and the Next sound plays at
        /// full volume with no pitch or pan change.
        /// </summary>
        private void NextScene()
        {
            if (_alpha == 254)
            {
                _game.SetScene(_nextScene);

                _nextScene.Reset(false);
                MediaPlayer.Play(_nextScene.Music);
                MediaPlayer.IsRepeating = true;
                Next.Play(1f, 0f, 0f);
            }
        }

        /// <summary>
        /// UpdateControllers
        /// Controller interaction is handled
        /// </summary>
        /// <param name="sprite"> </param>
        /// <param name="gameTime"></param>
        /// <param name="playerIndex"> </param>
        /// <param name="showControls"> </param>
        /// <param name="showEquipment"> </param>
        /// <param name="showShop"> </param>
        public void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls, ShowScreen showEquipment, ShowScreen showShop)
        {
            // Time accumulates on every call, even while input is ignored.
            _totalTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // The first 1000 ms after Reset or Enable = true are dead: no input and no fade. At 60
            // updates a second, the fade then needs another 127 updates, about 2.1 seconds, before
            // a choice can take effect.
            if (_totalTime > 1000)
            {
                //If auto enabled - skip title screen
                if (_game.Auto)
                {
                    // Auto mode skips input entirely. The fade still runs below, so the switch
                    // happens on the update after _alpha reaches 254.
                    NextScene();
                }
                else
                {
                    // Any of the four pads can drive the menu. The first pad in index order that
                    // registers a press clears _keyReleased, so later pads are ignored for the
                    // rest of this update.
                    for (var i = 0; i < 4; i++)
                    {
                        var pi = (PlayerIndex)i;

                        #region 1st Gamer

                        if (_keyReleased)
                        {
                            // A and Start are equivalent confirms. This check sits outside the
                            // direction else-if chain, so a confirm and a direction from the same
                            // pad can both register in one update.
                            if (GamePad.GetState(pi).Buttons.A == ButtonState.Pressed ||
                               GamePad.GetState(pi).Buttons.Start == ButtonState.Pressed)
                            {
                                // Runs on every confirm, including the one that merely opens the
                                // difficulty menu.
                                Storyline.SetNextScene(Inside);

                                _currentPlayerIndex = pi;

                                _keyReleased = false;

                                // Records which pad the game will use from now on.
                                _game.PlayerIndex = pi;

                                // In the difficulty menu, each entry sets DifficultyLevel to 1, 2
                                // or 3 and then tries the transition.
                                if (_difficultySelection)
                                {
                                    switch (TitleSelection)
                                    {
                                        case Selection.Easy:
                                            _game.DifficultyLevel = 1;
                                            NextScene();
                                            break;
                                        case Selection.Medium:
                                            _game.DifficultyLevel = 2;
                                            NextScene();
                                            break;
                                        case Selection.Hard:
                                            _game.DifficultyLevel = 3;
                                            NextScene();
                                            break;
                                    }
                                }
                                else
                                {
                                    // These three ifs test the same value in order, so a change
                                    // made by one cannot trigger the next. Confirming Start turns
                                    // TitleSelection into Easy, which neither later test matches.
                                    // A marketplace visit resets it to StartGame, which the Exit
                                    // test does not match.
                                    if (TitleSelection == Selection.StartGame)
                                    {
                                        _difficultySelection = true;
                                        TitleSelection = Selection.Easy;
                                    }

                                    if (TitleSelection == Selection.BuyGame)
                                    {
                                        // Buying goes ahead only in trial mode, with the Guide
                                        // closed, and when CommonUtility.CanBuyGame approves the
                                        // pad; otherwise the confirm does nothing.
                                        if (Guide.IsTrialMode)
                                        {
                                            if (!Guide.IsVisible)
                                            {
                                                if (CommonUtility.CanBuyGame(pi))
                                                {
                                                    Guide.ShowMarketplace(pi);
                                                    TitleSelection = Selection.StartGame;
                                                }
                                            }
                                        }
                                    }

                                    if (TitleSelection == Selection.ExitGame)
                                    {
                                        _game.ExitGame(false);
                                    }
                                }
                            }

                            // A stick deflection of 0.25 or more counts as a press, alongside the
                            // D-pad. Left and Right only feed the cheat matcher; they never move
                            // the menu highlight.
                            if (GamePad.GetState(pi).DPad.Left == ButtonState.Pressed ||
                              GamePad.GetState(pi).ThumbSticks.Left.X <= -0.25)
                            {
                                _currentPlayerIndex = pi;

                                _keyReleased = false;

                                CheckCheatCode(Control.Left);
                            }

                            else if (GamePad.GetState(pi).DPad.Right == ButtonState.Pressed ||
                              GamePad.GetState(pi).ThumbSticks.Left.X >= 0.25)
                            {
                                _currentPlayerIndex = pi;

                                _keyReleased = false;

                                CheckCheatCode(Control.Right);
                            }

                            else if (GamePad.GetState(pi).DPad.Down == ButtonState.Pressed ||
                              GamePad.GetState(pi).ThumbSticks.Left.Y <= -0.25)
                            {
                                _currentPlayerIndex = pi;

                                _keyReleased = false;

                                // Down feeds the cheats before moving the highlight, so entering a
                                // cheat sequence also moves the menu cursor.
                                CheckCheatCode(Control.Down);

                                // The difficulty menu wraps Easy, Medium, Hard, Easy.
                                if (_difficultySelection)
                                {
                                    switch (TitleSelection)
                                    {
                                        case Selection.Easy:
                                            TitleSelection = Selection.Medium;
                                            break;
                                        case Selection.Medium:
                                            TitleSelection = Selection.Hard;
                                            break;
                                        case Selection.Hard:
                                            TitleSelection = Selection.Easy;
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (TitleSelection)
                                    {
                                        // In the full version Buy Game is not drawn, so Down goes
                                        // straight from Start to Exit. In trial mode the order is
                                        // Start, Buy, Exit, Start.
                                        case Selection.StartGame:
                                            TitleSelection = Guide.IsTrialMode
                            ? Selection.BuyGame
                            : Selection.ExitGame;
                                            break;
                                        case Selection.BuyGame:
                                            TitleSelection = Selection.ExitGame;
                                            break;
                                        case Selection.ExitGame:
                                            TitleSelection = Selection.StartGame;
                                            break;
                                    }
                                }
                            }

                            else if (GamePad.GetState(pi).DPad.Up == ButtonState.Pressed ||
                              GamePad.GetState(pi).ThumbSticks.Left.Y >= 0.25)
                            {
                                _currentPlayerIndex = pi;

                                _keyReleased = false;

                                CheckCheatCode(Control.Up);

                                // Up is the reverse cycle: Easy to Hard, Medium to Easy, Hard to
                                // Medium.
                                if (_difficultySelection)
                                {
                                    switch (TitleSelection)
                                    {
                                        case Selection.Easy:
                                            TitleSelection = Selection.Hard;
                                            break;
                                        case Selection.Medium:
                                            TitleSelection = Selection.Easy;
                                            break;
                                        case Selection.Hard:
                                            TitleSelection = Selection.Medium;
                                            break;
                                    }
                                }
                                else
                                {
                                    // From Start, Up wraps to Exit in both versions; from Exit it
                                    // goes to Buy only in trial mode.
                                    switch (TitleSelection)
                                    {
                                        case Selection.StartGame:
                                            TitleSelection = Selection.ExitGame;
                                            break;
                                        case Selection.BuyGame:
                                            TitleSelection = Selection.StartGame;
                                            break;
                                        case Selection.ExitGame:
                                            TitleSelection = Guide.IsTrialMode
                            ? Selection.BuyGame
                            : Selection.StartGame;
                                            break;
                                    }
                                }
                            }
                        }

                        #endregion

                    }

                    // The release test looks only at the last active pad. Every listed control
                    // must be idle and the left stick must read exactly 0 on both axes, so any
                    // deflection, even one under the 0.25 press threshold, keeps the latch closed.
                    // Buttons not listed here, such as B, play no part.
                    var keyStillPressed = true;
                    if (GamePad.GetState(_currentPlayerIndex).DPad.Up != ButtonState.Pressed &&
                        GamePad.GetState(_currentPlayerIndex).ThumbSticks.Left.Y == 0 &&
                        GamePad.GetState(_currentPlayerIndex).DPad.Down != ButtonState.Pressed &&
                        GamePad.GetState(_currentPlayerIndex).Buttons.A != ButtonState.Pressed &&
                        GamePad.GetState(_currentPlayerIndex).ThumbSticks.Left.X == 0 &&
                        GamePad.GetState(_currentPlayerIndex).DPad.Left != ButtonState.Pressed &&
                        GamePad.GetState(_currentPlayerIndex).DPad.Right != ButtonState.Pressed &&
                        GamePad.GetState(_currentPlayerIndex).Buttons.Start != ButtonState.Pressed)
                        keyStillPressed = false;
                    if (!keyStillPressed)
                    {
                        _keyReleased = true;
                    }
                }
                // The fade runs only after the one-second delay and continues in both Auto and
                // manual modes.
                if (_startFadeIn)
                {
                    FadeIn();
                }
            }
        }

        /// <summary>
        /// Each direction is offered to all five sequences independently, so one press can advance
        /// several of them.
        /// </summary>
        private void CheckCheatCode(Control control)
        {
            CheckCheatCode(_allCheats, control);
            CheckCheatCode(_jumpToFirstScene, control);
            CheckCheatCode(_jumpToSecondScene, control);
            CheckCheatCode(_jumpToThirdScene, control);
            CheckCheatCode(_jumpToFourthScene, control);
        }

        /// <summary>
        /// Matching is a simple index walk. A correct step advances CodeIndex, and any other
        /// direction sets it back to 0 without testing that direction as a new first step. For
        /// example, with the all-cheats code, Up, Down, Up leaves CodeIndex at 0, not 1, because
        /// the third step expects Left.
        /// </summary>
        private void CheckCheatCode(Cheat cheat, Control control)
        {
            if (!Guide.IsTrialMode) //cheat only avaiable if full version
            {
                if (cheat.Code[cheat.CodeIndex] == control)
                {
                    cheat.CodeIndex++;

                    // Reaching the code's length means the ninth correct step. Each branch then
                    // sets its index back to 0 so the code can be entered again.
                    if (cheat.CodeIndex >= cheat.Code.Count())
                    {
                        if (cheat == _allCheats)
                        {
                            _allCheats.CodeIndex = 0;

                            _game.Cheat = true;
                            _pickup.Play();

                            _game.Gloves = true;
                            _game.Matches = true;
                            _game.LightBoots = true;
                        }
                        else if (cheat == _jumpToFirstScene)
                        {
                            _jumpToFirstScene.CodeIndex = 0;
                            _pickup.Play();
                            // Only redirects the pending transition; the scene changes later
                            // through NextScene.
                            SetNextScene(FirstScene);
                        }
                        else if (cheat == _jumpToSecondScene)
                        {
                            _jumpToSecondScene.CodeIndex = 0;
                            _pickup.Play();
                            SetNextScene(SecondScene);
                        }
                        else if (cheat == _jumpToThirdScene)
                        {
                            _jumpToThirdScene.CodeIndex = 0;
                            _pickup.Play();
                            SetNextScene(ThirdScene);
                        }
                        else if (cheat == _jumpToFourthScene)
                        {
                            _jumpToFourthScene.CodeIndex = 0;
                            _pickup.Play();
                            SetNextScene(FourthScene);
                        }
                    }
                }
                else
                {
                    cheat.CodeIndex = 0;
                }
            }
        }

        /// <summary>
        /// Enable - Update
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            // Turning the scene on restarts the one-second input delay; turning it off leaves
            // _totalTime as it is.
            set
            {
                if (value)
                {
                    _totalTime = 0;
                }
                _enable = value;
            }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="titleSafeArea"> </param>
        public void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea)
        {
            // BackToFront sorting lets the layer depths order the draws: the background at 1.0,
            // the cloud at 0.99 and the text at the default 0 in front. NonPremultiplied blending
            // makes the alpha set on each colour fade the sprite directly.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied,
                SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
            // White with A set to _alpha leaves the texture colours unchanged and only applies the
            // fade.
            var fade = Color.White;
            fade.A = _alpha;

            spriteBatch.Draw(_titleBG, titleSafeArea,
                         null, fade,
                         0.0f, Vector2.Zero,
                         SpriteEffects.None, 1.0f);

            //Draw title screen text
            var textStart = _game.Cheat ? "Start (Cheat Enabled)" : "Start";
            var textBuy = "Buy Game";
            var textExit = "Exit Game";

            var startGameTextPosition = StartGamePosition;
            // The longer cheat label is shifted 35 pixels left, from X 365 to 330. The shift works
            // on a copy, so StartGamePosition itself stays unchanged.
            if (_game.Cheat && !_difficultySelection)
            {
                startGameTextPosition.X -= 35;
            }

            // The difficulty menu reuses the three main-menu slots and their colour fields: Easy
            // at Start's position, with Medium and Hard at X 360.
            if (_difficultySelection)
            {
                _fadeColorStartGame = TitleSelection == Selection.Easy ? Color.White : Color.Gray;
                _fadeColorBuyGame = TitleSelection == Selection.Medium ? Color.White : Color.Gray;
                _fadeColorExitGame = TitleSelection == Selection.Hard ? Color.White : Color.Gray;

                _fadeColorStartGame.A = _alpha;
                _fadeColorBuyGame.A = _alpha;
                _fadeColorExitGame.A = _alpha;

                textStart = "Easy";
                textBuy = "Medium";
                textExit = "Hard";

                // Positions are rewritten on every frame, since each menu needs a different X for
                // the same two fields.
                BuyGamePosition.X = 360;
                ExitGamePosition.X = 360;
                spriteBatch.DrawString(DefaultSpriteFont, textStart, StartGamePosition, _fadeColorStartGame);
                spriteBatch.DrawString(DefaultSpriteFont, textBuy, BuyGamePosition, _fadeColorBuyGame);
                spriteBatch.DrawString(DefaultSpriteFont, textExit, ExitGamePosition, _fadeColorExitGame);
            }
            else
            {
                _fadeColorStartGame = TitleSelection == Selection.StartGame ? Color.White : Color.Gray;
                _fadeColorBuyGame = TitleSelection == Selection.BuyGame ? Color.White : Color.Gray;
                _fadeColorExitGame = TitleSelection == Selection.ExitGame ? Color.White : Color.Gray;

                _fadeColorStartGame.A = _alpha;
                _fadeColorBuyGame.A = _alpha;
                _fadeColorExitGame.A = _alpha;

                BuyGamePosition.X = 340;
                ExitGamePosition.X = 340;
                spriteBatch.DrawString(DefaultSpriteFont, textStart, startGameTextPosition, _fadeColorStartGame);

                // In the full version only two entries appear, and Exit is drawn in the Buy slot
                // at (340, 240) so no gap is left.
                if (Guide.IsTrialMode)
                {
                    spriteBatch.DrawString(DefaultSpriteFont, textBuy, BuyGamePosition, _fadeColorBuyGame);
                    spriteBatch.DrawString(DefaultSpriteFont, textExit, ExitGamePosition, _fadeColorExitGame);
                }
                else
                {
                    spriteBatch.DrawString(DefaultSpriteFont, textExit, BuyGamePosition, _fadeColorExitGame);
                }
            }

            // The cloud uses the same fade as the background and is drawn at scale 1.
            spriteBatch.Draw(_cloudTexture2d, _cloudPosition, null, fade,
                             0.0f, Vector2.Zero,
                             1, SpriteEffects.None, 0.99f);

            spriteBatch.End();
        }
        /// <summary>
        /// Draw - Debug
        /// </summary>
        /// <param name="spriteBatch"> </param>
        /// <param name="position"> </param>
        /// <param name="titleSafeArea"> </param>
        public void DrawDebug(SpriteBatch spriteBatch, ref Vector2 position, Rectangle titleSafeArea)
        {
            // There is no Begin or End here, so this must be called while spriteBatch is already
            // begun. position is only read and printed as "x,y" at (100, 100), and then the
            // title-safe area is outlined with four 1-pixel lines.
            spriteBatch.DrawString(DefaultSpriteFont, (position.X + "," + position.Y),
                           DefaultPosition, Color.White);

            //Draw TitleSafe rectangle
            spriteBatch.Draw(_outlineTexture2D, LeftLine(titleSafeArea), Color.White);
            spriteBatch.Draw(_outlineTexture2D, RightLine(titleSafeArea), Color.White);
            spriteBatch.Draw(_outlineTexture2D, TopLine(titleSafeArea), Color.White);
            spriteBatch.Draw(_outlineTexture2D, BottomLine(titleSafeArea), Color.White);
        }

        #endregion
        /// <summary>
        /// The cloud moves a fixed amount per call, not scaled by gameTime, so its speed follows
        /// the update rate. Starting from X 532, it takes 783 calls to reach -251, and on the next
        /// call it reappears at 650.
        /// </summary>
        public void UpdateScene(GameTime gameTime)
        {
            //Update clouds
            if (_cloudPosition.X < -250)
            {
                _cloudPosition.X = 650;
            }
            else
            {
                _cloudPosition.X -= 1;
            }
        }

        /// <summary>
        /// No gravity applies on the title screen; the method exists to satisfy IScene.
        /// </summary>
        public void Gravity(
            GameTime gameTime, int x, int y, bool enemy,
            List<Objects.Tile> tiles)
        {
        }

        /// <summary>
        /// Only stores the target, and nothing changes until NextScene fires. It is called both
        /// from outside and by the jump cheats, and the last call wins.
        /// </summary>
        public void SetNextScene(IScene scene)
        {
            _nextScene = scene;
        }

        /// <summary>
        /// Set in LoadContent from the "title" song.
        /// </summary>
        public Song Music { get; set; }
        public Sprite ControlSprite
        {
            get { return _pc; }
        }
        public bool LevelEdit { get; set; }

        public List<Sprite> Platforms
        {
            get { return _platforms; }
            set { _platforms = value; }
        }
        public bool ExitConfirm { get; set; }
        public bool ShowControls { get; set; }
        /// <summary>
        /// Title input is handled entirely in UpdateControllers, so this IScene member has no
        /// effect here.
        /// </summary>
        public void SetKeyPress()
        {

        }
        public string Name { get; set; }
        /// <summary>
        /// Separate from _alpha; the fade drawn by this class neither reads nor writes this
        /// property.
        /// </summary>
        public byte Alpha { get; set; }
        /// <summary>
        /// Backed by _tintBG, declared at the end of the class; Draw does not use it.
        /// </summary>
        public Color TintBG
        {
            get { return _tintBG; }
            set { _tintBG = value; }
        }

        /// <summary>
        /// Starting a game happens through NextScene, so this IScene member does nothing on the
        /// title screen.
        /// </summary>
        public void NewGame()
        {

        }
        public Tiles Tiles { get; set; }
        /// <summary>
        /// The title screen has no tiles, so this method and the other empty IScene members below
        /// leave all state unchanged.
        /// </summary>
        public void ConstructTiles(List<Tiles> tilesDraw)
        {
        }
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

        #region Fields

        private Color _tintBG = Color.White;

        #endregion
    }
}
