/*
 * Loads every texture the game draws into fields of the partial Game1 class and runs the per-frame
 * update. LoadContent fills each Tex_ field once through the content manager and keeps a copy of
 * the viewport. Update then does four things in order. It polls four gamepads and records in
 * player.index which pad last gave menu-style input, prompting sign-in for that pad. It advances
 * the frame and animation counters unless paused. It clears the saved flag after a delay. Finally
 * it ticks the audio engine and hands off to UpdateSprite, so that call sees this frame's
 * refreshed input and counters.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
namespace Dragonflamehighschool
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// XNA calls this once during startup, before the first Update, so every Tex_ field is set
        /// before any frame runs.
        /// </summary>
        protected override void LoadContent()
        {
            // Creating the SpriteBatch needs a live GraphicsDevice, which exists by the time
            // LoadContent is called.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Each name must match an asset built into the content project. A missing one makes
            // Content.Load throw, which aborts every load below it. Loading the same name twice
            // returns the cached instance rather than a new texture.
            Tex_Title = Content.Load<Texture2D>("title");
            Tex_Titlet = Content.Load<Texture2D>("titlet");
            Tex_operation = Content.Load<Texture2D>("operation");
            Tex_operatione = Content.Load<Texture2D>("operatione");
            Tex_pause = Content.Load<Texture2D>("pause");
            Tex_pausee = Content.Load<Texture2D>("pausee");
            Tex_language = Content.Load<Texture2D>("language");
            Tex_object = Content.Load<Texture2D>("object");
            Tex_item = Content.Load<Texture2D>("item");
            Tex_damage = Content.Load<Texture2D>("damage");
            Tex_chara = Content.Load<Texture2D>("chara");
            Tex_chara2 = Content.Load<Texture2D>("chara2");
            Tex_chara3 = Content.Load<Texture2D>("chara3");
            Tex_chara4 = Content.Load<Texture2D>("chara4");
            Tex_chara5 = Content.Load<Texture2D>("chara5");
            Tex_chara6 = Content.Load<Texture2D>("chara6");
            Tex_chara7 = Content.Load<Texture2D>("chara7");
            Tex_chara8 = Content.Load<Texture2D>("chara8");
            Tex_upper = Content.Load<Texture2D>("upper");
            Tex_message00 = Content.Load<Texture2D>("message00");
            Tex_message01 = Content.Load<Texture2D>("message01");
            Tex_message02 = Content.Load<Texture2D>("message02");
            Tex_message03 = Content.Load<Texture2D>("message03");
            Tex_message03f = Content.Load<Texture2D>("message03f");
            Tex_message04 = Content.Load<Texture2D>("message04");
            Tex_message04f = Content.Load<Texture2D>("message04f");
            Tex_message05 = Content.Load<Texture2D>("message05");
            Tex_message06 = Content.Load<Texture2D>("message06");
            Tex_message07 = Content.Load<Texture2D>("message07");
            Tex_message07f = Content.Load<Texture2D>("message07f");
            Tex_message08 = Content.Load<Texture2D>("message08");
            Tex_message09 = Content.Load<Texture2D>("message09");
            Tex_message10 = Content.Load<Texture2D>("message10");
            Tex_message10f = Content.Load<Texture2D>("message10f");
            Tex_message12 = Content.Load<Texture2D>("message12");
            Tex_message13 = Content.Load<Texture2D>("message13");
            Tex_message13f = Content.Load<Texture2D>("message13f");
            Tex_message14 = Content.Load<Texture2D>("message14");
            Tex_message14f = Content.Load<Texture2D>("message14f");
            Tex_message15 = Content.Load<Texture2D>("message15");
            Tex_message15f = Content.Load<Texture2D>("message15f");
            Tex_message16 = Content.Load<Texture2D>("message16");
            Tex_message16f = Content.Load<Texture2D>("message16f");
            Tex_message17 = Content.Load<Texture2D>("message17");
            Tex_message17f = Content.Load<Texture2D>("message17f");
            Tex_messagechara = Content.Load<Texture2D>("messagechara");
            Tex_messagee00 = Content.Load<Texture2D>("messagee00");
            Tex_messagee01 = Content.Load<Texture2D>("messagee01");
            Tex_messagee02 = Content.Load<Texture2D>("messagee02");
            Tex_messagee03 = Content.Load<Texture2D>("messagee03");
            Tex_messagee03f = Content.Load<Texture2D>("messagee03f");
            Tex_messagee04 = Content.Load<Texture2D>("messagee04");
            Tex_messagee04f = Content.Load<Texture2D>("messagee04f");
            Tex_messagee05 = Content.Load<Texture2D>("messagee05");
            Tex_messagee06 = Content.Load<Texture2D>("messagee06");
            Tex_messagee07 = Content.Load<Texture2D>("messagee07");
            Tex_messagee07f = Content.Load<Texture2D>("messagee07f");
            Tex_messagee08 = Content.Load<Texture2D>("messagee08");
            Tex_messagee09 = Content.Load<Texture2D>("messagee09");
            Tex_messagee10 = Content.Load<Texture2D>("messagee10");
            Tex_messagee10f = Content.Load<Texture2D>("messagee10f");
            Tex_messagee12 = Content.Load<Texture2D>("messagee12");
            Tex_messagee13 = Content.Load<Texture2D>("messagee13");
            Tex_messagee13f = Content.Load<Texture2D>("messagee13f");
            Tex_messagee14 = Content.Load<Texture2D>("messagee14");
            Tex_messagee14f = Content.Load<Texture2D>("messagee14f");
            Tex_messagee15 = Content.Load<Texture2D>("messagee15");
            Tex_messagee15f = Content.Load<Texture2D>("messagee15f");
            Tex_messagee16 = Content.Load<Texture2D>("messagee16");
            Tex_messagee16f = Content.Load<Texture2D>("messagee16f");
            Tex_messagee17 = Content.Load<Texture2D>("messagee17");
            Tex_messagee17f = Content.Load<Texture2D>("messagee17f");
            Tex_messagecharae = Content.Load<Texture2D>("messagecharae");
            Tex_story1 = Content.Load<Texture2D>("story1");
            Tex_story2 = Content.Load<Texture2D>("story2");
            Tex_story1e = Content.Load<Texture2D>("story1e");
            Tex_story2e = Content.Load<Texture2D>("story2e");
            Tex_ending01 = Content.Load<Texture2D>("ending01");
            Tex_ending02 = Content.Load<Texture2D>("ending02");
            Tex_ending03 = Content.Load<Texture2D>("ending03");
            Tex_ending04 = Content.Load<Texture2D>("ending04");
            Tex_ending05 = Content.Load<Texture2D>("ending05");
            Tex_ending06 = Content.Load<Texture2D>("ending06");
            Tex_ending07 = Content.Load<Texture2D>("ending07");
            Tex_ending01e = Content.Load<Texture2D>("ending01e");
            Tex_ending02e = Content.Load<Texture2D>("ending02e");
            Tex_ending03e = Content.Load<Texture2D>("ending03e");
            Tex_ending04e = Content.Load<Texture2D>("ending04e");
            Tex_ending05e = Content.Load<Texture2D>("ending05e");
            Tex_max = Content.Load<Texture2D>("max");
            Tex_lyrics = Content.Load<Texture2D>("lyrics");
            Tex_theend = Content.Load<Texture2D>("theend");
            Tex_field0 = Content.Load<Texture2D>("field0");
            Tex_field01 = Content.Load<Texture2D>("field01");
            Tex_field02 = Content.Load<Texture2D>("field02");
            Tex_field03 = Content.Load<Texture2D>("field03");
            Tex_field04 = Content.Load<Texture2D>("field04");
            Tex_field05 = Content.Load<Texture2D>("field05");
            Tex_field06 = Content.Load<Texture2D>("field06");
            Tex_field07 = Content.Load<Texture2D>("field07");
            Tex_field08 = Content.Load<Texture2D>("field08");
            Tex_field09 = Content.Load<Texture2D>("field09");
            Tex_field10 = Content.Load<Texture2D>("field10");
            Tex_field11 = Content.Load<Texture2D>("field11");
            Tex_field12 = Content.Load<Texture2D>("field12");
            Tex_field13 = Content.Load<Texture2D>("field13");
            Tex_field14 = Content.Load<Texture2D>("field14");
            Tex_field15 = Content.Load<Texture2D>("field15");
            Tex_field16 = Content.Load<Texture2D>("field16");
            Tex_field17 = Content.Load<Texture2D>("field17");
            Tex_shop01 = Content.Load<Texture2D>("shop01");
            Tex_shop01e = Content.Load<Texture2D>("shop01e");
            Tex_shop0101 = Content.Load<Texture2D>("shop0101");
            Tex_shop02 = Content.Load<Texture2D>("shop02");
            Tex_shop02e = Content.Load<Texture2D>("shop02e");
            Tex_shop0201 = Content.Load<Texture2D>("shop0201");
            Tex_shop0202 = Content.Load<Texture2D>("shop0202");
            Tex_shop03 = Content.Load<Texture2D>("shop03");
            Tex_shop03e = Content.Load<Texture2D>("shop03e");
            Tex_shop0301 = Content.Load<Texture2D>("shop0301");
            Tex_shop0302 = Content.Load<Texture2D>("shop0302");
            Tex_shop04 = Content.Load<Texture2D>("shop04");
            Tex_shop04e = Content.Load<Texture2D>("shop04e");
            Tex_shop0401 = Content.Load<Texture2D>("shop0401");
            Tex_shop05 = Content.Load<Texture2D>("shop05");
            Tex_shop05e = Content.Load<Texture2D>("shop05e");
            Tex_shop0501 = Content.Load<Texture2D>("shop0501");
            Tex_shopso = Content.Load<Texture2D>("shopso");
            Tex_skill1 = Content.Load<Texture2D>("skill1");
            Tex_skill1e = Content.Load<Texture2D>("skill1e");
            Tex_menu1 = Content.Load<Texture2D>("menu1");
            Tex_menu1e = Content.Load<Texture2D>("menu1e");
            Tex_effect = Content.Load<Texture2D>("effect");
            Tex_status = Content.Load<Texture2D>("status");
            Tex_statuse = Content.Load<Texture2D>("statuse");
            Tex_stock = Content.Load<Texture2D>("stock");
            Tex_hpgauge = Content.Load<Texture2D>("hpgauge");
            Tex_hpgauge2 = Content.Load<Texture2D>("hpgauge2");
            Tex_hp = Content.Load<Texture2D>("hp");
            Tex_stagestart = Content.Load<Texture2D>("stagestart");
            Tex_stageyesno = Content.Load<Texture2D>("stageyesno");
            Tex_pressstart = Content.Load<Texture2D>("pressstart");
            Tex_save = Content.Load<Texture2D>("save");
            Tex_savee = Content.Load<Texture2D>("savee");
            Tex_stage = Content.Load<Texture2D>("stage");
            Tex_stagee = Content.Load<Texture2D>("stagee");
            Tex_score = Content.Load<Texture2D>("score");
            Tex_exp = Content.Load<Texture2D>("exp");
            // Viewport is a struct, so this is a snapshot of the device's viewport at load time.
            // It is not refreshed if the back buffer size changes later.
            viewport = graphics.GraphicsDevice.Viewport;
        }
        /// <summary>
        /// Nothing is released here: the textures were loaded through Content, and that
        /// ContentManager owns and disposes them when it is unloaded.
        /// </summary>
        protected override void UnloadContent()
        {
        }
        /// <summary>
        /// The order matters. Input is read first, then counters and flags are advanced, then audio
        /// and sprite logic run on the fresh state, and base.Update comes last.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Slot 0 of gamePadStates is left untouched here. Slots 1 to 4 line up with
            // PlayerIndex One to Four, so a slot number is also the value stored in player.index.
            gamePadStates[1] = GamePad.GetState(PlayerIndex.One);
            gamePadStates[2] = GamePad.GetState(PlayerIndex.Two);
            gamePadStates[3] = GamePad.GetState(PlayerIndex.Three);
            gamePadStates[4] = GamePad.GetState(PlayerIndex.Four);
            // The negated "nothing pressed" test is true when any of these is active: D-pad up or
            // down, A, Start, or the left stick pushed straight up or down. A straight push means
            // Y non-zero with X exactly 0. A diagonal push such as (0.3, 0.8) does not count,
            // because its X is not 0.
            if (!(gamePadStates[1].DPad.Up != ButtonState.Pressed && !(gamePadStates[1].ThumbSticks.Left.Y>0 && gamePadStates[1].ThumbSticks.Left.X==0) 
                && gamePadStates[1].DPad.Down != ButtonState.Pressed && !(gamePadStates[1].ThumbSticks.Left.Y < 0 && gamePadStates[1].ThumbSticks.Left.X == 0) 
                && gamePadStates[1].Buttons.A != ButtonState.Pressed && gamePadStates[1].Buttons.Start != ButtonState.Pressed))
            {
                // The pads are tested in order 1 to 4, and each match overwrites the last. When
                // several pads are active in the same frame, the highest-numbered one ends up in
                // player.index. If no pad is active, the previous value stays.
                player.index = 1;
                // A pad with no signed-in profile brings up the sign-in screen asking for one
                // profile, with online profiles not required. The check runs every frame the pad
                // is active, so it repeats while the player stays signed out, but only once the
                // Guide is closed: asking again while it shows would throw.
                if (null == Gamer.SignedInGamers[PlayerIndex.One] && !Guide.IsVisible) Guide.ShowSignIn(1, false);
            }
            // This is the same activity test as for pad one, applied to pad two. The same pattern
            // repeats for pads three and four below.
            if (!(gamePadStates[2].DPad.Up != ButtonState.Pressed && !(gamePadStates[2].ThumbSticks.Left.Y > 0 && gamePadStates[2].ThumbSticks.Left.X == 0)
                && gamePadStates[2].DPad.Down != ButtonState.Pressed && !(gamePadStates[2].ThumbSticks.Left.Y < 0 && gamePadStates[2].ThumbSticks.Left.X == 0)
                && gamePadStates[2].Buttons.A != ButtonState.Pressed && gamePadStates[2].Buttons.Start != ButtonState.Pressed))
            {
                player.index = 2;
                // The prompt keys on pad two's own sign-in slot. So an active pad two with no
                // profile keeps raising the Guide until someone signs in.
                if (null == Gamer.SignedInGamers[PlayerIndex.Two] && !Guide.IsVisible) Guide.ShowSignIn(1, false);
            }
            if (!(gamePadStates[3].DPad.Up != ButtonState.Pressed && !(gamePadStates[3].ThumbSticks.Left.Y > 0 && gamePadStates[3].ThumbSticks.Left.X == 0)
                && gamePadStates[3].DPad.Down != ButtonState.Pressed && !(gamePadStates[3].ThumbSticks.Left.Y < 0 && gamePadStates[3].ThumbSticks.Left.X == 0)
                && gamePadStates[3].Buttons.A != ButtonState.Pressed && gamePadStates[3].Buttons.Start != ButtonState.Pressed))
            {
                player.index = 3;
                if (null == Gamer.SignedInGamers[PlayerIndex.Three] && !Guide.IsVisible) Guide.ShowSignIn(1, false);
            }
            if (!(gamePadStates[4].DPad.Up != ButtonState.Pressed && !(gamePadStates[4].ThumbSticks.Left.Y > 0 && gamePadStates[4].ThumbSticks.Left.X == 0)
                && gamePadStates[4].DPad.Down != ButtonState.Pressed && !(gamePadStates[4].ThumbSticks.Left.Y < 0 && gamePadStates[4].ThumbSticks.Left.X == 0)
                && gamePadStates[4].Buttons.A != ButtonState.Pressed && gamePadStates[4].Buttons.Start != ButtonState.Pressed))
            {
                player.index = 4;
                if (null == Gamer.SignedInGamers[PlayerIndex.Four] && !Guide.IsVisible) Guide.ShowSignIn(1, false);
            }
            // The pausef value 0 means running. Only then do frame and the two animation counters
            // advance. While paused, pauseframe counts instead, so animations freeze on their
            // current cel and timers based on frame stand still.
            if (player.pausef == 0)
            {
                frame++;
                player.animeframe++;
                player.animeframe2++;
            }
            else
            {
                player.pauseframe++;
            }
            
            // The counter is incremented before this test and reset to 0 at 32. The values tested
            // are therefore 1 to 32, giving four cels of 8 updates each. Values 1–8 give animef 0,
            // 9–16 give 1, 17–24 give 2, and 25–32 give 3. A value above 32 matches no branch and
            // keeps the old animef.
            if (player.animeframe <= 8)
            {
                player.animef = 0;
            }
            else if (player.animeframe <= 16)
            {
                player.animef = 1;
            }
            else if (player.animeframe <= 24)
            {
                player.animef = 2;
            }
            else if (player.animeframe <= 32)
            {
                player.animef = 3;
            }
            // The check is >= rather than ==, so a value that has gone past 32 still wraps back to
            // 0. The reset comes after the cel is chosen, so value 32 still shows cel 3 for one
            // update.
            if (player.animeframe >= 32)
            {
                player.animeframe = 0;
            }


            // This is a second, faster cycle: three cels of 6 updates each over an 18-update
            // period. Values 1–6 give animef2 0, 7–12 give 1, and 13–18 give 2. Like the first
            // cycle, the reset at 18 happens after cel 2 has been chosen.
            if (player.animeframe2 <= 6)
            {
                player.animef2 = 0;
            }
            else if (player.animeframe2 <= 12)
            {
                player.animef2 = 1;
            }
            else if (player.animeframe2 <= 18)
            {
                player.animef2 = 2;
            }
            if (player.animeframe2 >= 18)
            {
                player.animeframe2 = 0;
            }



            // The savedf flag is cleared only after more than 40 frames have passed since
            // savedframe was recorded. For example, with savedframe 100 it clears on the update
            // where frame reaches 141. Because frame does not advance while paused, paused time
            // does not count toward the delay.
            if (player.savedf==1 && frame - player.savedframe > 40)
            {
                player.savedf = 0;
            }


            // The audio engine must be updated every frame for cues to advance and finish. This
            // happens even while paused.
            audioEngine.Update();
            // UpdateSprite runs after player.index, the animation cels and savedf have been
            // refreshed for this frame, so it sees current values rather than the previous
            // frame's.
            UpdateSprite(gameTime);
            // The base call updates any registered game components. It is placed last, so they run
            // after this class's own per-frame logic.
            base.Update(gameTime);
        }
    }
}
