/*
 * Tests the player's own controls on an emptied stage, one frame at a time. It covers walking
 * within the floor band, the jump, the length and chaining of attacks, held charges that heal or
 * fire a shot, carrying and throwing a floor item, and moving between stages at the edges. Each
 * assertion pins a per-frame speed or a frame count read back through the Driver.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        [Fact]
        public void ArrowsWalkInsideTheFloorBandAndZJumpsAndLands()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                game.ClearEnemies();
                object player = game.Player;
                float x = Driver.Float(player, "x");
                float oy = Driver.Float(player, "oy");

                game.Hold(10, Keys.Right);
                // 10 frames of Right add 30, so walking moves 3 pixels a frame.
                Assert.Equal(x + 30, Driver.Float(player, "x"));
                game.Hold(10, Keys.Up);
                // Up lowers oy by 2 a frame, on the ground y follows oy, and dir stays at the 1
                // that Right set.
                Assert.Equal(oy - 20, Driver.Float(player, "oy"));
                Assert.Equal(Driver.Float(player, "oy"), Driver.Float(player, "y"));
                Assert.Equal(1, game.P("dir"));

                game.Hold(30, Keys.Up);
                // Thirty more frames of Up would move oy 60 further, but it stops at 194, the top
                // of the floor band.
                Assert.Equal(194, Driver.Float(player, "oy"));
                game.Hold(10, Keys.Left);
                // Left walks back at the same 3 a frame and sets dir 2.
                Assert.Equal(x, Driver.Float(player, "x"));
                Assert.Equal(2, game.P("dir"));

                // Ten frames into the jump, y is more than 30 above the floor while oy stays put;
                // y returns to 194 on landing.
                game.Hold(1, Keys.Z);
                Assert.Equal(1, game.P("jumpf"));
                game.Hold(10);
                Assert.True(Driver.Float(player, "y") < 194 - 30);
                Assert.Equal(194, Driver.Float(player, "oy"));
                game.Until(() => game.P("jumpf") == 0, 60);
                Assert.Equal(194, Driver.Float(player, "y"));
            }
        }

        [Fact]
        public void AnAttackEndsAndTheThirdGroundHitIsTheFinisher()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                game.ClearEnemies();

                // An attack lasts 16 frames: attackf is 1 on the press frame and the 15 after it,
                // and 0 on the next.
                game.Hold(1, Keys.X);
                Assert.Equal(1, game.P("attackf"));
                game.Hold(15);
                Assert.Equal(1, game.P("attackf"));
                game.Hold(1);
                Assert.Equal(0, game.P("attackf"));

                game.Hold(5);
                // An X 5 frames after a swing ends counts as the chain's second hit. The third,
                // even after 21 idle frames, sets attackf 3, and the chain resets once that swing
                // ends.
                game.Hold(1, Keys.X);
                Assert.Equal(2, game.P("combocount"));
                game.Hold(21);
                game.Hold(1, Keys.X);
                Assert.Equal(3, game.P("attackf"));
                game.Until(() => game.P("attackf") == 0, 20);
                Assert.Equal(0, game.P("combocount"));

                // A chain that lapses starts again from its first hit.
                game.Hold(5);
                // C opens the chain at its first hit too.
                game.Hold(1, Keys.C);
                Assert.Equal(1, game.P("combocount"));
                game.Hold(41);
                Assert.Equal(0, game.P("combocount"));
            }
        }

        [Fact]
        public void HeldChargesHealAndFireAShotThatFlies()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                game.ClearEnemies();
                // hp 20 leaves room to heal below the mhp of 50.
                game.SetP("skill6", 1);
                game.SetP("skill8", 1);
                game.SetP("hp", 20);

                // After 100 frames of C, attackf is 10 and hp has risen but not past 50; letting
                // go ends it.
                game.Hold(100, Keys.C);
                Assert.Equal(10, game.P("attackf"));
                Assert.True(game.P("hp") > 20);
                Assert.True(game.P("hp") <= 50);
                game.Hold(1);
                Assert.Equal(0, game.P("attackf"));

                // 60 frames of X give attackf 12; on release it turns to 20 and a live kind 10
                // object appears in the pool.
                game.Hold(60, Keys.X);
                Assert.Equal(12, game.P("attackf"));
                game.Hold(1);
                Assert.Equal(20, game.P("attackf"));
                object shot = System.Array.Find(game.Pool("obj"), o => Driver.Int(o, "kind") == 10 && Driver.Int(o, "state") == 1);
                Assert.NotNull(shot);
                float x = Driver.Float(shot, "x");
                game.Hold(5);
                // 40 pixels in 5 frames is 8 a frame; 100 frames later the shot is gone, with
                // state 0.
                Assert.Equal(x + 40, Driver.Float(shot, "x"));
                game.Hold(100);
                Assert.Equal(0, Driver.Int(shot, "state"));
            }
        }

        [Fact]
        public void AFloorItemIsPickedUpThrownAndPickedUpAgain()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                game.ClearEnemies();
                object item = game.Pool("obj")[0];
                Assert.Equal(2, Driver.Int(item, "kind"));

                // The item lies at the feet of a player whose oy is 44 above its own.
                game.Hold(28, Keys.Down);
                Assert.Equal(Driver.Float(item, "oy") - 44, Driver.Float(game.Player, "oy"));
                // itemf 1 on both sides means the player stands at the item; walking 30 frames on
                // clears it, and walking back sets it again.
                game.Until(() => game.P("itemf") == 1, 100, Keys.Right);
                Assert.Equal(1, Driver.Int(item, "itemf"));
                game.Hold(30, Keys.Right);
                Assert.Equal(0, game.P("itemf"));
                game.Until(() => game.P("itemf") == 1, 100, Keys.Left);

                // X next to the item picks it up: shagamif is 1 for 12 frames, then both itemf
                // fields read 2.
                game.Hold(1, Keys.X);
                Assert.Equal(1, game.P("shagamif"));
                game.Hold(12);
                Assert.Equal(0, game.P("shagamif"));
                Assert.Equal(2, game.P("itemf"));
                Assert.Equal(2, Driver.Int(item, "itemf"));

                // A swing keeps the item in hand.
                game.Hold(10);
                game.Hold(1, Keys.X);
                game.Until(() => game.P("attackf") == 0, 20);
                Assert.Equal(2, Driver.Int(item, "itemf"));

                game.Hold(21);
                game.Hold(10, Keys.Right);
                float from = Driver.Float(item, "x");
                // C throws the held item: job becomes 1, the item flies more than 30 right within
                // 5 frames while above its oy, and it lands at y equal to oy once job is back to
                // 0.
                game.Hold(1, Keys.C);
                Assert.Equal(1, Driver.Int(item, "job"));
                Assert.Equal(0, game.P("itemf"));
                game.Hold(5);
                Assert.True(Driver.Float(item, "x") > from + 30);
                Assert.True(Driver.Float(item, "y") < Driver.Float(item, "oy"));
                game.Until(() => Driver.Int(item, "job") == 0, 100);
                Assert.Equal(Driver.Float(item, "oy"), Driver.Float(item, "y"));

                game.Until(() => game.P("itemf") == 1, 200, Keys.Right);
            }
        }

        [Fact]
        public void TheRightEdgeLeadsOnAndTheLeftEdgeBackButNotBeforeStageOne()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                // Leaving stage 1 on the right puts the player at x 13 on stage 2; going back left
                // puts him at 561 on stage 1.
                game.WalkOffTheRightEdge();
                Assert.Equal(2, game.P("stage"));
                Assert.Equal(13, Driver.Float(game.Player, "x"));

                game.Until(() => game.P("clearf") == 2, 10, Keys.Left);
                game.Until(() => game.P("clearf") == 0, 100);
                Assert.Equal(1, game.P("stage"));
                Assert.Equal(561, Driver.Float(game.Player, "x"));

                // On stage 1, 20 frames of Left from x 20 stop at 13 with no clearf, since there
                // is no stage before it.
                game.SetP("x", 20);
                game.Hold(20, Keys.Left);
                Assert.Equal(0, game.P("clearf"));
                Assert.Equal(1, game.P("stage"));
                Assert.Equal(13, Driver.Float(game.Player, "x"));
            }
        }
    }
}
