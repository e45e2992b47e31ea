/*
 * Drives a play session to check the stage-two shop: walking up and right into the door opens shop
 * menu one, a purchase goes through only when gold covers it, and V closes the shop while doorf
 * stays set.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        [Fact]
        public void TheDoorOfStageTwoOpensTheFirstShopThatSellsAndLetsGo()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                game.WalkOffTheRightEdge();
                Assert.Equal(2, game.P("stage"));
                game.ClearEnemies();
                // A large balance makes the first item affordable; the drop from 1000 to 700 shows
                // it costs 300.
                game.SetP("gold", 1000);

                // The door stands on the back line.
                game.Hold(15, Keys.Up);
                game.Until(() => game.P("shopf") != 0, 200, Keys.Right);
                Assert.Equal(1, game.P("shopf"));
                Assert.Equal(1, game.P("shopmenuno"));

                game.Hold(51);
                game.Hold(1, Keys.Z);
                Assert.Equal(1, game.P("skill1"));
                Assert.Equal(700, game.P("gold"));

                // With only 100 gold the second item is unaffordable, so the failed buy must leave
                // both skill2 and gold unchanged.
                game.SetP("gold", 100);
                game.Hold(51);
                game.Hold(1, Keys.Down);
                Assert.Equal(2, game.P("shopmenuno"));
                game.Hold(10);
                game.Hold(1, Keys.Z);
                Assert.Equal(0, game.P("skill2"));
                Assert.Equal(100, game.P("gold"));

                game.Hold(1, Keys.V);
                Assert.Equal(0, game.P("shopf"));
                game.Hold(20);
                Assert.Equal(0, game.P("shopf"));
                Assert.Equal(1, game.P("doorf"));
            }
        }
    }
}
