/*
 * Checks the title screen through the Driver: the 640 by 480 back buffer and the alpha fade-in,
 * cursor and language moves, the Start path through two story pages into stage one, and the Exit
 * entry. Game state is read by name with P. Single key taps are separated by idle Hold calls.
 */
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
                // Alpha is sampled before the wait, so the first check needs it only to rise, and
                // the longer hold must bring it to 255.
                int before = game.P("alpha");
                game.Hold(10);
                Assert.True(game.P("alpha") > before);
                game.Hold(60);
                Assert.Equal(255, game.P("alpha"));
            }
        }

        [Fact]
        public void TheCursorMovesOverTheMenuAndLanguageSwitches()
        {
            using (Driver game = new Driver())
            {
                game.LoadAtTitle();
                game.Hold(20);
                Assert.Equal(1, game.P("cursorf"));
                game.Hold(1, Keys.Down);
                Assert.Equal(2, game.P("cursorf"));

                // The cursor is on entry 2, the language entry, so Right sets lang to 1 and Left
                // returns it to 0.
                game.Hold(10, Keys.Right);
                Assert.Equal(1, game.P("lang"));
                game.Hold(10, Keys.Left);
                Assert.Equal(0, game.P("lang"));

                // The cursor stays within Start, Language and Exit.
                game.Hold(40, Keys.Down);
                // A long Down hold still ends on 3, so the cursor stops at the last entry rather
                // than wrapping to Start.
                Assert.Equal(3, game.P("cursorf"));
                game.Hold(20);
                game.Hold(1, Keys.Up);
                Assert.Equal(2, game.P("cursorf"));

                // Left and Right only switch the language on its own entry.
                game.Hold(20);
                game.Hold(1, Keys.Up);
                // The Up tap moves the cursor from 2 back to 1, Start, so Right here must leave
                // lang at 0.
                game.Hold(10, Keys.Right);
                Assert.Equal(0, game.P("lang"));
            }
        }

        [Fact]
        public void StartShowsTheTwoOpeningStoryPagesThenStageOne()
        {
            using (Driver game = new Driver())
            {
                game.LoadAtTitle();
                game.Until(() => game.P("mode") != 0, 100, Keys.Z);
                Assert.Equal(2, game.P("mode"));
                Assert.Equal(1, game.P("storyf"));

                // Z is pressed only once alpha reaches 255, after the page has fully faded in.
                game.Until(() => game.P("alpha") >= 255, 100);
                game.Until(() => game.P("storyf") != 1, 100, Keys.Z);
                // The first Z on a shown page moves storyf from 1 to 10 and keeps mode at 2.
                Assert.Equal(10, game.P("storyf"));
                Assert.Equal(2, game.P("mode"));

                game.Until(() => game.P("alpha") >= 255, 100);
                game.Until(() => game.P("mode") != 2, 100, Keys.Z);
                // After the second page, mode 1 begins stage 1 with storyf cleared and state at 1.
                Assert.Equal(1, game.P("mode"));
                Assert.Equal(1, game.P("stage"));
                Assert.Equal(0, game.P("storyf"));
                Assert.Equal(1, game.P("state"));
            }
        }

        [Fact]
        public void ExitOnTheTitleClosesTheGame()
        {
            using (Driver game = new Driver())
            {
                bool exiting = false;
                game.Game.Exiting += (sender, args) => exiting = true;
                game.LoadAtTitle();
                game.Hold(20);
                game.Hold(1, Keys.Down);
                game.Hold(20);
                game.Hold(1, Keys.Down);
                Assert.Equal(3, game.P("cursorf"));
                game.Hold(1, Keys.Z);
                // The Exiting event flag is the signal that the game is closing, and mode stays 0
                // because Exit never leaves the title.
                game.Until(() => exiting, 100);
                Assert.Equal(0, game.P("mode"));
            }
        }
    }
}
