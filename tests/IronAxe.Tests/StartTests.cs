/*
 * Checks the path from launch to play on the real game, stepped through TestGame at 60 updates a
 * second: the splash and title, the title menu's difficulty choice, Exit Game and Buy Game,
 * direction codes typed on the title, the storyline into level 1-1, and the trial and difficulty
 * rules applied when a level is left. FullVersion turns trial mode off for a using block and back
 * on after it. ConsoleOf captures what a run writes to the console, and TestCrash drives the crash
 * screen by hand.
 */
using System;
using System.IO;
using System.Linq;
using IronAxe.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace IronAxe.Tests
{
    /// <summary>
    /// From the splash through the title menu and the storyline to the first level, and the
    /// checks that decide where play may go.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheSplashFadesInAndOutThenTheTitleComesWithItsMusic()
        {
            using (var game = new TestGame())
            {
                var title = game.Field<Title>("_title");
                // The splash is the scene once the constructor's first frame has run.
                Assert.Same(game.Field<Studios>("_studios"), game.Scene);

                // 255 updates of fade-in and four seconds at full opacity come before the fade-out.
                game.Step(600);
                // 600 frames is ten seconds, past the 495 frames of fade-in and hold, so the
                // fade-out is under way but not yet finished.
                Assert.Same(game.Field<Studios>("_studios"), game.Scene);

                // The title must arrive within 300 more frames and start its song.
                game.StepUntil(() => game.Scene == title, 300);
                Assert.Same(title.Music, MediaPlayer.Queue.ActiveSong);
            }
        }

        [Fact]
        public void AChoiceOfDifficultyStartsTheStorylineOnceTheTitleHasFadedIn()
        {
            using (var game = new TestGame())
            {
                var title = game.Field<Title>("_title");
                game.StepUntil(() => game.Scene == title);

                // Past the one-second wait, but before the fade-in ends: the level is set, the
                // title stays.
                game.Step(70);
                // Start opens the difficulty choice; Down then A takes the second entry and sets
                // difficulty 2.
                game.Press(1, Buttons.Start);
                Assert.True(title.DifficultySelection);
                game.Press(1, Buttons.DPadDown);
                game.Press(1, Buttons.A);
                Assert.Equal(2, game.DifficultyLevel);
                Assert.Same(title, game.Scene);

                // After 130 more frames the fade-in is over; the highlight still rests on the
                // second entry, so one more Down reaches the third, and A now leads to the
                // storyline.
                game.Step(130);
                game.Press(1, Buttons.DPadDown);
                game.Press(1, Buttons.A);
                Assert.Equal(3, game.DifficultyLevel);
                Assert.Same(game.Field<Storyline>("_storyline"), game.Scene);
            }
        }

        [Fact]
        public void ExitGameEndsTheProgram()
        {
            using (var game = new TestGame())
            {
                game.ToTitle();
                // Up from Start moves the highlight to Exit Game; A on it sets the base Game's
                // private _shouldExit, which Exited reads.
                game.Press(1, Buttons.DPadUp);
                Assert.False(game.Exited);
                game.Press(1, Buttons.A);
                Assert.True(game.Exited);
            }
        }

        /// <summary>
        /// Runs the test in a new game and returns what it wrote on the console.
        /// </summary>
        static string ConsoleOf(Action<TestGame> test)
        {
            // The old writer is put back in the finally block, so a failing assertion does not
            // leave later tests writing into this StringWriter; the game is disposed while output
            // is still captured.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                using (var game = new TestGame())
                {
                    test(game);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            return output.ToString();
        }

        [Fact]
        public void BuyGameShowsTheMarketplaceForThatPadAndTheGameStaysInTrial()
        {
            var output = ConsoleOf(game =>
            {
                var title = game.ToTitle();
                // Down then A picks Buy Game; afterwards the game must still be in trial mode,
                // with the highlight back on Start so that the next A opens the difficulty choice.
                game.Press(1, Buttons.DPadDown);
                game.Press(1, Buttons.A);

                Assert.True(Guide.IsTrialMode);
                // The highlight is back on Start.
                Assert.False(title.DifficultySelection);
                game.Press(1, Buttons.A);
                Assert.True(title.DifficultySelection);
            });

            // The captured output must name player One, the pad that made the choice.
            Assert.Contains("player One", output);
        }

        static void EnterCode(TestGame game, string code)
        {
            // Each character is one two-frame press: U, D and L map to their d-pad buttons, and
            // any other character to DPadRight.
            foreach (var direction in code)
            {
                game.Press(1, direction == 'U' ? Buttons.DPadUp : direction == 'D' ? Buttons.DPadDown :
                    direction == 'L' ? Buttons.DPadLeft : Buttons.DPadRight);
            }
        }

        [Fact]
        public void TheAllItemsCodeWorksInTheFullVersionOnly()
        {
            using (var game = new TestGame())
            {
                game.ToTitle();
                // Typed in trial mode the code changes nothing; the same code under FullVersion
                // sets the cheat flag and all three items, which stay after trial mode returns.
                EnterCode(game, "UDLRRULRU");
                Assert.False(game.Cheat);
                Assert.False(game.Gloves);

                using (new FullVersion())
                {
                    EnterCode(game, "UDLRRULRU");
                }

                Assert.True(game.Cheat);
                Assert.True(game.Gloves);
                Assert.True(game.Matches);
                Assert.True(game.LightBoots);
            }
        }

        [Theory]
        [InlineData("RLUDDULRU", "Level 3-1")]
        [InlineData("LURDDULRU", "Level 5-1")]
        [InlineData("LRUUDDLRL", "Level 7-1")]
        [InlineData("DRLURRDDL", "Level 9-1")]
        public void AJumpCodeStartsTheGameFurtherOn(string code, string level)
        {
            using (new FullVersion())
            using (var game = new TestGame())
            {
                game.ToTitle();
                EnterCode(game, code);
                // Up and Down also move the highlight between Start and Exit Game; an odd count
                // of them leaves it on Exit Game.
                if (code.Count(direction => direction == 'U' || direction == 'D') % 2 == 1)
                {
                    game.Press(1, Buttons.DPadDown);
                }

                // Start opens the difficulty choice and A takes its first entry; the scene that
                // follows must carry the coded level's name.
                game.Press(1, Buttons.Start);
                game.Press(1, Buttons.A);
                Assert.Equal(level, game.Scene.Name);
            }
        }

        [Fact]
        public void TheStorylineLeadsToLevel1_1AsANewGameAfterTenSeconds()
        {
            using (var game = new TestGame())
            {
                // Values left from an earlier game, to see what a new game resets: lives go back
                // to 3, gold, next key and keys are cleared, and the gloves stay.
                game.Gold = 70;
                game.Lives = 1;
                game.Keys[2] = true;
                game.NextKey = 3;
                game.Gloves = true;

                game.ToTitle();
                game.Press(1, Buttons.Start);
                game.Press(1, Buttons.A);
                var storyline = game.Field<Storyline>("_storyline");

                // The red text spans two lines: "- Iron Axe" stands below the first line.
                game.Draw();
                var pixels = game.Pixels();
                var width = game.GraphicsDevice.PresentationParameters.BackBufferWidth;
                // Pixel index i lies on row i / width; the red rows must span more than one line
                // of the text's measured height, so the text is drawn on at least two lines.
                var redRows = Enumerable.Range(0, pixels.Length).Where(i => pixels[i].R > 200 && pixels[i].G < 50).Select(i => i / width).ToList();
                Assert.True(redRows.Max() - redRows.Min() > storyline.DefaultSpriteFont.MeasureString(storyline.StorylineText).Y);

                // The A press took two frames, so 590 more stay just under the 600 frames of ten
                // seconds and the storyline is still up; 20 more pass it.
                game.Step(590);
                Assert.Same(storyline, game.Scene);
                game.Step(20);

                var first = game.Level("_inside");
                Assert.Same(first, game.Scene);
                Assert.Equal("Level 1-1", first.Name);
                Assert.Equal(3, game.Lives);
                Assert.Equal(0, game.Gold);
                Assert.Equal(0, game.NextKey);
                Assert.DoesNotContain(true, game.Keys);
                Assert.True(game.Gloves);
                Assert.Same(first.Music, MediaPlayer.Queue.ActiveSong);
                // The level's StartFade flag must be set and its TS timer under one second.
                Assert.True(game.StartFade);
                Assert.InRange(first.TS.TotalSeconds, 0, 1);
            }
        }

        [Fact]
        public void LeavingTheTrialLevelsGoesBackToTheTitleUnlessTheGameIsBought()
        {
            var output = ConsoleOf(game =>
            {
                // 1-6 is the last trial level in play order; it leads to 2-1.
                Assert.Same(game.Field<Title>("_title"), game.LeaveLevel(game.Enter("_inside_6")));

                // The same game, now bought, walks out of 1-6 into 2-1.
                using (new FullVersion())
                {
                    Assert.Equal("Level 2-1", game.LeaveLevel(game.Enter("_inside_6")).Name);
                }
            });

            Assert.Contains("player One", output);
        }

        [Theory]
        [InlineData(1, "Level 5-10")]
        [InlineData(2, "Level 5-1")]
        [InlineData(3, "Level 4-1")]
        public void EnteringLevel4_1JumpsAheadByDifficulty(int difficulty, string level)
        {
            using (new FullVersion())
            using (var game = new TestGame())
            {
                // Difficulty is set directly rather than through the title menu.
                game.DifficultyLevel = difficulty;
                Assert.Equal(level, game.LeaveLevel(game.Enter("_inside_30")).Name);
            }
        }

        /// <summary>
        /// The crash screen, stepped by hand.
        /// </summary>
        sealed class TestCrash : CrashDebugGame
        {
            public TestCrash(Exception exception) : base(exception)
            {
                // The first frame runs initialisation and loading and draws, so the back buffer
                // can be read right after construction.
                RunOneFrame();
            }

            public void Step()
            {
                // Every step passes a total of one second and an elapsed time of 1/60 second.
                Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1 / 60.0)));
            }
        }

        [Fact]
        public void TheCrashScreenShowsTheErrorAndBackExits()
        {
            try
            {
                // Pad one is released first so that a state left by another test cannot press Back
                // on the first update.
                TestGame.Hold();
                using (var crash = new TestCrash(new InvalidOperationException("boom")))
                {
                    var screen = new Color[crash.GraphicsDevice.PresentationParameters.BackBufferWidth * crash.GraphicsDevice.PresentationParameters.BackBufferHeight];
                    crash.GraphicsDevice.GetBackBufferData(screen);
                    // Any strongly red pixel counts as the error being shown.
                    Assert.Contains(screen, pixel => pixel.R > 200);

                    crash.Step();
                    // Without Back the crash screen stays; holding Back sets the base Game's
                    // private exit flag.
                    Assert.False((bool)TestGame.Read(crash, typeof(Game), "_shouldExit"));
                    TestGame.Hold(Buttons.Back);
                    crash.Step();
                    Assert.True((bool)TestGame.Read(crash, typeof(Game), "_shouldExit"));
                }
            }
            finally
            {
                // TestCrash is not a TestGame, whose Dispose would clear the held pad state, so it
                // is cleared here.
                GamePad.PlayerOneState = null;
            }
        }
    }
}
