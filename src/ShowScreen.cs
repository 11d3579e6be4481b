/*
 * Runs the overlay screens drawn over a scene: a plain controls image, an equipment view and a
 * shop. Update is called each frame while an overlay is open. It closes all three overlays on a
 * debounced button press and refreshes the scene's elapsed-time value. When A is pressed it also
 * buys shop items with the gold held by the shared IGame object. UpdateFrameTime feeds the 250 ms
 * delay that Update checks before it allows a close. KeyPress and KeyRelease keep two flags so one
 * held press cannot trigger a close twice. Draw, DrawEquipment and DrawShop each render one of the
 * three overlays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using IronAxe.Scenes;
using Microsoft.Xna.Framework.Media;
using IronAxe.Objects;

namespace IronAxe
{
    public class ShowScreen
    {
        Texture2D _texture2d;
        /// <summary>
        /// KeyPressed and KeyReleased are always opposite; KeyPress is the only method in this
        /// class that sets them.
        /// </summary>
        public bool KeyPressed;
        private IGame _game;
        private SpriteFont _defaultSpriteFont;
        private Texture2D _powerGlovesTexture2d;
        private Texture2D _matchesTexture2d;
        private Texture2D _lightBootsTexture2d;
        private Texture2D _keyTexture2d;
        /// <summary>
        /// Milliseconds since the overlay last closed; Update only allows a close once this goes
        /// past 250.
        /// </summary>
        public double FrameTime = 0;

        public ShowScreen(Texture2D texture2d, IGame game, SpriteFont defaultSpriteFont, Texture2D powerGlovesTexture2d, Texture2D matchesTexture2d,
            Texture2D lightBootsTexture2d, Texture2D keyTexture2d)
            : this(texture2d, game)
        {
            _defaultSpriteFont = defaultSpriteFont;
            _powerGlovesTexture2d = powerGlovesTexture2d;
            _matchesTexture2d = matchesTexture2d;
            _lightBootsTexture2d = lightBootsTexture2d;
            _keyTexture2d = keyTexture2d;

            // The chained constructor and the field initializers have already run, so _keys is
            // allocated with eight slots. The loop lays them out as four columns 80 px apart and
            // two rows 35 px apart. For example, cnt 5 goes to column 1, row 1, which is (305,
            // 350).
            for (int cnt = 0; cnt < _keys.Length; cnt++)
            {
                _keys[cnt] = new Vector2(225 + (80 * (cnt % 4)), 315 + (35 * (cnt / 4)));
            }
        }

        public bool KeyReleased = true;
        Vector2 PowerGlovesBuy = new Vector2(310, 200);
        Vector2 MatchesBuy = new Vector2(310, 240);
        Vector2 PowerGloves = new Vector2(290, 160);
        Vector2 Matches = new Vector2(290, 200);
        Vector2 LightBoots = new Vector2(290, 240);
        Vector2 LightBootsBuy = new Vector2(310, 280);

        Vector2 _powerGlovesPosition = new Vector2(425, 155);
        Vector2 _powerGlovesBuyPosition = new Vector2(544, 190);

        Vector2 _matchesPosition = new Vector2(420, 196);
        Vector2 _matchesBuyPosition = new Vector2(541, 236);

        Vector2 _lightBootsPosition = new Vector2(415, 224);
        Vector2 _lightBootsBuyPosition = new Vector2(536, 267);

        Vector2[] _keys = new Vector2[8];

        public ShowScreen(Texture2D texture2d, IGame game)
        {
            _texture2d = texture2d;
            _game = game;
        }

        public void UpdateFrameTime(GameTime gameTime)
        {
            // Time is added only while the value is at most 250, so it stops just past the
            // threshold. At 16.7 ms frames, 14 frames give 233.4 and the 15th brings it to 250.05,
            // after which it stays there.
            if (FrameTime <= 250)
                FrameTime += gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        Vector2 _position = new Vector2(300, 300);
        /// <summary>
        /// Index into _game.Key that DrawShop advances on every call to cycle the highlight colour
        /// of items the player can afford.
        /// </summary>
        int _buyColorIndex = 0;

        public void Update(GameTime gameTime, PlayerIndex playerIndex, 
            IScene scene, ButtonState buttonState, SoundEffect pickUp)
        {
            _game.Alpha = 255;
            // This runs before the close check, so if Start and Y are both up, KeyReleased is
            // already true for this frame.
            KeyRelease(playerIndex);

            // Closing needs three things: the delay has passed, the passed button is down, and
            // KeyReleased is true. It then hides all three overlays at once and restarts the
            // delay.
            if (FrameTime > 250)
            {
                if (buttonState == ButtonState.Pressed)
                {
                    if (KeyReleased)
                    {
                        FrameTime = 0;
                        scene.ShowControls = false;
                        scene.ShowEquipment = false;
                        scene.ShowShop = false;
                        KeyPress(true);
                    }
                }
            }

            // Elapsed play time is total game time minus the game's recorded start time, both in
            // milliseconds.
            scene.TS = TimeSpan.FromMilliseconds(gameTime.TotalGameTime.TotalMilliseconds - _game.StartTime);

            if (GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed)
            {
                _position.X -= 10;
            }

            if (GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed)
            {
                _position.X += 10;
            }

            if (GamePad.GetState(playerIndex).DPad.Up == ButtonState.Pressed)
            {
                _position.Y -= 10;
            }

            if (GamePad.GetState(playerIndex).DPad.Down == ButtonState.Pressed)
            {
                _position.Y += 10;
            }

            if (GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Released
                && GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Released)
            {
                KeyRelease(playerIndex);
            }

            // The outer test is true only when at least one item is not owned and its price (500,
            // 1000 or 1500) is no more than the current gold.
            if (!((_game.Gloves || _game.Gold < 500)
                && (_game.Matches || _game.Gold < 1000)
                && (_game.LightBoots || _game.Gold < 1500)))
            {
                if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed)
                {
                    bool pickedUp = false;

                    // Purchases are checked in order (gloves, then matches, then boots), and each
                    // one subtracts its price before the next is tested. With 1600 gold and
                    // nothing owned, gloves leave 1100 and matches leave 100, so the boots are not
                    // bought. One frame can therefore buy several items. Holding A keeps buying on
                    // later frames while anything is still affordable.
                    if (_game.Gloves == false && _game.Gold >= 500)
                    {
                        _game.Gloves = true;
                        _game.Gold -= 500;
                        pickedUp = true;
                    }

                    if (_game.Matches == false && _game.Gold >= 1000)
                    {
                        _game.Matches = true;
                        _game.Gold -= 1000;
                        pickedUp = true;
                    }

                    if (_game.LightBoots == false && _game.Gold >= 1500)
                    {
                        _game.LightBoots = true;
                        _game.Gold -= 1500;
                        pickedUp = true;
                    }

                    // The pick-up sound plays once per frame in which anything was bought, however
                    // many items that was.
                    if (pickedUp)
                        pickUp.Play();
                }
            }
        }

        public void KeyRelease(PlayerIndex playerIndex)
        {
            // Both Start and Y must be up before a new press is accepted, so the press that set
            // KeyPressed cannot act again while it is held.
            if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Released
                && GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Released)
            {
                KeyPress(false);
            }
        }

        public void KeyPress(bool keyPress)
        {
            if (keyPress)
            {
                KeyReleased = false;
                KeyPressed = true;
            }
            else
            {
                KeyReleased = true;
                KeyPressed = false;
            }
        }


        public void Draw(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice, IScene scene)
        {
            spriteBatch.Begin();
            // The controls image is stretched over the title-safe area. HUDDisplay is called only
            // after this batch ends, and is given white and false.
            spriteBatch.Draw(_texture2d, graphicsDevice.Viewport.TitleSafeArea, Color.White);
            spriteBatch.End();

            scene.HUDDisplay(spriteBatch, Color.White, false);
        }

        public void DrawEquipment(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice, IScene scene, IGame game)
        {
            // Owned items are drawn in white and unowned ones in gray, reading ownership from the
            // _game field. Each held key gets its own colour by slot, and missing keys are gray.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            spriteBatch.DrawString(_defaultSpriteFont, "Power Gloves", PowerGloves,
                _game.Gloves == true ? Color.White : Color.Gray);
            spriteBatch.DrawString(_defaultSpriteFont, "Matches", Matches,
                _game.Matches == true ? Color.White : Color.Gray);
            spriteBatch.DrawString(_defaultSpriteFont, "Light Boots", LightBoots,
                _game.LightBoots == true ? Color.White : Color.Gray);

            spriteBatch.Draw(_lightBootsTexture2d, _lightBootsPosition, null,
                _game.LightBoots == true ? Color.White : Color.Gray, 0.0f, Vector2.Zero, 0.17f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_powerGlovesTexture2d, _powerGlovesPosition, null,
                _game.Gloves == true ? Color.White : Color.Gray, 0.0f, Vector2.Zero, 0.25f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_matchesTexture2d, _matchesPosition, null,
                _game.Matches == true ? Color.White : Color.Gray, 0.0f, Vector2.Zero, 0.18f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[0], null,
                _game.Keys[0] == true ? Color.White : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[1], null,
                _game.Keys[1] == true ? Color.Blue : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[2], null,
                _game.Keys[2] == true ? Color.Green : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[3], null,
                _game.Keys[3] == true ? Color.DarkViolet : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[4], null,
                _game.Keys[4] == true ? Color.Red : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[5], null,
                _game.Keys[5] == true ? Color.Brown : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[6], null,
                _game.Keys[6] == true ? Color.Orange : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_keyTexture2d, _keys[7], null,
                _game.Keys[7] == true ? Color.Gold : Color.Gray, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);

            spriteBatch.End();
        }

        public void DrawShop(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice, IScene scene, IGame game)
        {
            // The index is incremented before it is compared, so it runs 1, 2, …, then wraps to 0.
            // With four colours that gives 1, 2, 3, 0, 1. As a result, affordable items change
            // colour every frame.
            if (++_buyColorIndex == _game.Key.Length)
                _buyColorIndex = 0;

            spriteBatch.Begin();

            // Power Gloves are gray when owned, white when gold is under 500, and otherwise take
            // the cycling colour.
            spriteBatch.DrawString(_defaultSpriteFont, "Power Gloves  =  " +
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} gold", 500), PowerGlovesBuy,
                _game.Gloves == true ? Color.Gray : _game.Gold < 500 ? Color.White : _game.Key[_buyColorIndex]);

            // Matches and boots are coloured by gold alone. Under 1000 neither is affordable, so
            // each is white or gray. From 1000 to 1499 only the matches cycle. At 1500 or more
            // both cycle unless owned.
            if (_game.Gold < 1000)
            {
                spriteBatch.DrawString(_defaultSpriteFont, "Matches  =  " + 
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} gold", 1000), MatchesBuy,
                    _game.Matches == true ? Color.Gray : Color.White);

                spriteBatch.DrawString(_defaultSpriteFont, "Light Boots = " +
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} gold", 1500), LightBootsBuy,
                    _game.LightBoots == true ? Color.Gray : Color.White);
            }
            else
                if (_game.Gold < 1500)
                {
                    spriteBatch.DrawString(_defaultSpriteFont, "Matches = " + 
                        string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} gold", 1000), MatchesBuy,
                        _game.Matches == true ? Color.Gray : _game.Key[_buyColorIndex]);

                    spriteBatch.DrawString(_defaultSpriteFont, "Light Boots = " +
                        string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} gold", 1500), LightBootsBuy,
                        _game.LightBoots == true ? Color.Gray : Color.White);
                }
                else
                {
                    spriteBatch.DrawString(_defaultSpriteFont, "Matches = " + 
                        string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} gold", 1000), MatchesBuy,
                        _game.Matches == true ? Color.Gray : _game.Key[_buyColorIndex]);

                    spriteBatch.DrawString(_defaultSpriteFont, "Light Boots = " + 
                        string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} gold", 1500), LightBootsBuy,
                        _game.LightBoots == true ? Color.Gray : _game.Key[_buyColorIndex]);
                }

            // Shop icons ignore gold: an owned item is gray and an unowned one is white.
            spriteBatch.Draw(_powerGlovesTexture2d, _powerGlovesBuyPosition, null,
                _game.Gloves == true ? Color.Gray : Color.White, 0.0f, Vector2.Zero, 0.25f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_matchesTexture2d, _matchesBuyPosition, null,
                _game.Matches == true ? Color.Gray : Color.White, 0.0f, Vector2.Zero, 0.18f, SpriteEffects.None, 0.0f);

            spriteBatch.Draw(_lightBootsTexture2d, _lightBootsBuyPosition, null,
                _game.LightBoots == true ? Color.Gray : Color.White, 0.0f, Vector2.Zero, 0.17f, SpriteEffects.None, 0.0f);

            spriteBatch.End();
        }
        }
}
