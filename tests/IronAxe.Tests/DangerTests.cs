/*
 * Each test builds its own TestGame, places the player and enemies by hand, steps it frame by
 * frame and checks lives, the death animation, the scene, gold and keys. Enemies are fetched from
 * a level's private sprite groups by field name, and the game's private scenes by Field, so a
 * renamed field breaks these tests before any assertion runs. A run starts with three lives, as
 * the cheat test shows. The FullVersion scope is opened only around the steps that need the full
 * game.
 */
using System;
using System.Linq;
using IronAxe.Objects;
using IronAxe.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IronAxe.Tests
{
    /// <summary>
    /// What costs a life, what gives one, and what the player picks up.
    /// </summary>
    public class DangerTests
    {
        [Fact]
        public void ALiveEnemyOnThePlayerCostsALifeAndTheLevelRestarts()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                var player = level.PCSprite;
                var skeleton = TestGame.FirstEnemy(level, "_skeletons");
                // Moving the player off the spawn at x 300 makes the later restart visible.
                player.Position.X = 350;
                // Overlapping the player is enough for the hit on the next frame.
                skeleton.Position = player.Position;

                // A single frame both takes the life, from 3 to 2, and starts the death animation.
                game.Step();
                Assert.Equal(2, game.Lives);
                Assert.True(player.DeadAnimation.Enable);

                // Once the animation ends, the same level object is reset in place: the player is
                // back at the spawn and the skeleton at its StartPosition.
                game.StepUntil(() => !player.DeadAnimation.Enable, 130);
                Assert.Equal(new Vector2(300, 284), player.Position);
                Assert.Equal(skeleton.StartPosition, skeleton.Position);
                Assert.Same(level, game.Scene);
            }
        }

        [Fact]
        public void WithTheCheatTheDeathPlaysButNoLifeIsLost()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                // The cheat is switched on after StartGame, so the run begins as usual.
                game.Cheat = true;
                TestGame.FirstEnemy(level, "_skeletons").Position = level.PCSprite.Position;

                game.Step();
                Assert.True(level.PCSprite.DeadAnimation.Enable);
                Assert.Equal(3, game.Lives);
            }
        }

        [Theory]
        [InlineData("spear")]
        [InlineData("weapon")]
        [InlineData("poison")]
        [InlineData("rock")]
        public void SpearsSwungWeaponsReleasedPoisonAndFallingRocksCostALife(string danger)
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                var player = level.PCSprite;
                // Forty pixels to the right, at the floor height of 284.
                var beside = new Vector2(player.Position.X + 40, 284);

                switch (danger)
                {
                    case "spear":
                        // The first projectile enemy's spear is thrown at where the player stands.
                        level.EnemiesProjectile.Sprites.First().Spear.Start(player.Position);
                        break;
                    case "weapon":
                        // A skeleton at the end of its walk turns to face the player.
                        var skeleton = TestGame.FirstEnemy(level, "_skeletons");
                        // With start, end and position the same, the skeleton stays 40 pixels
                        // right of the player.
                        skeleton.Position = skeleton.StartPosition = skeleton.EndPosition = beside;
                        break;
                    case "poison":
                        var walker = TestGame.FirstEnemy(level, "_walkers");
                        // The walker is pinned 120 pixels to the right (40 + 80), farther off than
                        // the skeleton.
                        walker.Position = walker.StartPosition = walker.EndPosition = beside + new Vector2(80, 0);
                        break;
                    case "rock":
                        // Falling rocks are tried in 1-2, so level is reassigned and the assertion
                        // below looks at that room's player.
                        level = game.Enter("_inside_2");
                        TestGame.ClearEnemies(level);
                        level.PCSprite.Position.X = 1000;
                        break;
                }

                // Every case passes the same way: lives fall from 3 to 2 within 120 frames.
                game.StepUntil(() => game.Lives == 2, 120);
                Assert.True(level.PCSprite.DeadAnimation.Enable);
            }
        }

        [Fact]
        public void TheLastLifeLostLeadsToGameOverAndThenTheTitle()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                var gameover = game.Field<Gameover>("_gameover");
                // With one life left the next hit is the last.
                game.Lives = 1;
                TestGame.FirstEnemy(level, "_skeletons").Position = level.PCSprite.Position;

                game.StepUntil(() => game.Scene == gameover, 150);
                Assert.Equal(0, game.Lives);
                // Game over switches the music to its own song.
                Assert.Same(gameover.Music, MediaPlayer.Queue.ActiveSong);

                // After 590 frames game over still shows; within 20 more the title is up and lives
                // are back to 3.
                game.Step(590);
                Assert.Same(gameover, game.Scene);
                game.Step(20);
                Assert.Same(game.Field<Title>("_title"), game.Scene);
                Assert.Equal(3, game.Lives);
            }
        }

        [Fact]
        public void GoldIsPickedUpInTheFullVersionOnly()
        {
            using (var game = new TestGame())
            {
                // The gold of 1-2 stands at (1500, 370).
                var level = game.Enter("_inside_2");
                // Ten pixels left of the gold; two trial frames there leave the gold count at 0.
                level.PCSprite.Position.X = 1490;
                game.Step(2);
                Assert.Equal(0, game.Gold);

                using (new FullVersion())
                {
                    // From the same spot, one frame in the full version takes the gold's 100.
                    game.Step();
                    Assert.Equal(100, game.Gold);
                    Assert.True(level.Gold.Obtained);

                    // A fallen enemy leaves 10 to 49 gold.
                    var skeleton = TestGame.FirstEnemy(level, "_skeletons");
                    // The dead skeleton is put on the player, so its drop adds 10 to 49 to the
                    // 100: 110 to 149.
                    skeleton.Dead();
                    skeleton.Position = level.PCSprite.Position;
                    game.Step();
                    Assert.InRange(game.Gold, 110, 149);
                }
            }
        }

        [Fact]
        public void TheUnlitTorchGivesALifeBackWithTheMatchesUpToThree()
        {
            using (var game = new TestGame())
            {
                // The unlit torch of 1-1 stands at (2000, 300).
                var level = game.StartGame();
                // Cleared enemies keep anything else from touching the life count.
                TestGame.ClearEnemies(level);
                // Two lives leave room for the torch to give one back.
                game.Lives = 2;
                // Ten pixels left of the torch; without the matches nothing is taken.
                level.PCSprite.Position.X = 1990;
                game.Step();
                Assert.Equal(2, game.Lives);
                Assert.False(level.TorchNoFire.Obtained);

                // With the matches the torch is lit: lives go from 2 to 3.
                game.Matches = true;
                game.Step();
                Assert.Equal(3, game.Lives);
                Assert.True(level.TorchNoFire.Obtained);

                // Marking the torch untaken lets it be taken again, and lives stay at 3, the most
                // it gives.
                level.TorchNoFire.Obtained = false;
                game.Step();
                Assert.Equal(3, game.Lives);
            }
        }

        [Fact]
        public void ACarriersKeyIsTakenWhileNextKeyIsOddAndTheEighthLeadsToTheEnding()
        {
            using (var game = new TestGame())
            {
                var level = game.StartGame();
                var carrier = TestGame.FirstEnemy(level, "_skeletons");
                game.Step();
                // The carrier is given the key, killed and moved onto the player, so the next
                // frame offers its key.
                carrier.Key = true;
                carrier.Dead();
                carrier.Position = level.PCSprite.Position;

                // Even keys come from the warp room.
                game.NextKey = 6;
                game.Step();
                Assert.False(game.Keys[6]);

                // Seven is odd, so key 7 is taken, the game moves to the _outside scene, and
                // NextKey goes back to 0.
                game.NextKey = 7;
                game.Step();
                Assert.True(game.Keys[7]);
                Assert.Same(game.Field<IScene>("_outside"), game.Scene);
                Assert.Equal(0, game.NextKey);

                // Still in trial, Start on that scene leads straight to the title.
                game.Press(1, Buttons.Start);
                Assert.Same(game.Field<Title>("_title"), game.Scene);

                // In the full version the ending plays, and reached again it starts afresh: the
                // NPC walks in again, shown, and the time is taken anew.
                using (new FullVersion())
                {
                    var ending = game.Field<IScene>("_outside");
                    // NPCSprite is read by reflection, because the scene is only known as an
                    // IScene.
                    var npc = (Sprite)ending.GetType().GetField("NPCSprite").GetValue(ending);
                    // Enters 1-1 again with NextKey 7 and a dead key carrier on the player; two
                    // frames later the ending must be showing.
                    void TakeTheEighthKey()
                    {
                        level = game.Enter("_inside");
                        game.NextKey = 7;
                        carrier.Key = true;
                        carrier.Dead();
                        carrier.Position = level.PCSprite.Position;
                        game.Step(2);
                        Assert.Same(ending, game.Scene);
                    }

                    TakeTheEighthKey();
                    // After 120 frames the NPC is partly faded, and the ending's private _ts is
                    // recorded for the comparison below.
                    game.Step(120);
                    Assert.True(npc.Alpha < 255);
                    var time = (TimeSpan)TestGame.Read(ending, ending.GetType(), "_ts");
                    game.Press(1, Buttons.Start);

                    // The second visit starts over: alpha back at 255, the NPC at x 595 and _ts
                    // later than the time recorded.
                    TakeTheEighthKey();
                    Assert.Equal(255, npc.Alpha);
                    Assert.Equal(595, npc.Position.X);
                    Assert.True((TimeSpan)TestGame.Read(ending, ending.GetType(), "_ts") > time);
                }
            }
        }
    }
}
