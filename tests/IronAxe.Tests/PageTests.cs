/*
 * Drives the real game through TestGame, holding pad-one buttons frame by frame, to check what a
 * level opens over play: the controls, equipment and shop pages, the exit question and the tile
 * editor held on the right stick. Each test starts its own game, reaches the first level with
 * StartGame, then checks the level's flags, the player's position, drawn pixels or bought items.
 * The last test uses reflection to reach every level and each enemy's private platform list.
 */
using System.Linq;
using IronAxe.Objects;
using IronAxe.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace IronAxe.Tests
{
    /// <summary>
    /// The pages a level opens over itself, and the level editor.
    /// </summary>
    public class PageTests
    {
        [Fact]
        public void StartOpensTheControlsPageWhichHoldsThePlayUntilStartClosesIt()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                game.Press(1, Buttons.Start);
                Assert.True(level.ShowControls);

                // Twenty frames of holding right while the page is up must leave X at 300, so the
                // page stops movement.
                TestGame.Hold(Buttons.DPadRight);
                game.Step(20);
                Assert.Equal(300, level.PCSprite.Position.X);

                game.Press(1, Buttons.Start);
                Assert.False(level.ShowControls);
            }
        }

        [Fact]
        public void YOpensTheEquipmentPageWithTheOwnedKeysInColour()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                // Keys counts from zero, so index 1 is the second slot, the one the drawing check
                // below expects in blue.
                game.Keys[1] = true;
                game.Press(1, Buttons.Y);
                Assert.True(level.ShowEquipment);

                // The second key slot is blue, the third still gray.
                game.Draw();
                // Pixel reads the back buffer at y * width + x, so both points sit on row 330, 80
                // pixels apart, one in each slot.
                var owned = game.Pixel(330, 330);
                var missing = game.Pixel(410, 330);
                Assert.True(owned.B > 150 && owned.R < 30 && owned.G < 30, owned.ToString());
                // Missing means gray: all three channels equal and each above 50.
                Assert.True(missing.R == missing.G && missing.G == missing.B && missing.R > 50, missing.ToString());

                game.Step(20);
                game.Press(1, Buttons.Y);
                Assert.False(level.ShowEquipment);
            }
        }

        [Fact]
        public void BOpensTheShopWhereABuysWhatTheGoldCoversAndStartClosesIt()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                // From 1600 gold, one A press must buy the gloves and the matches and leave 100,
                // so 1500 is spent while the boots stay unbought.
                game.Gold = 1600;
                game.Press(1, Buttons.B);
                Assert.True(level.ShowShop);

                game.Press(1, Buttons.A);
                Assert.True(game.Gloves);
                Assert.True(game.Matches);
                Assert.False(game.LightBoots);
                Assert.Equal(100, game.Gold);

                game.Step(20);
                // Start here closes the shop without opening the controls page, as both flags are
                // checked false.
                game.Press(1, Buttons.Start);
                Assert.False(level.ShowShop);
                Assert.False(level.ShowControls);

                // The shop opens again later.
                game.Step(20);
                game.Press(1, Buttons.B);
                Assert.True(level.ShowShop);
            }
        }

        [Fact]
        public void BackAsksBeforeLeavingNoReturnsToPlayAndYesGoesToTheTitle()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                var title = game.Field<Title>("_title");
                // The player is moved off X 300 so that the reset after Yes can be seen.
                level.PCSprite.Position.X = 350;
                game.Press(1, Buttons.Back);
                Assert.True(level.ExitConfirm);

                // The A press that says No does not make the player jump.
                game.Step(20);
                // A is held two frames and then released; the exit page must take it as No, and
                // the player must not jump.
                game.Press(2, Buttons.A);
                Assert.False(level.ExitConfirm);
                Assert.False(level.PCSprite.IsJumping);

                game.Press(1, Buttons.Back);
                game.Step(20);
                // Right moves the choice from No to Yes before A confirms it.
                game.Press(1, Buttons.DPadRight);
                game.Step(20);
                game.Press(1, Buttons.A);
                Assert.Same(title, game.Scene);
                Assert.Same(title.Music, MediaPlayer.Queue.ActiveSong);
                Assert.False(level.ExitConfirm);
                Assert.Equal(300, level.PCSprite.Position.X);
            }
        }

        [Fact]
        public void HoldingTheRightStickEditsTheLevelsTiles()
        {
            using (var game = new TestGame())
            {
                // Outside a level there are no tiles to edit, and the title goes on.
                var title = game.ToTitle();
                TestGame.Hold(Buttons.RightStick);
                game.Step();
                Assert.Same(title, game.Scene);
                Assert.False(title.LevelEdit);
                TestGame.Hold();

                var level = game.StartGame();
                var tiles = level.Tiles.TilesDraw.Count;

                TestGame.Hold(Buttons.RightStick);
                game.Step();
                Assert.True(level.LevelEdit);
                // On entering edit mode the tile cursor jumps to the player's position.
                Assert.Equal(level.PCSprite.Position, level.Tiles.Position);

                TestGame.Hold(Buttons.RightStick, Buttons.DPadRight);
                // Three frames with right held move the cursor 30, ten pixels a frame.
                game.Step(3);
                Assert.Equal(level.PCSprite.Position.X + 30, level.Tiles.Position.X);

                var tile = level.Tiles.SourceRectangle;
                // Pushing the left stick right, with the right stick still held, changes which
                // tile image the cursor shows.
                TestGame.Hold(new Vector2(1, 0), Buttons.RightStick);
                game.Step();
                Assert.NotEqual(tile, level.Tiles.SourceRectangle);

                // One frame with only the right stick held lets the left stick return to centre
                // before LeftStick is pressed to place the cursor's tile where the cursor stands.
                TestGame.Hold(Buttons.RightStick);
                game.Step();
                TestGame.Hold(Buttons.RightStick, Buttons.LeftStick);
                game.Step();
                Assert.Equal(tiles + 1, level.Tiles.TilesDraw.Count);
                Assert.Equal(level.Tiles.Position, level.Tiles.TilesDraw.Last().Position);

                TestGame.Hold();
                game.Step();
                Assert.False(level.LevelEdit);
            }
        }

        [Fact]
        public void EveryLevelsEnemiesPatrolThatLevelsOwnPlatforms()
        {
            using (var game = new TestGame())
            {
                // Every private instance field of MainGame typed Inside, plus each entry of
                // _inside_a, is checked; each enemy must hold the same Platforms object as its
                // level, not an equal copy.
                var levels = typeof(MainGame).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Where(field => field.FieldType == typeof(Inside)).Select(field => (Inside)field.GetValue(game))
                    .Concat(game.Field<Inside[]>("_inside_a"));

                foreach (var level in levels)
                {
                    foreach (var enemy in TestGame.Groups(level).SelectMany(group => group.Sprites))
                    {
                        Assert.Same(level.Platforms, TestGame.Read(enemy, typeof(Enemy), "_platforms"));
                    }
                }
            }
        }
    }
}
