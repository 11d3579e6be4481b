/*
 * Declares the game-wide contract for scene switching, exit confirmation, a fade animation
 * advanced by GameTime with its alpha and flags, and the player's run state: gold, lives,
 * difficulty, equipment flags and collected keys.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IronAxe.Objects;
using IronAxe.Scenes;
using Microsoft.Xna.Framework.Media;

namespace IronAxe
{
    public interface IGame
    {
        void SetScene(IScene scene);
        void SetNextScenes();
        PlayerIndex PlayerIndex { get; set; }
        void ExitGame(bool exitToTitle);
        void ExitConfirmCancel();
        void SetKeyPress();
        double StartTime { get; set; }
        byte Alpha { get; set; }
        bool StartFade { get; set; }
        bool FadeOut { get; set; }
        void StartFadeAnimation(GameTime gameTime);
        void FadeOutAnimation(GameTime gameTime);
        double SceneNameTime { get; set; }
        int Gold { get; set; }
        int Lives { get; set; }
        bool Auto { get; set; }
        bool Gloves { get; set; }
        bool Matches { get; set; }
        bool GrapplingHook { get; set; }
        int DifficultyLevel { get; set; }
        bool Cheat { get; set; }
        bool LightBoots { get; set; }
        /// <summary>
        /// Keys and Key are settable arrays, so a caller can replace the whole array as well as
        /// change single entries.
        /// </summary>
        bool[] Keys { get; set; }
        int NextKey { get; set; }
        Color[] Key { get; set; }
    }
}
