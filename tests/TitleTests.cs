using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        [Fact]
        public void TheTitleFadesInInA640By480Window()
        {
            using (Driver game = new Driver())
            {
                Assert.Equal(640, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(480, game.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Equal(0, game.P("mode"));
                int before = game.P("alpha");
                game.Hold(10);
                Assert.True(game.P("alpha") > before);
                game.Hold(60);
                Assert.Equal(255, game.P("alpha"));
            }
        }
    }
}
