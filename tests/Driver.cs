using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Dragonflamehighschool;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

// One game window at a time: every test drives its own Game1 on the one display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Drives the real Game1 through MonoGame's own loop, one frame at a time, with keys put
    /// into MonoGame's keyboard state and the save kept in a folder of the test's own.
    /// </summary>
    sealed class Driver : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public readonly Game1 Game;
        public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        readonly List<Keys> keys;

        public Driver()
        {
            StorageDevice.RootPath = SaveFolder;
            Game = new Game1();
            Game.IsFixedTimeStep = false;
            Game.InactiveSleepTime = TimeSpan.Zero;
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", Any).GetValue(null);
            keys.Clear();
            Game.RunOneFrame();
        }

        /// <summary>
        /// Holds exactly these keys (none when empty) for the given number of frames.
        /// </summary>
        public void Hold(int frames, params Keys[] held)
        {
            keys.Clear();
            keys.AddRange(held);
            for (int i = 0; i < frames; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Steps with the keys held until the condition holds; fails after the limit.
        /// </summary>
        public void Until(Func<bool> condition, int limit, params Keys[] held)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < limit, "the game did not get there in " + limit + " frames");
                Hold(1, held);
            }
        }

        public object Field(string name)
        {
            return typeof(Game1).GetField(name, Any).GetValue(Game);
        }

        public void SetField(string name, object value)
        {
            typeof(Game1).GetField(name, Any).SetValue(Game, value);
        }

        public object Player
        {
            get { return Field("player"); }
        }

        /// <summary>
        /// A field of a Character: the player, or a slot of a pool such as Pool("enemy")[0].
        /// </summary>
        public static int Int(object character, string name)
        {
            return Convert.ToInt32(character.GetType().GetField(name).GetValue(character));
        }

        public static float Float(object character, string name)
        {
            return Convert.ToSingle(character.GetType().GetField(name).GetValue(character));
        }

        public static void Set(object character, string name, object value)
        {
            FieldInfo field = character.GetType().GetField(name);
            field.SetValue(character, Convert.ChangeType(value, field.FieldType));
        }

        public int P(string name)
        {
            return Int(Player, name);
        }

        public void SetP(string name, object value)
        {
            Set(Player, name, value);
        }

        public object[] Pool(string name)
        {
            return (object[])Field(name);
        }

        /// <summary>
        /// The title fades in, Z loads the save and a second Z starts.
        /// </summary>
        public void LoadAtTitle()
        {
            Until(() => P("alpha") >= 255, 100);
            Until(() => P("loadf") == 1, 5, Keys.Z);
            Hold(1);
        }

        /// <summary>
        /// From a fresh start to a stage that takes input: the title, the two story pages, and
        /// the 50 frames in which a stage ignores its controls.
        /// </summary>
        public void StartPlay()
        {
            LoadAtTitle();
            Until(() => P("mode") == 1 || P("mode") == 2, 200, Keys.Z);
            while (P("mode") == 2)
            {
                Until(() => P("alpha") >= 255, 100);
                Until(() => P("startf") == 1, 5, Keys.Z);
                Until(() => P("startf") == 0, 100);
            }
            Until(() => Frame > 51 && P("alpha1") == 0, 300);
        }

        /// <summary>
        /// Takes the stage's enemies away, for a test of something else.
        /// </summary>
        public void ClearEnemies()
        {
            foreach (object enemy in Pool("enemy"))
            {
                Set(enemy, "state", 0);
            }
        }

        /// <summary>
        /// Beats the stage and walks off its right edge until the next stage is in play.
        /// </summary>
        public void WalkOffTheRightEdge()
        {
            ClearEnemies();
            Until(() => P("clearf") == 1, 300, Keys.Right);
            Until(() => P("clearf") == 0, 100);
        }

        public int Frame
        {
            get { return (int)Field("frame"); }
        }

        public void Dispose()
        {
            keys.Clear();
            Game.Dispose();
            // MonoGame shuts OpenAL down with the game but leaves its sound system marked as
            // started, so the next game in this process would have no sound device.
            FieldInfo state = typeof(SoundEffect).GetField("_systemState", Any);
            state.SetValue(null, Enum.ToObject(state.FieldType, 0));
            if (Directory.Exists(SaveFolder))
            {
                Directory.Delete(SaveFolder, true);
            }
        }
    }
}
