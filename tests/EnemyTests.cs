/*
 * Tests fights with a single enemy. OneEnemy empties the stage, then revives pool slot 0 at a
 * chosen offset from the player with full hp and its next attack far off. The tests check which
 * swings hit, how a blow hurts and pushes the player, what a beaten enemy pays, what hp zero does
 * to the stage, and that a live enemy holds the right edge.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Leaves enemy[0] alone on the stage at the given offset from the player, not yet
        /// ready to hit.
        /// </summary>
        static object OneEnemy(Driver game, float dx, float doy)
        {
            // Clearing first leaves slot 0 as the only live enemy; every call reuses that slot, so
            // an earlier reference still points at it.
            game.ClearEnemies();
            object enemy = game.Pool("enemy")[0];
            Driver.Set(enemy, "state", 1);
            Driver.Set(enemy, "x", Driver.Float(game.Player, "x") + dx);
            Driver.Set(enemy, "oy", Driver.Float(game.Player, "oy") + doy);
            // Tests that want a blow at once set attackframe to 0 or -100 after this.
            Driver.Set(enemy, "attackframe", game.Frame + 1000);
            Driver.Set(enemy, "hp", Driver.Int(enemy, "mhp"));
            return enemy;
        }

        [Fact]
        public void AnAttackInReachHitsOnceAndNotOutOfReachOrAtAnotherDepth()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                Assert.Equal(3, game.P("stageenemy"));
                object enemy = OneEnemy(game, 40, 0);
                int hp = Driver.Int(enemy, "hp");
                Assert.Equal(16, hp);

                // ap 6 against dp 3 takes 3, once for the whole attack.
                game.Hold(1, Keys.X);
                Assert.Equal(hp - 3, Driver.Int(enemy, "hp"));
                game.Until(() => game.P("attackf") == 0, 20);
                Assert.Equal(hp - 3, Driver.Int(enemy, "hp"));

                game.Hold(21);
                // 100 pixels ahead is out of reach, and 40 ahead but 40 deeper is another depth;
                // in both cases the reset hp of 16 stays whole.
                enemy = OneEnemy(game, 100, 0);
                game.Hold(1, Keys.X);
                game.Until(() => game.P("attackf") == 0, 20);
                Assert.Equal(hp, Driver.Int(enemy, "hp"));

                game.Hold(21);
                enemy = OneEnemy(game, 40, 40);
                game.Hold(1, Keys.X);
                game.Until(() => game.P("attackf") == 0, 20);
                Assert.Equal(hp, Driver.Int(enemy, "hp"));
            }
        }

        [Fact]
        public void AnEnemyClosesInAndHurtsAndABeatenOneGivesGold()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                // The enemy starts 150 away and 30 deeper, with attackframe 0 so it may strike as
                // soon as it reaches the player.
                object enemy = OneEnemy(game, 150, 30);
                Driver.Set(enemy, "attackframe", 0);
                game.Until(() => game.P("hp") < 50, 300);

                // ap 9 against dp 6 takes 3, with a knock-back.
                Assert.Equal(47, game.P("hp"));
                Assert.Equal(1, game.P("damagef"));
                // After the blow the two stand at the same oy.
                Assert.Equal(Driver.Float(enemy, "oy"), Driver.Float(game.Player, "oy"));
                float x = Driver.Float(game.Player, "x");
                game.Hold(1);
                // The enemy came from the right, so the knock-back lowers x on the next frame.
                Assert.True(Driver.Float(game.Player, "x") < x);

                // Hurt, the player neither attacks nor is hit again.
                Driver.Set(enemy, "attackframe", 0);
                game.Hold(1, Keys.X);
                Assert.Equal(0, game.P("attackf"));
                game.Hold(20);
                Assert.Equal(47, game.P("hp"));
                game.Until(() => game.P("damagef") == 0, 20);

                // OneEnemy revives the same slot 40 ahead, and hp 2 lets the single 3-point hit
                // beat it.
                OneEnemy(game, 40, 0);
                Driver.Set(enemy, "hp", 2);
                game.Hold(21);
                game.Hold(1, Keys.X);
                Assert.Equal(0, Driver.Int(enemy, "state"));
                // The beaten enemy has state 0; gold reads 15, and the score, now above 0, is also
                // the high score.
                Assert.Equal(15, game.P("gold"));
                Assert.True(game.P("score") > 0);
                Assert.Equal(game.P("score"), game.P("highscore"));
            }
        }

        [Fact]
        public void AtHpZeroThePlayGoesOnAtTheSectionsFirstStage()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                // Stage 5 with 1 hp, and damageframe and attackframe set 100 frames back, so the
                // adjacent enemy can hit in the very next frame.
                game.SetP("stage", 5);
                game.SetP("hp", 1);
                game.SetP("damageframe", -100);
                object enemy = OneEnemy(game, 20, 0);
                Driver.Set(enemy, "attackframe", -100);
                game.Hold(1);
                Assert.Equal(3, game.P("clearf"));
                Assert.Equal(1, game.P("deadcount"));
                game.Until(() => game.P("clearf") == 0, 100);
                // Play resumes in mode 1 at stage 3, with hp back to 50 and slot 0 holding enemyno
                // 0.
                Assert.Equal(3, game.P("stage"));
                Assert.Equal(50, game.P("hp"));
                Assert.Equal(1, game.P("mode"));
                Assert.Equal(0, Driver.Int(game.Pool("enemy")[0], "enemyno"));
            }
        }

        [Fact]
        public void TheRightEdgeHoldsWhileAnEnemyLives()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                // The enemy stands 200 behind, out of the way; from x 555, Right stops at 561
                // without setting clearf while it lives.
                OneEnemy(game, -200, 0);
                game.SetP("x", 555);
                game.Hold(10, Keys.Right);
                Assert.Equal(0, game.P("clearf"));
                Assert.Equal(561, Driver.Float(game.Player, "x"));
                game.ClearEnemies();
                // With the stage empty, one frame of Right at the edge sets clearf 1.
                game.Hold(1, Keys.Right);
                Assert.Equal(1, game.P("clearf"));
            }
        }
    }
}
