// Stand-in for the Xbox 360 controller: the game reads the pad only through
// GamePad.GetState(PlayerIndex), and this class, in the game's own namespace, is found before
// MonoGame's by every file under IronAxe. A connected pad, and pads two to four, are read as
// MonoGame reads them. Pad one without a pad is the keyboard: arrows = D-pad, Space = A, X = X,
// Y = Y, B = B, Enter = Start, Escape = Back, W/A/S/D = left stick at full tilt, Q = left-stick
// press, E = right-stick press.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace IronAxe
{
    public static class GamePad
    {
        /// <summary>
        /// Set by a test: the state pad one returns until the test clears it with null.
        /// </summary>
        public static GamePadState? PlayerOneState;

        static readonly Dictionary<Keys, Buttons> _keyButtons = new Dictionary<Keys, Buttons>
        {
            { Keys.Up, Buttons.DPadUp },
            { Keys.Down, Buttons.DPadDown },
            { Keys.Left, Buttons.DPadLeft },
            { Keys.Right, Buttons.DPadRight },
            { Keys.Space, Buttons.A },
            { Keys.X, Buttons.X },
            { Keys.Y, Buttons.Y },
            { Keys.B, Buttons.B },
            { Keys.Enter, Buttons.Start },
            { Keys.Escape, Buttons.Back },
            { Keys.Q, Buttons.LeftStick },
            { Keys.E, Buttons.RightStick }
        };

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex != PlayerIndex.One)
            {
                return Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
            }

            if (PlayerOneState.HasValue)
            {
                return PlayerOneState.Value;
            }

            var pad = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
            if (pad.IsConnected)
            {
                return pad;
            }

            var keyboard = Keyboard.GetState();
            var buttons = new List<Buttons>();
            foreach (var keyButton in _keyButtons)
            {
                if (keyboard.IsKeyDown(keyButton.Key))
                {
                    buttons.Add(keyButton.Value);
                }
            }

            var stick = Vector2.Zero;
            stick.X = (keyboard.IsKeyDown(Keys.D) ? 1 : 0) - (keyboard.IsKeyDown(Keys.A) ? 1 : 0);
            stick.Y = (keyboard.IsKeyDown(Keys.W) ? 1 : 0) - (keyboard.IsKeyDown(Keys.S) ? 1 : 0);

            return new GamePadState(stick, Vector2.Zero, 0, 0, buttons.ToArray());
        }
    }
}
