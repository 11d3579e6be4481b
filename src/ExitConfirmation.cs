/*
 * Shows an exit-confirmation screen with Yes and No choices, read from one gamepad, with an
 * outline drawn around the chosen option. Update adds up elapsed time and acts only once more than
 * 250 ms have passed since the last accepted input, so a held stick or D-pad toggles at a steady
 * rate instead of every frame. Left or right toggles the choice and swaps SelectionRectangle to
 * the matching preset rectangle. A either asks the game to exit or cancels back through the IGame
 * callbacks. Draw renders the background and outline inside its own sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace IronAxe
{
    public class ExitConfirmation
    {
        private enum Selection { Yes, No }

        public Texture2D Texture2D;

        public Rectangle SelectionRectangle;
        public SpriteFont DefaultSpriteFont;

        private Rectangle _yesSelectionRectangle;
        private Rectangle _noSelectionRectangle;

        private IGame _game;

        private Texture2D _outlineTexture2d;

        /// <summary>
        /// Milliseconds since the last accepted input; reset to 0 whenever an input is acted on.
        /// </summary>
        public double FrameTime = 0;

        private Vector2 DefaultPosition = new Vector2(100,100);

        /// <summary>
        /// Starts on No, so pressing A straight away cancels rather than exits.
        /// </summary>
        private Selection _selection = Selection.No;

        public ExitConfirmation(Texture2D texture2d, Rectangle selectionRectangle, Texture2D outlineTexture2d, SpriteFont defaultSpriteFont, Rectangle yesSelectionRectangle, Rectangle noSelectionRectangle, IGame game)
        {
            Texture2D = texture2d;
            SelectionRectangle = selectionRectangle;
            _outlineTexture2d = outlineTexture2d;
            DefaultSpriteFont = defaultSpriteFont;
            _yesSelectionRectangle = yesSelectionRectangle;
            _noSelectionRectangle = noSelectionRectangle;
            _game = game;
        }

        /// <summary>
        /// With only two choices, any left or right press simply flips between them.
        /// </summary>
        private void SetSelection()
        {
            _selection = _selection == Selection.No ? Selection.Yes : Selection.No;
            SelectionRectangle = _selection == Selection.Yes ? _yesSelectionRectangle : _noSelectionRectangle;
        }

        public void Update(GameTime gameTime, PlayerIndex playerIndex)
        {
            FrameTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            // Once past 250 ms, every check below runs in the same call. A D-pad press in one
            // direction with the stick held the other way can therefore toggle twice and end where
            // it began.
            if (FrameTime > 250)
            {
                if (GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed ||
                    GamePad.GetState(playerIndex).ThumbSticks.Left.X <= -0.25f)
                {
                    FrameTime = 0;
                    SetSelection();
                }
                if (GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed ||
                    GamePad.GetState(playerIndex).ThumbSticks.Left.X >= 0.25f)
                {
                    FrameTime = 0;
                    SetSelection();
                }
                if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed)
                {
                    FrameTime = 0;
                    if (_selection == Selection.Yes)
                    {
                        // Yes hands exit to the game.
                        _game.ExitGame(true);

                    }
                    else
                    {
                        // No records a key press with the game before cancelling.
                        _game.SetKeyPress();
                        _game.ExitConfirmCancel();
                    }
                }
            }
        }

        /// <summary>
        /// Calls Begin and End itself, so no other batch may be open on this SpriteBatch when it is
        /// called.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice)
        {
            spriteBatch.Begin();

            // The background is stretched to fill the viewport's title-safe area.
            spriteBatch.Draw(Texture2D,graphicsDevice.Viewport.TitleSafeArea,Color.White);
            
            DrawOutline(spriteBatch, SelectionRectangle, Color.White);
            spriteBatch.End();
        }

        private Rectangle LeftLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Top, 1, rectangle.Height);
        }

        /// <summary>
        /// Uses rectangle.Right, which is X + Width, so this edge sits one pixel outside the
        /// rectangle; BottomLine does the same vertically.
        /// </summary>
        private Rectangle RightLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Right, rectangle.Top, 1, rectangle.Height);
        }

        private Rectangle TopLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 1);
        }

        private Rectangle BottomLine(Rectangle rectangle)
        {
            return new Rectangle(rectangle.Left, rectangle.Bottom, rectangle.Width, 1);
        }

        /// <summary>
        /// Each edge is the outline texture stretched into a one-pixel-thick line.
        /// </summary>
        private void DrawOutline(SpriteBatch spriteBatch, Rectangle rectangle, Color color)
        {
            spriteBatch.Draw(_outlineTexture2d, LeftLine(rectangle), color);
            spriteBatch.Draw(_outlineTexture2d, RightLine(rectangle), color);
            spriteBatch.Draw(_outlineTexture2d, TopLine(rectangle), color);
            spriteBatch.Draw(_outlineTexture2d, BottomLine(rectangle), color);
        }

        /// <summary>
        /// The text goes to DefaultPosition; the position argument is not read.
        /// </summary>
        public void DrawTextDebug(SpriteBatch spriteBatch, Vector2 position)
        {
            spriteBatch.DrawString(DefaultSpriteFont, SelectionRectangle.ToString(), DefaultPosition, Color.White);
        }


    }

}
