using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IronAxe.Objects;
using IronAxe.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IronAxe.Tests
{
    /// <summary>
    /// The real game, stepped by hand at 60 updates a second, with pad one held by the test.
    /// </summary>
    public sealed class TestGame : MainGame
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);
        TimeSpan _total;

        public TestGame()
        {
            Hold();
            // Initialize and LoadContent run in the first frame.
            RunOneFrame();
        }

        public IScene Scene
        {
            get { return Field<IScene>("_scene"); }
        }

        public T Field<T>(string name)
        {
            return (T)Read(this, typeof(MainGame), name);
        }

        public static object Read(object owner, Type type, string name)
        {
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public Inside Level(string name)
        {
            return Field<Inside>(name);
        }

        public bool Exited
        {
            get { return (bool)Read(this, typeof(Game), "_shouldExit"); }
        }

        public void Step(int frames = 1)
        {
            for (var i = 0; i < frames; i++)
            {
                _total += Frame;
                Update(new GameTime(_total, Frame));
            }
        }

        /// <summary>
        /// Steps until the condition holds, and fails after the given number of frames.
        /// </summary>
        public void StepUntil(Func<bool> condition, int frames = 1200)
        {
            for (var i = 0; i < frames && !condition(); i++)
            {
                Step();
            }

            Assert.True(condition(), "the game did not get there in " + frames + " frames");
        }

        public static void Hold(params Buttons[] buttons)
        {
            Hold(Vector2.Zero, buttons);
        }

        public static void Hold(Vector2 leftStick, params Buttons[] buttons)
        {
            GamePad.PlayerOneState = new GamePadState(leftStick, Vector2.Zero, 0, 0, buttons);
        }

        /// <summary>
        /// Holds the buttons for the frames, then lets go for one frame.
        /// </summary>
        public void Press(int frames, params Buttons[] buttons)
        {
            Hold(buttons);
            Step(frames);
            Hold();
            Step();
        }

        public void Draw()
        {
            Draw(new GameTime(_total, Frame));
        }

        public Color Pixel(int x, int y)
        {
            return Pixels()[y * GraphicsDevice.PresentationParameters.BackBufferWidth + x];
        }

        /// <summary>
        /// The drawn screen, row by row.
        /// </summary>
        public Color[] Pixels()
        {
            var data = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
            GraphicsDevice.GetBackBufferData(data);
            return data;
        }

        /// <summary>
        /// Waits out the splash and the title's fade-in.
        /// </summary>
        public Title ToTitle()
        {
            var title = Field<Title>("_title");
            StepUntil(() => Scene == title);
            Step(200);
            return title;
        }

        /// <summary>
        /// From the title, Start then A on Easy, and the storyline's ten seconds.
        /// </summary>
        public Inside StartGame()
        {
            ToTitle();
            Press(1, Buttons.Start);
            Press(1, Buttons.A);
            var first = Level("_inside");
            StepUntil(() => Scene == first);
            return first;
        }

        /// <summary>
        /// Puts the player in a level the way the title's shortcuts do.
        /// </summary>
        public Inside Enter(string name)
        {
            return Enter(Level(name));
        }

        public Inside Enter(Inside level)
        {
            SetScene(level);
            level.Reset(false);
            Step();
            return level;
        }

        /// <summary>
        /// Walks right from just before the scene's end until the scene changes.
        /// </summary>
        public IScene LeaveLevel(IScene scene)
        {
            scene.ControlSprite.Position.X = Inside.END - 10;
            Hold(Buttons.DPadRight);
            StepUntil(() => Scene != scene, 200);
            Hold();
            // The next update applies the trial check to the new scene.
            Step();
            return Scene;
        }

        public static Enemies Group(Inside level, string group)
        {
            return (Enemies)Read(level, typeof(Inside), group);
        }

        public static Enemy FirstEnemy(Inside level, string group)
        {
            return Group(level, group).Sprites.First();
        }

        /// <summary>
        /// The level's four enemy groups, as the level itself goes through them.
        /// </summary>
        public static IEnumerable<Enemies> Groups(Inside level)
        {
            return (IEnumerable<Enemies>)typeof(Inside).GetMethod("EnemyGroups", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(level, null);
        }

        /// <summary>
        /// Takes every enemy out of the level, for the tests that are not about them.
        /// </summary>
        public static void ClearEnemies(Inside level)
        {
            foreach (var group in Groups(level))
            {
                group.Sprites.Clear();
            }
        }

        protected override void Dispose(bool disposing)
        {
            GamePad.PlayerOneState = null;
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The paid version, for the paths the trial check closes; the trial comes back after.
    /// </summary>
    public sealed class FullVersion : IDisposable
    {
        public FullVersion()
        {
            Guide.IsTrialMode = false;
        }

        public void Dispose()
        {
            Guide.IsTrialMode = true;
        }
    }
}
