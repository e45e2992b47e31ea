/*
 * Runs the game through the Driver and reads single pixels back from the drawn frame. It compares
 * them with the flat colour of the placeholder textures that Game1 holds in its fields, first for
 * the fading title and then for the player's sprite as he walks right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class DrawTests
    {
        /// <summary>
        /// The colour of one pixel of the frame that the game has just drawn.
        /// </summary>
        static Color Pixel(Driver game, int x, int y)
        {
            // Reads a 1×1 rectangle of the back buffer, so it sees whatever the last RunOneFrame
            // drew.
            Color[] pixel = new Color[1];
            game.Game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        /// <summary>
        /// The flat colour of a placeholder texture.
        /// </summary>
        static Color Placeholder(Driver game, string name)
        {
            // Reads one texel of a texture field found by reflection, which stands for the whole
            // texture only because it is one flat colour.
            Color[] pixel = new Color[1];
            ((Texture2D)game.Field(name)).GetData(0, new Rectangle(0, 0, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        [Fact]
        public void TheTitleShowsAndThePlayerIsDrawnWhereHeStands()
        {
            using (Driver game = new Driver())
            {
                Color title = Placeholder(game, "Tex_Title");
                game.Hold(1);
                // After one frame the title is still dark: its green is below a quarter of the
                // texture's.
                Assert.True(Pixel(game, 10, 10).G < title.G / 4);
                game.Hold(60);
                Assert.Equal(title, Pixel(game, 10, 10));
                Assert.Equal(Placeholder(game, "Tex_pressstart"), Pixel(game, 300, 370));

                game.StartPlay();
                game.ClearEnemies();
                Color chara = Placeholder(game, "Tex_chara");
                int x = (int)Driver.Float(game.Player, "x");
                int y = (int)Driver.Float(game.Player, "y");
                Assert.Equal(chara, Pixel(game, x + 32, y + 40));
                Assert.NotEqual(chara, Pixel(game, x + 92, y + 40));

                // At 3 pixels a frame, 20 frames move him 60 pixels, so x + 92 now falls where x +
                // 32 did.
                game.Hold(20, Keys.Right);
                Assert.Equal(chara, Pixel(game, x + 92, y + 40));
                Assert.NotEqual(chara, Pixel(game, x + 2, y + 40));
            }
        }
    }
}
