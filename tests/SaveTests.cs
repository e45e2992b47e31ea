/*
 * Tests the save file in both directions. ReadSave opens save.xml in the SaveData folder under the
 * Driver's own SaveFolder, which is where the storage container puts it, and reads it into
 * GameData with XmlSerializer. One test writes the file the same way before loading. The others
 * check the values kept when there is no save, saving from the pause menu, quitting from it, and
 * saving from the credits.
 */
using System.IO;
using System.Xml.Serialization;
using Dragonflamehighschool;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        static GameData ReadSave(Driver game)
        {
            using (Stream stream = File.OpenRead(Path.Combine(game.SaveFolder, "SaveData", "save.xml")))
            {
                return (GameData)new XmlSerializer(typeof(GameData)).Deserialize(stream);
            }
        }

        [Fact]
        public void ZAtTheTitleLoadsTheSavedValues()
        {
            using (Driver game = new Driver())
            {
                // The folder has to exist before File.Create, and the file is in place before Z is
                // pressed at the title.
                Directory.CreateDirectory(Path.Combine(game.SaveFolder, "SaveData"));
                // Each max field loads into the player field without the suffix, and bearmax loads
                // into bearf.
                GameData saved = new GameData { langmax = 1, highstagemax = 9, goldmax = 1234, mhpmax = 70, apmax = 12, dpmax = 11, skill3max = 1, skill8max = 1, bearmax = 1 };
                using (Stream stream = File.Create(Path.Combine(game.SaveFolder, "SaveData", "save.xml")))
                {
                    new XmlSerializer(typeof(GameData)).Serialize(stream, saved);
                }

                // 60 frames at the title load nothing; two frames of Z do.
                game.Hold(60);
                Assert.Equal(0, game.P("loadf"));
                game.Hold(2, Keys.Z);

                Assert.Equal(1, game.P("loadf"));
                Assert.Equal(1, game.P("lang"));
                Assert.Equal(9, game.P("highstage"));
                Assert.Equal(1234, game.P("gold"));
                Assert.Equal(70, game.P("mhp"));
                Assert.Equal(12, game.P("ap"));
                Assert.Equal(11, game.P("dp"));
                // skill1 is left at 0 in the file and loads as 0.
                Assert.Equal(0, game.P("skill1"));
                Assert.Equal(1, game.P("skill3"));
                Assert.Equal(1, game.P("skill8"));
                Assert.Equal(1, game.P("bearf"));

                // A loaded highstage 9 resumes at the first stage of its section, 7.
                game.Hold(1);
                game.Until(() => game.P("mode") != 0, 200, Keys.Z);
                Assert.Equal(7, game.P("stage"));
            }
        }

        [Fact]
        public void WithNoSaveTheStartingValuesStandAndTheTitleGoesOn()
        {
            using (Driver game = new Driver())
            {
                // With no file the load still completes, leaving gold 0, mhp 50 and highstage 1.
                game.LoadAtTitle();
                Assert.Equal(1, game.P("loadf"));
                Assert.Equal(0, game.P("gold"));
                Assert.Equal(50, game.P("mhp"));
                Assert.Equal(1, game.P("highstage"));
                Assert.Equal("", game.Field("dataStatus"));
            }
        }

        [Fact]
        public void PauseSaveWritesThePlayerAndTheNoticeClearsAfter40Frames()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                game.SetP("gold", 777);
                game.SetP("ap", 20);
                game.SetP("skill6", 1);
                game.Hold(1, Keys.Enter);
                Assert.Equal(1, game.P("pausef"));
                // The cursor moves 25 frames into the pause, and then a keyless frame comes before
                // the two frames of Enter that choose item 2.
                game.Hold(25);
                game.Hold(1, Keys.Down);
                Assert.Equal(2, game.P("pauseno"));
                game.Hold(1);
                game.Hold(2, Keys.Enter);

                Assert.Equal(0, game.P("pausef"));
                Assert.Equal(1, game.P("savedf"));
                // The file holds the values set just before saving, plus highstagemax 1 for a play
                // still on stage 1.
                GameData saved = ReadSave(game);
                Assert.Equal(777, saved.goldmax);
                Assert.Equal(20, saved.apmax);
                Assert.Equal(1, saved.skill6max);
                Assert.Equal(1, saved.highstagemax);

                // 38 frames after the Enter frames the notice still shows, and 3 more clear it.
                game.Hold(38);
                Assert.Equal(1, game.P("savedf"));
                game.Hold(3);
                Assert.Equal(0, game.P("savedf"));
            }
        }

        [Fact]
        public void PauseResumesAndQuitSavesAndReturnsToTheTitle()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                game.Hold(1, Keys.Enter);
                Assert.Equal(1, game.P("pausef"));
                Assert.Equal(1, game.P("pauseno"));
                // While the game is paused the frame count stands still, and Enter on the first
                // item resumes.
                int frame = game.Frame;
                game.Hold(10);
                Assert.Equal(frame, game.Frame);
                game.Hold(1, Keys.Enter);
                Assert.Equal(0, game.P("pausef"));

                game.Hold(1);
                game.Hold(1, Keys.Enter);
                game.Hold(25);
                game.Hold(1, Keys.Down);
                // Two Downs, 15 frames apart, bring the cursor to item 3; gold is changed just
                // before choosing it so the file shows when the save was made.
                game.Hold(15);
                game.Hold(1, Keys.Down);
                Assert.Equal(3, game.P("pauseno"));
                game.SetP("gold", 55);
                game.Hold(1);
                game.Hold(1, Keys.Enter);
                // Quitting sets clearf 3, and then the title returns in mode 0 with the pause
                // closed.
                Assert.Equal(3, game.P("clearf"));
                game.Until(() => game.P("mode") == 0, 100);
                Assert.Equal(0, game.P("pausef"));
                Assert.Equal(55, ReadSave(game).goldmax);
            }
        }

        [Fact]
        public void ZInTheCreditsSavesAndReturnsToTheTitle()
        {
            using (Driver game = new Driver())
            {
                game.StartPlay();
                // Late in a long play a shop's cursor leaves keyframe high; frame restarts at the title.
                game.SetField("frame", 5000);
                game.SetP("keyframe", 5000);
                // The stage after 17 ends the game: the ending story page, then the credits.
                game.SetP("stage", 17);
                game.SetP("clearf", 1);
                game.SetP("clearframe", game.Frame);
                // clearf 1 on stage 17 leads to mode 2 with storyf 2, and Z goes through that page
                // to the credits in mode 3.
                game.Until(() => game.P("mode") == 2, 100);
                Assert.Equal(2, game.P("storyf"));
                game.Until(() => game.P("alpha") >= 255, 100);
                game.Until(() => game.P("mode") == 3, 200, Keys.Z);
                game.Hold(1);
                game.Until(() => game.P("alpha") >= 255, 100);
                game.SetP("gold", 4321);
                // Once the credits have faded in, Z saves gold 4321 and highstagemax 18, the stage
                // after 17.
                game.Hold(1, Keys.Z);
                game.Hold(1);

                Assert.Equal(1, game.P("savedf"));
                Assert.Equal(4321, ReadSave(game).goldmax);
                Assert.Equal(18, ReadSave(game).highstagemax);
                game.Until(() => game.P("mode") == 0, 100);
                // Back at the title cursorf is 1, and Down reaches 2 within 40 frames.
                Assert.Equal(1, game.P("cursorf"));
                game.Until(() => game.P("cursorf") == 2, 40, Keys.Down);
            }
        }
    }
}
