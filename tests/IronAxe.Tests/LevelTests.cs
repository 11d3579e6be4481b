/*
 * Tests play the levels through TestGame: buttons are held or pressed on pad one, frames are
 * stepped, and positions, scenes, music and items are checked. Most tests clear the enemies first
 * so that only the rule under test can move the player or cost a life. Levels are reached by their
 * private field names, such as _inside_11 for 2-1, and generated rooms through the _inside_a
 * array. Coordinates are in pixels with y growing downwards, so a smaller Bottom means higher up;
 * the player spawns at (300, 284) with his feet on Inside.FLOOR.
 */
using System.Linq;
using IronAxe.Objects;
using IronAxe.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace IronAxe.Tests
{
    /// <summary>
    /// Playing the levels: moving, leaving, the warp room, and the rules they rest on.
    /// </summary>
    public class LevelTests
    {
        [Fact]
        public void ThePlayerWalksJumpsOntoAPlatformAndTheCameraFollows()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                TestGame.ClearEnemies(level);
                var player = level.PCSprite;
                // Before any frame the player already stands with his feet on the floor line.
                Assert.Equal(Inside.FLOOR, player.CollisionRectangle.Bottom);

                // The platform at (600, 360) stands 30 pixels above the floor line.
                TestGame.Hold(Buttons.DPadRight);
                // Holding right for 120 frames takes the player from x 300 to x 543, short of the
                // platform.
                game.Step(120);
                Assert.Equal(543, player.Position.X);

                // The jump starts with right held; right stays held for 30 frames of the rise,
                // then is let go for 30 frames so the player can land.
                game.Press(1, Buttons.A, Buttons.DPadRight);
                TestGame.Hold(Buttons.DPadRight);
                game.Step(30);
                TestGame.Hold();
                game.Step(30);
                // Gravity pulls 2 pixels at a time, so the player lands up to one pixel above.
                Assert.InRange(player.CollisionRectangle.Bottom, 359, 360);
                // He lands somewhere along the platform beyond x 551, not back on the floor.
                Assert.InRange(player.Position.X, 551, 750);
                // The camera keeps the player at x 400 on screen: with the player at 600 the
                // offset is -200.
                Assert.Equal(-(int)(player.Position.X - 400), level.OffsetCamera);
                // TS is the level clock; the steps above add up to between 3 and 4 seconds.
                Assert.InRange(level.TS.TotalSeconds, 3, 4);
            }
        }

        [Fact]
        public void ALevelsEndLeadsToTheNextInPlayOrderAndTheLastRoomToTheEnding()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                // Leaving 1-1 leads to 1-2, switches to that level's music, starts the fade and
                // puts the player at the spawn.
                var next = game.LeaveLevel(level);
                Assert.Equal("Level 1-2", next.Name);
                Assert.Same(next.Music, MediaPlayer.Queue.ActiveSong);
                Assert.True(game.StartFade);
                Assert.Equal(new Vector2(300, 284), next.ControlSprite.Position);

                // Play order is not number order: 1-5 leads to 1-10, and 1-10 to 1-6.
                Assert.Equal("Level 1-10", game.LeaveLevel(game.Enter("_inside_5")).Name);
                Assert.Equal("Level 1-6", game.LeaveLevel((Inside)game.Scene).Name);

                using (new FullVersion())
                {
                    // The generated rooms end at index 49, Level 10-10, and leaving it opens the
                    // ending, in the full version.
                    var rooms = game.Field<Inside[]>("_inside_a");
                    Assert.Equal("Level 10-10", rooms[49].Name);
                    Assert.Same(game.Field<IScene>("_outside"), game.LeaveLevel(game.Enter(rooms[49])));
                }
            }
        }

        [Fact]
        public void XStrikesTheEnemyBesideThePlayerAndTheAxeTheOneFurtherOn()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                var player = level.PCSprite;
                var skeletons = TestGame.Group(level, "_skeletons").Sprites;
                // One skeleton stands 10 pixels from the player, the other 200 pixels on, both at
                // floor height.
                skeletons[0].Position = new Vector2(player.Position.X + 10, 284);
                skeletons[1].Position = new Vector2(player.Position.X + 200, 284);

                // A single X press kills the near skeleton at once and also sends the axe out.
                game.Press(1, Buttons.X);
                Assert.True(skeletons[0].DeadAnimation.Enable);
                Assert.True(player.Axe.Enable);

                // The axe reaches the far skeleton within 60 frames; lives still at 3 show the
                // player was never hit.
                game.StepUntil(() => skeletons[1].DeadAnimation.Enable, 60);
                Assert.Equal(3, game.Lives);
            }
        }

        [Fact]
        public void TheAirStrikeNeedsLightBootsAndTheAxeAllThreeLives()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                TestGame.ClearEnemies(level);
                var player = level.PCSprite;

                // With two lives and no light boots, X in the air gives neither an air strike nor
                // an axe.
                game.Lives = 2;
                game.Press(1, Buttons.A, Buttons.DPadRight);
                TestGame.Hold(Buttons.DPadRight, Buttons.X);
                game.Step(5);
                Assert.False(player.JumpAttack);
                Assert.False(player.Axe.Enable);

                // One air strike a jump, and the next after 300 ms on the move.
                game.LightBoots = true;
                TestGame.Hold();
                // Sixty frames let the player land before the next jump.
                game.Step(60);
                game.Press(1, Buttons.A, Buttons.DPadRight);
                TestGame.Hold(Buttons.DPadRight);
                // Twenty frames into the jump, X is added to the held right.
                game.Step(20);
                TestGame.Hold(Buttons.DPadRight, Buttons.X);
                game.Step();
                Assert.True(player.JumpAttack);

                // With all three lives the axe flies, aimed up with the D-pad.
                TestGame.Hold();
                game.Step(60);
                // Back at three lives, X with up aims the axe upwards.
                game.Lives = 3;
                game.Press(1, Buttons.X, Buttons.DPadUp);
                Assert.True(player.Axe.Enable);
                var y = player.Axe.Position.Y;
                game.Step(10);
                // Over 10 frames the axe climbs 40 pixels, 4 a frame.
                Assert.Equal(y - 40, player.Axe.Position.Y);
            }
        }

        [Fact]
        public void ThePowerGlovesPushAMovableBlockThatOtherwiseBlocks()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                TestGame.ClearEnemies(level);
                var player = level.PCSprite;
                // Single fails the test unless 1-1 has exactly one movable tile.
                var block = level.Tiles.TilesDraw.Single(tile => tile.Movable);
                // The player starts 80 pixels left of the block at x 1350.
                player.Position.X = 1270;

                TestGame.Hold(Buttons.DPadRight);
                game.Step(30);
                // Without gloves the block stays put and stops the player between x 1280 and 1300.
                Assert.Equal(1350, block.Position.X);
                Assert.InRange(player.Position.X, 1280, 1300);

                game.Gloves = true;
                // With gloves the same held right pushes the block past x 1450, with the player
                // following past 1380.
                game.Step(40);
                Assert.True(block.Position.X > 1450);
                Assert.True(player.Position.X > 1380);

                // A reset puts the pushed block back at x 1350.
                level.Reset(false);
                Assert.Equal(1350, block.Position.X);
            }
        }

        [Fact]
        public void AWarpTileLeadsToTheFoggyRoomWhoseEndLeadsBackToTheLevelsEnd()
        {
            // The full-version scope is opened before the game is built and stays open for the
            // whole test.
            using (new FullVersion())
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                TestGame.ClearEnemies(level);
                var warp = game.Field<Warp>("_warp");

                // The warp tile of 1-1 stands at x 1530.
                level.PCSprite.Position.X = 1500;
                TestGame.Hold(Buttons.DPadRight);
                game.StepUntil(() => game.Scene == warp, 120);
                TestGame.Hold();
                Assert.Same(game.Field<Song>("_warpMusic"), MediaPlayer.Queue.ActiveSong);
                // With NextKey at 0, even, the room holds a key and no boss.
                Assert.True(warp.KeyEnable);
                Assert.False(warp.Boss);

                // The room's key stands at x 2300.
                warp.PCSprite.Position.X = 2290;
                game.Step();
                Assert.True(game.Keys[0]);
                Assert.Equal(1, game.NextKey);

                // On Hard the ghost comes back 50 pixels from a player standing still, and on
                // the left too it appears clear of him.
                game.DifficultyLevel = 3;
                // The ghost's private sprite effect is polled for up to 3000 frames; the player
                // must still be alive when it becomes None.
                game.StepUntil(() => (SpriteEffects)TestGame.Read(warp, typeof(Warp), "_ghostSpriteEffect") == SpriteEffects.None, 3000);
                Assert.False(warp.PCSprite.DeadAnimation.Enable);

                // Walking right past the room's end leads back to 1-1 with the player at
                // Inside.END, and one more frame there leads on to 1-2.
                warp.PCSprite.Position.X = Inside.END - 10;
                TestGame.Hold(Buttons.DPadRight);
                game.StepUntil(() => game.Scene == level, 120);
                Assert.Equal(Inside.END, level.PCSprite.Position.X);
                TestGame.Hold();
                game.Step();
                Assert.Equal("Level 1-2", game.Scene.Name);

                // With NextKey odd the boss waits in the warp room instead of a key.
                level = game.Enter("_inside");
                level.PCSprite.Position.X = 1500;
                TestGame.Hold(Buttons.DPadRight);
                game.StepUntil(() => game.Scene == warp, 120);
                Assert.True(warp.Boss);
                Assert.False(warp.KeyEnable);
            }
        }
        [Fact]
        public void ThePlayerStopsAtTheFloorLineOnSolidTilesAndAtTheWalls()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                TestGame.ClearEnemies(level);
                var player = level.PCSprite;

                // From an odd height the last pull is one pixel, onto the line.
                player.Position.Y = 201;
                game.Step(60);
                Assert.Equal(Inside.FLOOR, player.CollisionRectangle.Bottom);

                // The block at (1650, 290).
                player.Position = new Vector2(1660, 100);
                game.Step(120);
                Assert.Equal(290, player.CollisionRectangle.Bottom);

                // The left wall stands at x 40 to 190.
                player.Position = new Vector2(300, 284);
                TestGame.Hold(Buttons.DPadLeft);
                game.Step(60);
                Assert.InRange(player.Position.X, 190, 200);
            }
        }

        [Fact]
        public void ResetKeepsTheLayoutAndARoomNumberAlwaysMakesTheSameRoom()
        {
            using (var game = new TestGame())
            {
                // 2-1 has walls, a ceiling, a row of tiles and its gold at (1110, 200).
                var level = game.Level("_inside_11");
                var platforms = level.Platforms.Count;
                var tiles = level.Tiles.TilesDraw.Count;
                level.Reset(false);
                Assert.Equal(platforms, level.Platforms.Count);
                Assert.Equal(tiles, level.Tiles.TilesDraw.Count);
                Assert.Equal(new Vector2(1110, 200), level.Gold.Position);

                // The first generated room holds the two walls' 8 pieces and its 4 platforms: 12
                // in all.
                var room = game.Field<Inside[]>("_inside_a")[0];
                var layout = room.Platforms.Select(platform => platform.Position).ToList();
                Assert.Equal(8 + 4, layout.Count);
                // Reset with 51 rebuilds the same layout, so 51 is the number this room was made
                // from; 52 gives another.
                room.Reset(51);
                Assert.Equal(layout, room.Platforms.Select(platform => platform.Position));
                room.Reset(52);
                Assert.NotEqual(layout, room.Platforms.Select(platform => platform.Position));
            }
        }

        [Fact]
        public void EveryGeneratedRoomsPlatformsCanBeClimbedWithOneJumpFromTheFloor()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                TestGame.ClearEnemies(level);
                var player = level.PCSprite;
                // Records the highest the feet get, the smallest Bottom, over 60 frames of one
                // jump from the floor.
                var highest = player.CollisionRectangle.Bottom;
                game.Press(1, Buttons.A);
                for (var i = 0; i < 60; i++)
                {
                    highest = System.Math.Min(highest, player.CollisionRectangle.Bottom);
                    game.Step();
                }

                // After the two walls' eight pieces come the room's four platforms.
                var rooms = Enumerable.Range(21, 30).Select(number => game.Level("_inside_" + number))
                    .Concat(game.Field<Inside[]>("_inside_a"));
                foreach (var room in rooms)
                {
                    foreach (var platform in room.Platforms.Skip(8).Take(4))
                    {
                        // A platform top lower than the jump's highest point (a greater y) can be
                        // landed on with one jump.
                        Assert.True(platform.CollisionRectangle.Top > highest, room.Name + " has a platform at " + platform.Position);
                    }
                }
            }
        }
    }
}
