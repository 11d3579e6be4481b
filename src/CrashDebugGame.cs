using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace IronAxe
{
#if WINDOWS || XBOX
    public class CrashDebugGame : Game
    {
        SpriteBatch spriteBatch;
        SpriteFont font;
        private float _xScroll = 100;
        private float _yScroll = 100;
        readonly Exception exception;

        public CrashDebugGame(Exception exception)
        {
            this.exception = exception;

            new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }
        protected override void Initialize()
        {
            if (MainGame.GamerServices == null)
                Components.Add(new GamerServicesComponent(this));

            base.Initialize();

            if (MainGame.GamerServices != null)
                Components.Add(MainGame.GamerServices);
        }

        protected override void LoadContent()
        {
            font = Content.Load<SpriteFont>("Default");
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
            || GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Pressed
            || GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Pressed
            || GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Pressed)
            {
                Exit();
            }
            
            if (GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed || GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X <= -0.25f
                || GamePad.GetState(PlayerIndex.Two).DPad.Left == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Two).ThumbSticks.Left.X <= -0.25f
                || GamePad.GetState(PlayerIndex.Three).DPad.Left == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Three).ThumbSticks.Left.X <= -0.25f
                || GamePad.GetState(PlayerIndex.Four).DPad.Left == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Four).ThumbSticks.Left.X <= -0.25f)
            {
                _xScroll -= 5;
            }
            
            if (GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed || GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X >= 0.25f
                || GamePad.GetState(PlayerIndex.Two).DPad.Right == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Two).ThumbSticks.Left.X >= 0.25f
                || GamePad.GetState(PlayerIndex.Three).DPad.Right == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Three).ThumbSticks.Left.X >= 0.25f
                || GamePad.GetState(PlayerIndex.Four).DPad.Right == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Four).ThumbSticks.Left.X >= 0.25f)
            {
                _xScroll += 5;
            }
            
            if (GamePad.GetState(PlayerIndex.One).DPad.Up == ButtonState.Pressed || GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y >= 0.25f
                || GamePad.GetState(PlayerIndex.Two).DPad.Up == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Two).ThumbSticks.Left.Y >= 0.25f
                || GamePad.GetState(PlayerIndex.Three).DPad.Up == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Three).ThumbSticks.Left.Y >= 0.25f
                || GamePad.GetState(PlayerIndex.Four).DPad.Up == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Four).ThumbSticks.Left.Y >= 0.25f)
            {
                _yScroll -= 5;
            }
            
            if (GamePad.GetState(PlayerIndex.One).DPad.Down == ButtonState.Pressed || GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y <= -0.25f
                || GamePad.GetState(PlayerIndex.Two).DPad.Down == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Two).ThumbSticks.Left.Y <= -0.25f
                || GamePad.GetState(PlayerIndex.Three).DPad.Down == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Three).ThumbSticks.Left.Y <= -0.25f
                || GamePad.GetState(PlayerIndex.Four).DPad.Down == ButtonState.Pressed || GamePad.GetState(PlayerIndex.Four).ThumbSticks.Left.Y <= -0.25f)
            {
                _yScroll += 5;
            }
            
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(_xScroll, _yScroll), Color.White);
            spriteBatch.DrawString(font, "Press Back to Exit", new Vector2(_xScroll, _yScroll+20), Color.White);

            spriteBatch.DrawString(font, string.Format(CultureInfo.InvariantCulture, "Exception: {0}", exception.Message), new Vector2(_xScroll, _yScroll + 40), Color.White);
            spriteBatch.DrawString(font, string.Format(CultureInfo.InvariantCulture, "Stack Trace:\n{0}", exception.StackTrace), new Vector2(_xScroll, _yScroll + 60), Color.White);
            spriteBatch.End();
            
            base.Draw(gameTime);
        }
    }
#endif
}
