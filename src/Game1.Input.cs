/*
 * Handles input for each screen mode on every update, branching on player.mode: 0 is a title menu,
 * 2 a screen whose confirm and fade-out actions depend on storyf, 3 a timed run of layered alpha
 * fades that ends in a save, and 1 play, which holds field controls, a pause menu and shop menus
 * chosen by shopf. Most screens share one cycle: while startf is 0, alpha rises by 5 and a confirm
 * press counts only at 255; startf 1 then lowers alpha and the switch happens at 0. Latch fields
 * (dashkey, changekey, pausekey, Bkey) are set on press and cleared only on release, so each press
 * acts once. Frame stamps (keyframe, attackframe, shopframe, pauseframe) rate-limit menus, attacks
 * and purchases, and saving copies player fields into gameData before starting the storage device
 * selector.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Dragonflamehighschool
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

        /// <summary>
        /// Meant to run once per update. It reads the keyboard a single time and reads pads only
        /// through gamePadStates[player.index], so every test in one call sees the same input.
        /// Inside play mode the order of the blocks matters: later blocks read fields such as
        /// changekey, attackf and dashkey that earlier blocks in the same call may already have
        /// changed.
        /// </summary>
        private void UpdateInput()
        {
            // This local shadows the keyboardState field, which is overwritten only at the very
            // end, after every branch has used this call's snapshot.
            KeyboardState keyboardState = Keyboard.GetState();

            // Title menu. startf 0 means the menu is live and fading in; startf 1 means a choice
            // was made and the screen is fading out before acting on it.
            if (player.mode == 0)
            {
                // Live menu: fade in, handle confirm, then the language toggle and cursor
                // movement, in that order within one call.
                if (player.startf == 0)
                {
                    // alpha rises 5 per call and is pinned at 255. From 0 that takes 51 calls, and
                    // every confirm test below also needs alpha 255, so presses during the fade-in
                    // are ignored.
                    if (player.alpha >= 255)
                    {
                        player.alpha = 255;
                    }
                    else
                    {
                        player.alpha += 5;
                    }

                    // dashkey acts as the confirm latch here. It clears only when Z, A and Start
                    // are all up, so the press that began a load cannot also start the game; the
                    // player must release and press again.
                    if (!keyboardState.IsKeyDown(Keys.Z) && (gamePadStates[player.index].Buttons.A != ButtonState.Pressed && gamePadStates[player.index].Buttons.Start != ButtonState.Pressed))
                    {
                        player.dashkey = 0;
                    }

                    // Z, A or Start each count as confirm, but only when alpha has reached 255.
                    if ((keyboardState.IsKeyDown(Keys.Z) && player.alpha >= 255) || (gamePadStates[player.index].Buttons.A == ButtonState.Pressed && player.alpha >= 255) || (gamePadStates[player.index].Buttons.Start == ButtonState.Pressed && player.alpha >= 255))
                    {
                        // Maps player.index 1 to 4 onto PlayerIndex One to Four. Any other index
                        // leaves signedInGamer null, and then only the keyboard Z key can open the
                        // load selector.
                        SignedInGamer signedInGamer = null;
                        if (player.index == 1)
                        {
                            signedInGamer = Gamer.SignedInGamers[PlayerIndex.One];
                        }
                        else if (player.index == 2)
                        {
                            signedInGamer = Gamer.SignedInGamers[PlayerIndex.Two];
                        }
                        else if (player.index == 3)
                        {
                            signedInGamer = Gamer.SignedInGamers[PlayerIndex.Three];
                        }
                        else if (player.index == 4)
                        {
                            signedInGamer = Gamer.SignedInGamers[PlayerIndex.Four];
                        }

                        // A load is offered while loadf is 0. A pad press needs a gamer signed in
                        // for that pad's PlayerIndex, but keyboard Z is accepted without one.
                        // Example: index 2 with nobody signed in on PlayerIndex.Two and only A
                        // held skips this branch and falls through to the branches below.
                        if ((player.loadf == 0 && signedInGamer != null) || (player.loadf == 0 && keyboardState.IsKeyDown(Keys.Z)))
                        {
                            // Plays the "pause" cue as feedback for opening the selector.
                            soundBank.GetCue("pause").Play();

                            // dataStatus marks the pending storage operation as a load. result
                            // keeps the IAsyncResult from StorageDevice.BeginShowSelector, which
                            // shows the device selector asynchronously instead of blocking this
                            // update.
                            dataStatus = "load";
                            result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);

                            // Latched so that the same held button cannot satisfy the start
                            // branch, which requires dashkey 0, on a later call.
                            player.dashkey = 1;
                        }
                        else if (player.cursorf == 1 && player.loadf == 1 && player.dashkey == 0)
                        {
                            // The start choice needs cursorf 1, loadf 1 and the latch released.
                            // startf 1 switches the title into its fade-out, and the mode change
                            // waits until alpha reaches 0.
                            player.startf = 1;

                            // Play starts from a fixed entry stage at or below highstage: up to 2
                            // gives stage 1, 3 to 7 gives 3, 8 to 10 gives 7, and anything higher
                            // gives 11. Example: highstage 9 fails the first two tests and passes
                            // <= 10, so stage becomes 7.
                            if (player.highstage <= 2)
                            {
                                player.stage = 1;
                            }
                            else if (player.highstage <= 7)
                            {
                                player.stage = 3;
                            }
                            else if (player.highstage <= 10)
                            {
                                player.stage = 7;
                            }
                            else
                            {
                                player.stage = 11;
                            }

                            // x and ox get the same value, as do y and oy, so both copies start at
                            // the entry point; dir is set to 1 and hp to mhp.
                            player.x = 96;
                            player.ox = 96;
                            player.y = 224;
                            player.oy = 224;
                            player.dir = 1;
                            player.hp = player.mhp;

                            // Called after stage and the position fields are assigned, so it runs
                            // with the entry stage already chosen.
                            MapInit();

                            // The "hit2" cue confirms the start choice whatever storyf is.
                            soundBank.GetCue("hit2").Play();

                            // storyf 0 starts the entry stage's music at once. storyf 1 plays
                            // "opening" instead, and the fade-out below then enters mode 2 rather
                            // than mode 1.
                            if (player.storyf == 0)
                            {
                                // Stage music selection, repeated throughout this method: the
                                // current cue is stopped as authored, and a new cue is fetched
                                // from soundBank only when the old one is no longer prepared; a
                                // cue that is still prepared is played as is. Bands: stages 1 to 4
                                // use "stage", 5 to 7 "stage2", 8 to 11 "stage3", 12 to 16
                                // "stage4", and any other value, such as 17 or 18, "stage5".
                                // Example: stage 7 falls in 5 to 7 and fetches "stage2".
                                cue.Stop(AudioStopOptions.AsAuthored);
                                if (player.stage >= 1 && player.stage <= 4)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage");
                                    }
                                }
                                else if (player.stage >= 5 && player.stage <= 7)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage2");
                                    }
                                }
                                else if (player.stage >= 8 && player.stage <= 11)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage3");
                                    }
                                }
                                else if (player.stage >= 12 && player.stage <= 16)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage4");
                                    }
                                }
                                else
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage5");
                                    }
                                }

                                // Plays whichever cue the branches above left in cue.
                                cue.Play();
                            }
                            else if (player.storyf == 1)
                            {
                                // Same stop-then-fetch pattern as the stage bands, but always for
                                // "opening".
                                cue.Stop(AudioStopOptions.AsAuthored);
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("opening");
                                }

                                cue.Play();
                            }
                        }
                        else if (player.cursorf == 3)
                        {
                            // The exit choice does not check loadf or dashkey; startf 1 starts the
                            // fade-out and Exit() is called only when alpha reaches 0.
                            player.startf = 1;

                            // The "end" cue plays during the fade-out, before the game closes.
                            soundBank.GetCue("end").Play();
                        }
                    }

                    // Language toggle, live only with cursorf 2 after loadf is 1 and at least 8
                    // frames since keyframe. lang takes only 0 and 1 here: Right moves 0 to 1 and
                    // Left moves 1 to 0.
                    if (frame - player.keyframe >= 8 && player.cursorf == 2 && player.loadf == 1)
                    {
                        // The double negation reads as Right key, D-pad right or left stick X
                        // above 0, any one of the three. Every direction test in this method uses
                        // the same !(!a && !b && !c) form.
                        if (!(!keyboardState.IsKeyDown(Keys.Right) && gamePadStates[player.index].DPad.Right != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.X > 0)))
                        {
                            // A press that would not change lang plays no sound and leaves
                            // keyframe alone, so holding Right on lang 1 does nothing.
                            if (player.lang == 0)
                            {
                                player.lang = 1;

                                soundBank.GetCue("cursor").Play();

                                // Stamping keyframe starts the 8-frame wait before the next
                                // toggle.
                                player.keyframe = frame;
                            }
                        }
                        else if (!(!keyboardState.IsKeyDown(Keys.Left) && gamePadStates[player.index].DPad.Left != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.X < 0)))
                        {
                            if (player.lang == 1)
                            {
                                player.lang = 0;

                                soundBank.GetCue("cursor").Play();

                                player.keyframe = frame;
                            }
                        }
                    }

                    // Cursor movement is only possible once loadf is 1, so before a load completes
                    // the cursor stays where it is.
                    if (player.loadf == 1)
                    {
                        // Moves need at least 15 frames since keyframe and frame above 20, so a
                        // held direction steps once every 15 frames rather than every call; after
                        // frame resets to 0, the first move waits until frame 21.
                        if (frame - player.keyframe >= 15 && frame > 20 && player.loadf == 1)
                        {
                            // For menu navigation the stick counts only when pushed up with X
                            // exactly 0, so a diagonal stick does not move the cursor, while the
                            // key and D-pad always count.
                            if (!(!keyboardState.IsKeyDown(Keys.Up) && gamePadStates[player.index].DPad.Up != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y > 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)))
                            {
                                // cursorf stays within 1 to 3: only 2 and 3 can move up, and only
                                // 1 and 2 can move down in the branch below.
                                if (player.cursorf >= 2 && player.cursorf <= 3)
                                {
                                    player.cursorf -= 1;
                                    player.keyframe = frame;

                                    soundBank.GetCue("cursor").Play();
                                }
                            }
                            else if (!(!keyboardState.IsKeyDown(Keys.Down) && gamePadStates[player.index].DPad.Down != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y < 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)))
                            {
                                // Down mirrors Up: cursorf 3 cannot move further, and the stick
                                // again needs X exactly 0.
                                if (player.cursorf >= 1 && player.cursorf <= 2)
                                {
                                    player.cursorf += 1;
                                    player.keyframe = frame;

                                    soundBank.GetCue("cursor").Play();
                                }
                            }
                        }
                    }
                }
                else if (player.startf == 1)
                {
                    // Fade-out after a title choice: alpha falls 5 per call, and at 0 the screen
                    // resets alpha and startf and acts on cursorf. In this method startf is only
                    // set for cursorf 1 and 3.
                    if (player.alpha <= 0)
                    {
                        player.alpha = 0;
                        player.startf = 0;

                        // cursorf 1 enters mode 2 when storyf is 1 and mode 1 otherwise, matching
                        // the music already chosen when the start was confirmed.
                        if (player.cursorf == 1)
                        {
                            if (player.storyf == 1)
                            {
                                player.mode = 2;
                            }
                            else
                            {
                                player.mode = 1;
                            }
                            // frame restarts at 0 so the new mode's frame-based waits, such as the
                            // frame > 50 gate on field controls, count from the switch.
                            frame = 0;
                        }
                        else if (player.cursorf == 3)
                        {
                            // Exit() is the XNA Game method that ends the run loop.
                            Exit();
                        }
                    }
                    else
                    {
                        player.alpha -= 5;
                    }
                }
            }
            else if (player.mode == 2)
            {
                // Mode 2 uses the same fade-in, confirm and fade-out cycle as the title, but with
                // Z or A only, and storyf picks both the confirm action and the step taken after
                // the fade-out.
                if (player.startf == 0)
                {
                    // alpha climbs by 5 to 255; a confirm counts only at 255.
                    if (player.alpha >= 255)
                    {
                        player.alpha = 255;
                    }
                    else
                    {
                        player.alpha += 5;
                    }

                    // Start is not accepted here, unlike on the title.
                    if ((keyboardState.IsKeyDown(Keys.Z) && player.alpha >= 255) || (gamePadStates[player.index].Buttons.A == ButtonState.Pressed && player.alpha >= 255))
                    {
                        // startf 1 begins the fade-out at once; the storyf branches below only
                        // deal with music and the map.
                        player.startf = 1;

                        // On confirm: storyf 2 switches the music to "ending", storyf 1 changes
                        // nothing, storyf 11 only stops the music, and any other value rebuilds
                        // the map with MapInit and starts that stage's band.
                        if (player.storyf == 2)
                        {
                            cue.Stop(AudioStopOptions.AsAuthored);
                            if (!cue.IsPrepared)
                            {
                                // The "ending" cue is fetched only if the stopped cue is no longer
                                // prepared, as with every music switch in this method.
                                cue = soundBank.GetCue("ending");
                            }

                            cue.Play();
                        }
                        else if (player.storyf == 1)
                        {

                        }
                        else if (player.storyf == 11)
                        {
                            // Only stops the music; the fade-out then returns storyf 11 to the
                            // title.
                            cue.Stop(AudioStopOptions.AsAuthored);
                        }
                        else
                        {
                            // Reached for storyf values such as 0, 8 and 10. MapInit runs at
                            // confirm time, while the screen is still fading out, before the mode
                            // changes.
                            MapInit();

                            // Stage band selection as at the title: 1 to 4 "stage", 5 to 7
                            // "stage2", 8 to 11 "stage3", 12 to 16 "stage4", otherwise "stage5".
                            cue.Stop(AudioStopOptions.AsAuthored);
                            if (player.stage >= 1 && player.stage <= 4)
                            {
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("stage");
                                }
                            }
                            else if (player.stage >= 5 && player.stage <= 7)
                            {
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("stage2");
                                }
                            }
                            else if (player.stage >= 8 && player.stage <= 11)
                            {
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("stage3");
                                }
                            }
                            else if (player.stage >= 12 && player.stage <= 16)
                            {
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("stage4");
                                }
                            }
                            else
                            {
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("stage5");
                                }
                            }

                            cue.Play();
                        }
                    }
                }
                else if (player.startf == 1)
                {
                    // Once alpha reaches 0, storyf decides the next step.
                    if (player.alpha <= 0)
                    {
                        player.alpha = 0;
                        player.startf = 0;
                        // frame restarts at 0 for every outcome, which mode 3's timed windows
                        // count from.
                        frame = 0;

                        // storyf 2 and 8 both enter mode 3 with x at -100. They differ in y, 280
                        // versus 170, and in that 8 switches to "ending" here, while 2 already
                        // switched at confirm time.
                        if (player.storyf == 2)
                        {
                            player.x = -100;
                            player.y = 280;
                            player.mode = 3;
                        }
                        else if (player.storyf == 8)
                        {
                            // storyf 8 took the default confirm branch, which started stage music,
                            // so that music is replaced with "ending" here.
                            cue.Stop(AudioStopOptions.AsAuthored);
                            if (!cue.IsPrepared)
                            {
                                cue = soundBank.GetCue("ending");
                            }

                            cue.Play();
                            player.x = -100;
                            player.y = 170;
                            player.mode = 3;
                        }
                        else if (player.storyf == 1)
                        {
                            // storyf 1 becomes 10 and mode stays 2, so this screen fades in again.
                            // Trace: a title start with storyf 1 plays "opening" and enters mode
                            // 2; confirm leaves the music alone; this fade-out sets 10; the next
                            // confirm takes the default branch with MapInit and stage music; its
                            // fade-out sets storyf 0 and mode 1.
                            player.storyf = 10;
                        }
                        else if (player.storyf == 11)
                        {
                            // storyf 11 returns to the title with storyf and score cleared.
                            player.storyf = 0;
                            player.mode = 0;
                            player.score = 0;
                        }
                        else
                        {
                            // Default: storyf clears and play mode 1 begins.
                            player.storyf = 0;
                            player.mode = 1;
                        }
                    }
                    else
                    {
                        player.alpha -= 5;
                    }
                }
            }
            else if (player.mode == 3)
            {
                // Mode 3 timed run. While startf is 0, x advances and a set of alpha layers each
                // fade by 5 per call toward 255 inside their frame window and toward 0 outside it,
                // clamped at both ends.
                if (player.startf == 0)
                {
                    // x steps by 5 while below 700. From -100 that is 160 calls, ending at exactly
                    // 700.
                    if (player.x < 700)
                    {
                        player.x += 5;
                    }

                    // Window bounds are exclusive. At frame 800 exactly, neither alpha1's window
                    // (200 to 800) nor alpha2's (800 to 1400) holds, so both fall for that call. A
                    // full fade between 0 and 255 takes 51 calls.
                    if (frame > 200 && frame < 800)
                    {
                        if (player.alpha1 >= 255)
                        {
                            player.alpha1 = 255;
                        }
                        else
                        {
                            player.alpha1 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha1 <= 0)
                        {
                            player.alpha1 = 0;
                        }
                        else
                        {
                            player.alpha1 -= 5;
                        }
                    }

                    // alpha1 to alpha4 cover consecutive windows: 200 to 800, 800 to 1400, 1400 to
                    // 1950 and 1950 to 3050.
                    if (frame > 800 && frame < 1400)
                    {
                        if (player.alpha2 >= 255)
                        {
                            player.alpha2 = 255;
                        }
                        else
                        {
                            player.alpha2 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha2 <= 0)
                        {
                            player.alpha2 = 0;
                        }
                        else
                        {
                            player.alpha2 -= 5;
                        }
                    }

                    // alpha3's window, 1400 to 1950, is the same as alpha9's below.
                    if (frame > 1400 && frame < 1950)
                    {
                        if (player.alpha3 >= 255)
                        {
                            player.alpha3 = 255;
                        }
                        else
                        {
                            player.alpha3 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha3 <= 0)
                        {
                            player.alpha3 = 0;
                        }
                        else
                        {
                            player.alpha3 -= 5;
                        }
                    }

                    // alpha4's window runs from 1950 to 3050, the longest of the four.
                    if (frame > 1950 && frame < 3050)
                    {
                        if (player.alpha4 >= 255)
                        {
                            player.alpha4 = 255;
                        }
                        else
                        {
                            player.alpha4 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha4 <= 0)
                        {
                            player.alpha4 = 0;
                        }
                        else
                        {
                            player.alpha4 -= 5;
                        }
                    }

                    // alpha5 to alpha11 split the same span more finely: alpha5 and alpha6
                    // together cover alpha1's window, alpha7 and alpha8 cover alpha2's, alpha9
                    // matches alpha3, and alpha10 and alpha11 cover alpha4's.
                    if (frame > 200 && frame < 500)
                    {
                        if (player.alpha5 >= 255)
                        {
                            player.alpha5 = 255;
                        }
                        else
                        {
                            player.alpha5 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha5 <= 0)
                        {
                            player.alpha5 = 0;
                        }
                        else
                        {
                            player.alpha5 -= 5;
                        }
                    }

                    // alpha6 takes over from alpha5 at frame 500, both inside alpha1's window.
                    if (frame > 500 && frame < 800)
                    {
                        if (player.alpha6 >= 255)
                        {
                            player.alpha6 = 255;
                        }
                        else
                        {
                            player.alpha6 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha6 <= 0)
                        {
                            player.alpha6 = 0;
                        }
                        else
                        {
                            player.alpha6 -= 5;
                        }
                    }

                    // alpha7 and alpha8, 800 to 1100 and 1100 to 1400, share alpha2's window.
                    if (frame > 800 && frame < 1100)
                    {
                        if (player.alpha7 >= 255)
                        {
                            player.alpha7 = 255;
                        }
                        else
                        {
                            player.alpha7 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha7 <= 0)
                        {
                            player.alpha7 = 0;
                        }
                        else
                        {
                            player.alpha7 -= 5;
                        }
                    }

                    if (frame > 1100 && frame < 1400)
                    {
                        if (player.alpha8 >= 255)
                        {
                            player.alpha8 = 255;
                        }
                        else
                        {
                            player.alpha8 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha8 <= 0)
                        {
                            player.alpha8 = 0;
                        }
                        else
                        {
                            player.alpha8 -= 5;
                        }
                    }

                    // alpha9's window matches alpha3's exactly.
                    if (frame > 1400 && frame < 1950)
                    {
                        if (player.alpha9 >= 255)
                        {
                            player.alpha9 = 255;
                        }
                        else
                        {
                            player.alpha9 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha9 <= 0)
                        {
                            player.alpha9 = 0;
                        }
                        else
                        {
                            player.alpha9 -= 5;
                        }
                    }

                    // alpha10 and alpha11, 1950 to 2500 and 2500 to 3050, share alpha4's window.
                    if (frame > 1950 && frame < 2500)
                    {
                        if (player.alpha10 >= 255)
                        {
                            player.alpha10 = 255;
                        }
                        else
                        {
                            player.alpha10 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha10 <= 0)
                        {
                            player.alpha10 = 0;
                        }
                        else
                        {
                            player.alpha10 -= 5;
                        }
                    }

                    if (frame > 2500 && frame < 3050)
                    {
                        if (player.alpha11 >= 255)
                        {
                            player.alpha11 = 255;
                        }
                        else
                        {
                            player.alpha11 += 5;
                        }
                    }
                    else
                    {
                        if (player.alpha11 <= 0)
                        {
                            player.alpha11 = 0;
                        }
                        else
                        {
                            player.alpha11 -= 5;
                        }
                    }

                    // alpha14 only fades in, from frame 3051 on; it is lowered only in the startf
                    // 1 fade-out below.
                    if (frame > 3050)
                    {
                        if (player.alpha14 >= 255)
                        {
                            player.alpha14 = 255;
                        }
                        else
                        {
                            player.alpha14 += 5;
                        }
                    }

                    // The main alpha fades in regardless of frame, so confirm becomes possible 51
                    // calls after the mode starts with alpha 0, whatever the timed layers are
                    // doing.
                    if (player.alpha >= 255)
                    {
                        player.alpha = 255;
                    }
                    else
                    {
                        player.alpha += 5;
                    }

                    // Confirm with Z or A once alpha is 255: stops the music, raises highstage,
                    // copies progress into gameData and starts a save through the device selector.
                    if ((keyboardState.IsKeyDown(Keys.Z) && player.alpha >= 255) || (gamePadStates[player.index].Buttons.A == ButtonState.Pressed && player.alpha >= 255))
                    {
                        // Always true within this branch; startf is set to 1 right after, so the
                        // save starts once per confirm.
                        if (player.startf == 0)
                        {
                            player.startf = 1;
                            cue.Stop(AudioStopOptions.AsAuthored);

                            // highstage never decreases here: with highstage 5 and stage 3 it
                            // stays 5, and with stage 18 it becomes 18.
                            if (player.highstage <= player.stage)
                            {
                                player.highstage = player.stage;
                            }

                            // The saved fields are lang, highstage, gold, mhp, ap, dp, the eight
                            // skill flags and bearf. The same copy appears in the pause-menu save
                            // and quit options, so a new saved field has to be added at all three
                            // places.
                            gameData.langmax = player.lang;
                            gameData.highstagemax = player.highstage;
                            gameData.goldmax = player.gold;
                            gameData.mhpmax = player.mhp;
                            gameData.apmax = player.ap;
                            gameData.dpmax = player.dp;
                            gameData.skill1max = player.skill1;
                            gameData.skill2max = player.skill2;
                            gameData.skill3max = player.skill3;
                            gameData.skill4max = player.skill4;
                            gameData.skill5max = player.skill5;
                            gameData.skill6max = player.skill6;
                            gameData.skill7max = player.skill7;
                            gameData.skill8max = player.skill8;
                            gameData.bearmax = player.bearf;

                            // dataStatus "save" marks the pending selector result as a save;
                            // result holds the IAsyncResult until the selector completes.
                            dataStatus = "save";
                            result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                        }
                    }
                }
                else if (player.startf == 1)
                {
                    // Fade-out after the save: alpha and alpha14 both fall by 5 per call, and
                    // alpha reaching 0 ends the mode.
                    if (player.alpha <= 0)
                    {
                        player.alpha = 0;
                        player.startf = 0;
                        // Returns to the title with storyf, frame, keyframe and score cleared.
                        // With frame and keyframe both 0, the title cursor cannot move until frame
                        // passes 20.
                        player.storyf = 0;
                        frame = 0;
                        player.keyframe = 0;

                        player.score = 0;

                        player.mode = 0;
                    }
                    else
                    {
                        player.alpha -= 5;
                        // alpha14 fades alongside alpha but is clamped separately, since it may
                        // already be lower.
                        if (player.alpha14 <= 0)
                        {
                            player.alpha14 = 0;
                        }
                        else
                        {
                            player.alpha14 -= 5;
                        }
                    }
                }
            }
            else if (player.mode == 1)
            {
                // Play mode 1. While no transition is running (clearf 0) the screen fades in by 5
                // per call.
                if (player.clearf == 0)
                {
                    if (player.alpha >= 255)
                    {
                        player.alpha = 255;
                    }
                    else
                    {
                        player.alpha += 5;
                    }
                }

                // clearf 1, 2 and 3 start a transition. After more than 10 frames since
                // clearframe, alpha falls by 10 per call, and the move itself happens once alpha2
                // is at or below 0.
                if (player.clearf == 1 || player.clearf == 2 || player.clearf == 3)
                {
                    if (frame - player.clearframe > 10)
                    {
                        if (player.alpha <= 0)
                        {
                            player.alpha = 0;
                        }
                        else
                        {
                            player.alpha -= 10;
                        }

                        // The move is keyed on alpha2, not on the main alpha falling above, so the
                        // two fades are independent.
                        if (player.alpha2 <= 0)
                        {
                            player.alpha2 = 0;

                            // clearf 1 moves forward one stage: x and ox go to MinX and y returns
                            // to oy before any override below.
                            if (player.clearf == 1)
                            {
                                player.x = MinX;
                                player.ox = MinX;
                                player.y = player.oy;

                                // Before stage changes, the music restarts with the current
                                // stage's band when enemy[0] has enemyno 0 and state 1 on stage 4,
                                // 7 or 10, or on stage 3 with battlef also 1. Example: leaving
                                // stage 7 under those conditions restarts "stage2".
                                if ((player.stage == 3 && enemy[0].enemyno == 0 && enemy[0].state == 1 && player.battlef == 1) ||
                                    (player.stage == 4 && enemy[0].enemyno == 0 && enemy[0].state == 1) ||
                                    (player.stage == 7 && enemy[0].enemyno == 0 && enemy[0].state == 1) ||
                                    (player.stage == 10 && enemy[0].enemyno == 0 && enemy[0].state == 1)
                                )
                                {
                                    cue.Stop(AudioStopOptions.AsAuthored);
                                    if (player.stage >= 1 && player.stage <= 4)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage");
                                        }
                                    }
                                    else if (player.stage >= 5 && player.stage <= 7)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage2");
                                        }
                                    }
                                    else if (player.stage >= 8 && player.stage <= 11)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage3");
                                        }
                                    }
                                    else if (player.stage >= 12 && player.stage <= 16)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage4");
                                        }
                                    }
                                    else
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage5");
                                        }
                                    }

                                    cue.Play();
                                }

                                // stage goes up by one, then some destinations override the entry
                                // point: 14 sets y and oy to MinY + 128; 15 and 16 set x to 160
                                // with y and oy at MinY; 17 sets x to 54 with y and oy at MinY.
                                player.stage++;

                                if (player.stage == 14)
                                {
                                    player.y = MinY + 128;
                                    player.oy = MinY + 128;
                                }
                                else if (player.stage == 15 || player.stage == 16)
                                {
                                    player.x = 160;
                                    player.y = MinY;
                                    player.oy = MinY;
                                }
                                else if (player.stage == 17)
                                {
                                    player.x = 54;
                                    player.y = MinY;
                                    player.oy = MinY;
                                }
                                else if (player.stage >= 18)
                                {
                                    // Going past 17 caps stage at 18 and sets storyf 2. The storyf
                                    // 2 branch below then plays "opening" and enters mode 2, whose
                                    // confirm plays "ending" and whose fade-out enters mode 3.
                                    player.stage = 18;
                                    player.storyf = 2;
                                    player.startf = 0;
                                }
                            }
                            else if (player.clearf == 2)
                            {
                                // clearf 2 moves back one stage: x and ox go to MaxX and y returns
                                // to oy.
                                player.x = MaxX;
                                player.ox = MaxX;
                                player.y = player.oy;

                                // Same music restart test as for clearf 1, checked against the
                                // stage being left, before the decrement.
                                if ((player.stage == 3 && enemy[0].enemyno == 0 && enemy[0].state == 1 && player.battlef == 1) ||
                                    (player.stage == 4 && enemy[0].enemyno == 0 && enemy[0].state == 1) ||
                                    (player.stage == 7 && enemy[0].enemyno == 0 && enemy[0].state == 1) ||
                                    (player.stage == 10 && enemy[0].enemyno == 0 && enemy[0].state == 1)
                                )
                                {
                                    cue.Stop(AudioStopOptions.AsAuthored);
                                    if (player.stage >= 1 && player.stage <= 4)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage");
                                        }
                                    }
                                    else if (player.stage >= 5 && player.stage <= 7)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage2");
                                        }
                                    }
                                    else if (player.stage >= 8 && player.stage <= 11)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage3");
                                        }
                                    }
                                    else if (player.stage >= 12 && player.stage <= 16)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage4");
                                        }
                                    }
                                    else
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage5");
                                        }
                                    }

                                    cue.Play();
                                }

                                // The overrides are chosen by the stage being left, before the
                                // decrement: leaving 7 sets y and oy to MinY; leaving 14 sets x to
                                // MaxX - 96; leaving 15, 16 or 17 sets x to 64; the last two also
                                // set y and oy to MinY.
                                if (player.stage == 7)
                                {
                                    player.y = MinY;
                                    player.oy = MinY;
                                }
                                else if (player.stage == 14)
                                {
                                    player.x = MaxX - 96;
                                    player.y = MinY;
                                    player.oy = MinY;
                                }
                                else if (player.stage == 15 || player.stage == 16 || player.stage == 17)
                                {
                                    player.x = 64;
                                    player.y = MinY;
                                    player.oy = MinY;
                                }

                                // Decrement, then a floor at 1, so moving back from stage 1 stays
                                // on stage 1.
                                player.stage--;

                                if (player.stage <= 1)
                                {
                                    player.stage = 1;
                                }
                            }
                            else if (player.clearf == 3)
                            {
                                // clearf 3, set by the pause-menu quit, resets x, y, their
                                // o-prefixed copies and dir, and sets hp to mhp.
                                player.x = 96;
                                player.ox = 96;
                                player.y = 224;
                                player.oy = 224;
                                player.dir = 1;
                                player.hp = player.mhp;

                                // stage moves back to its entry stage using the title's bands: 1
                                // to 2 gives 1, 3 to 7 gives 3, 8 to 10 gives 7, 11 and above
                                // gives 11. Example: stage 9 becomes 7, and the next title start
                                // works from highstage instead.
                                if (player.stage <= 2)
                                {
                                    player.stage = 1;
                                }
                                else if (player.stage <= 7)
                                {
                                    player.stage = 3;
                                }
                                else if (player.stage <= 10)
                                {
                                    player.stage = 7;
                                }
                                else
                                {
                                    player.stage = 11;
                                }
                            }

                            // With storyf 0 the music restarts only when the move crosses into
                            // another band. The excluded pairs are exactly the moves within one
                            // band: forward to 2 to 4, 6 to 7, 9 to 11 and 13 to 16, and back to 1
                            // to 3, 5 to 6, 8 to 10 and 12 to 15. Example: clearf 1 from 4 to 5 is
                            // not excluded and switches to "stage2"; from 5 to 6 keeps the running
                            // cue. clearf 3 is never excluded.
                            if (player.storyf == 0)
                            {
                                if (!(player.clearf == 1 && player.stage == 2) &&
                                    !(player.clearf == 1 && player.stage == 3) &&
                                    !(player.clearf == 1 && player.stage == 4) &&
                                    !(player.clearf == 1 && player.stage == 6) &&
                                    !(player.clearf == 1 && player.stage == 7) &&
                                    !(player.clearf == 1 && player.stage == 9) &&
                                    !(player.clearf == 1 && player.stage == 10) &&
                                    !(player.clearf == 1 && player.stage == 11) &&
                                    !(player.clearf == 1 && player.stage == 13) &&
                                    !(player.clearf == 1 && player.stage == 14) &&
                                    !(player.clearf == 1 && player.stage == 15) &&
                                    !(player.clearf == 1 && player.stage == 16) &&
                                    !(player.clearf == 2 && player.stage == 1) &&
                                    !(player.clearf == 2 && player.stage == 2) &&
                                    !(player.clearf == 2 && player.stage == 3) &&
                                    !(player.clearf == 2 && player.stage == 5) &&
                                    !(player.clearf == 2 && player.stage == 6) &&
                                    !(player.clearf == 2 && player.stage == 8) &&
                                    !(player.clearf == 2 && player.stage == 9) &&
                                    !(player.clearf == 2 && player.stage == 10) &&
                                    !(player.clearf == 2 && player.stage == 12) &&
                                    !(player.clearf == 2 && player.stage == 13) &&
                                    !(player.clearf == 2 && player.stage == 14) &&
                                    !(player.clearf == 2 && player.stage == 15)
                                )
                                {
                                    cue.Stop(AudioStopOptions.AsAuthored);
                                    if (player.stage >= 1 && player.stage <= 4)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage");
                                        }
                                    }
                                    else if (player.stage >= 5 && player.stage <= 7)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage2");
                                        }
                                    }
                                    else if (player.stage >= 8 && player.stage <= 11)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage3");
                                        }
                                    }
                                    else if (player.stage >= 12 && player.stage <= 16)
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage4");
                                        }
                                    }
                                    else
                                    {
                                        if (!cue.IsPrepared)
                                        {
                                            cue = soundBank.GetCue("stage5");
                                        }
                                    }

                                    cue.Play();
                                }
                            }
                            else if (player.storyf == 2)
                            {
                                // storyf 2, set when stage passed 17, plays "opening" and enters
                                // mode 2.
                                cue.Stop(AudioStopOptions.AsAuthored);
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("opening");
                                }

                                cue.Play();
                                player.mode = 2;
                            }
                            else if (player.storyf == 11)
                            {
                                // storyf 11 also plays "opening" and enters mode 2; its confirm
                                // there only stops the music, and its fade-out returns to the
                                // title.
                                cue.Stop(AudioStopOptions.AsAuthored);
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("opening");
                                }

                                cue.Play();
                                player.mode = 2;
                            }
                            else
                            {
                                // Any other non-zero storyf plays "story" and enters mode 2, where
                                // storyf picks the confirm and fade-out actions; storyf 8, for
                                // example, later plays "ending" and enters mode 3.
                                cue.Stop(AudioStopOptions.AsAuthored);
                                if (!cue.IsPrepared)
                                {
                                    cue = soundBank.GetCue("story");
                                }

                                cue.Play();
                                player.mode = 2;
                            }

                            // MapInit runs for every clearf value, after stage and the entry point
                            // are final.
                            MapInit();
                        }
                    }
                }

                // Quit fade: clearf 3 lowers alpha by another 5 each call, on top of the 10
                // applied above once frame - clearframe exceeds 10. So alpha falls 5 per call at
                // first and 15 per call after that.
                if (player.clearf == 3)
                {
                    if (player.alpha <= 0)
                    {
                        player.alpha = 0;
                    }
                    else
                    {
                        player.alpha -= 5;
                    }

                    // At alpha 0 play ends: title mode 0 with startf 0, pausef cleared (the quit
                    // option left it at 1) and frame reset. This block runs after the transition
                    // block, so its mode 0 wins over a mode set there in the same call.
                    if (player.alpha <= 0)
                    {
                        player.startf = 0;

                        player.mode = 0;
                        player.pausef = 0;
                        frame = 0;
                    }
                }

                // Field controls run only after frame passes 50 and while no shop is open; shops
                // use the else branch further down. Only one of Z, X and C is acted on per call,
                // in that priority, through the else-if chain.
                if (frame > 50 && player.shopf == 0)
                {
                    // Release checks come first: each latch clears when its buttons are seen up,
                    // so the action code below fires once per press rather than on every call a
                    // button is held.
                    if (keyboardState.IsKeyDown(Keys.V) || gamePadStates[player.index].Buttons.B == ButtonState.Pressed)
                    {
                    }
                    else
                    {
                        // Bkey clears on release of V or B; the field controls themselves never
                        // act on B.
                        player.Bkey = 0;
                    }

                    if (keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
                    {
                    }
                    else
                    {
                        // dashkey clears when Z and A are both up, allowing the next jump or pause
                        // selection.
                        player.dashkey = 0;
                    }

                    // X with RightShoulder and C with LeftShoulder form one group. Only when every
                    // button of both is up are changekey and the hold counters cleared and held
                    // attacks released.
                    if (keyboardState.IsKeyDown(Keys.X) || gamePadStates[player.index].Buttons.X == ButtonState.Pressed || gamePadStates[player.index].Buttons.RightShoulder == ButtonState.Pressed ||
                        keyboardState.IsKeyDown(Keys.C) || gamePadStates[player.index].Buttons.Y == ButtonState.Pressed || gamePadStates[player.index].Buttons.LeftShoulder == ButtonState.Pressed
                    )
                    {

                    }
                    else
                    {
                        player.changekey = 0;

                        // Both hold counters restart from 0 on release, so a hold must be
                        // continuous to reach 30.
                        player.healcount = 0;
                        player.hadoucount = 0;

                        // Releasing during attackf 10, which holding C reaches, just returns it to
                        // 0.
                        if (player.attackf == 10)
                        {
                            player.attackf = 0;
                        }

                        // Releasing during attackf 12, which holding X reaches, sets attackf 20,
                        // stamps attackframe and spawns one obj.
                        if (player.attackf == 12)
                        {
                            player.attackf = 20;
                            player.attackframe = frame;

                            // Takes the first of the first 10 obj slots with state 0; setting i to
                            // 10 ends the loop after that slot. If every slot is busy, attackf
                            // still becomes 20 but nothing is spawned.
                            for (int i = 0; i < 10; i++)
                            {
                                if (obj[i].state == 0)
                                {
                                    obj[i].attackdir = 1;
                                    obj[i].dir = player.dir;
                                    obj[i].state = 1;
                                    obj[i].kind = 10;
                                    // The spawn point depends on facing: dir 1 puts x at player.x
                                    // + 42, otherwise player.x - 10. Example: player at x 100
                                    // facing dir 2 spawns at x 90.
                                    if (player.dir == 1)
                                    {
                                        obj[i].x = player.x + 42;
                                    }
                                    else
                                    {
                                        obj[i].x = player.x - 10;
                                    }
                                    obj[i].y = player.y + 23;
                                    obj[i].oy = player.y;
                                    // y is offset by 23 from player.y, while oy takes player.y
                                    // unchanged.
                                    i = 10;
                                }
                            }
                        }
                    }

                    // Z jumps. It needs no pause, the latch released, state 1, jumpf 0, no damagef
                    // and attackf 0.
                    if (keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
                    {
                        if (player.pausef == 0 && player.dashkey == 0)
                        {
                            if (player.state == 1 && player.jumpf == 0 && player.damagef == 0 && player.attackf == 0)
                            {
                                // dashkey latches until Z and A are released, jumpf becomes 1 and
                                // g is set to 6.
                                player.dashkey = 1;
                                player.jumpf = 1;
                                player.g = 6;
                            }
                        }
                    }
                    else if (keyboardState.IsKeyDown(Keys.X) || gamePadStates[player.index].Buttons.X == ButtonState.Pressed || gamePadStates[player.index].Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        // X is gated by pausef 0 and the changekey latch. Branches are tried by
                        // itemf: 1, 2, 4, 5, 6, then a generic attack for other values. Each needs
                        // state 1, no damagef, attackf 0 and shagamif 0.
                        if (player.pausef == 0 && player.changekey == 0)
                        {
                            // itemf 1: if any active obj other than kind 1 has itemf 1, changekey
                            // latches, shagamif is set and shagamiframe stamped. Several matching
                            // objs just repeat the same assignments.
                            if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 1 && player.shagamif == 0)
                            {
                                for (int i = 0; i < 10; i++)
                                {
                                    if (obj[i].state == 1 && obj[i].kind != 1)
                                    {
                                        if (obj[i].itemf == 1)
                                        {
                                            player.changekey = 1;
                                            player.shagamif = 1;
                                            player.shagamiframe = frame;
                                        }
                                    }
                                }
                            }
                            else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 2 && frame - player.attackframe > 10 && player.shagamif == 0)
                            {
                                // itemf 2 needs more than 10 frames since attackframe. A matching
                                // kind 2 or kind 4 obj with itemf 2 sets attackf 1; the attack
                                // sound plays whether or not an obj matched.
                                for (int i = 0; i < 10; i++)
                                {
                                    if (obj[i].state == 1 && obj[i].kind == 2)
                                    {
                                        if (obj[i].itemf == 2)
                                        {
                                            player.changekey = 1;
                                            player.attackf = 1;
                                            player.attackframe = frame;
                                        }
                                    }
                                    else if (obj[i].state == 1 && obj[i].kind == 4)
                                    {
                                        if (obj[i].itemf == 2)
                                        {
                                            player.changekey = 1;
                                            player.attackf = 1;
                                            // kind 4 stamps attackframe 5 frames ahead, so every
                                            // later cooldown measured from it runs 5 frames
                                            // longer. Example: a press on frame 100 stores 105,
                                            // and a generic attack needs frame 126 instead of 121.
                                            player.attackframe = frame + 5;
                                        }
                                    }
                                }

                                soundBank.GetCue("attack01").Play();
                            }
                            else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 4 && frame - player.attackframe > 40 && player.shagamif == 0)
                            {
                                // itemf 4 needs more than 40 frames since attackframe. It sets
                                // attackf 14 and turns itemf 4 into 2 on every active kind 3 or
                                // kind 5 obj, without requiring a match first.
                                player.changekey = 1;
                                player.attackf = 14;
                                player.attackframe = frame;
                                for (int i = 0; i < 10; i++)
                                {
                                    if (obj[i].state == 1 && obj[i].kind == 3)
                                    {
                                        if (obj[i].itemf == 4)
                                        {
                                            obj[i].itemf = 2;
                                        }
                                    }
                                    else if (obj[i].state == 1 && obj[i].kind == 5)
                                    {
                                        if (obj[i].itemf == 4)
                                        {
                                            obj[i].itemf = 2;
                                        }
                                    }
                                }

                                soundBank.GetCue("attack01").Play();
                            }
                            else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 5 && frame - player.attackframe > 30 && player.shagamif == 0)
                            {
                                // itemf 5 needs more than 30 frames: attackf 16, with active kind
                                // 6 objs at itemf 5 changed to 2.
                                player.changekey = 1;
                                player.attackf = 16;
                                player.attackframe = frame;
                                for (int i = 0; i < 10; i++)
                                {
                                    if (obj[i].state == 1 && obj[i].kind == 6)
                                    {
                                        if (obj[i].itemf == 5)
                                        {
                                            obj[i].itemf = 2;
                                        }
                                    }
                                }

                                soundBank.GetCue("attack01").Play();
                            }
                            else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 6 && frame - player.attackframe > 20 && player.shagamif == 0)
                            {
                                // itemf 6 needs more than 20 frames: attackf 18, with active kind
                                // 9 objs at itemf 6 changed to 2.
                                player.changekey = 1;
                                player.attackf = 18;
                                player.attackframe = frame;
                                for (int i = 0; i < 10; i++)
                                {
                                    if (obj[i].state == 1 && obj[i].kind == 9)
                                    {
                                        if (obj[i].itemf == 6)
                                        {
                                            obj[i].itemf = 2;
                                        }
                                    }
                                }

                                soundBank.GetCue("attack01").Play();
                            }
                            else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.shagamif == 0 && player.itemf != 2 && player.itemf != 4 && player.itemf != 5)
                            {
                                // Generic X attack for itemf values other than 2, 4 and 5, after
                                // more than 20 frames: attackf 1, possibly upgraded below.
                                player.changekey = 1;
                                player.attackf = 1;
                                player.attackframe = frame;

                                // Up while airborne, with skill7 and wazacount 0, turns it into
                                // attackf 11 with a fresh attackframe.
                                if (!(!keyboardState.IsKeyDown(Keys.Up) && gamePadStates[player.index].DPad.Up != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y > 0)))
                                {
                                    if (player.skill7 == 1 && player.jumpf == 1 && player.wazacount == 0)
                                    {
                                        // A positive g grows by 2, otherwise g is set to 4.
                                        // wazacount then blocks a repeat; this method never resets
                                        // it.
                                        if (player.g > 0)
                                        {
                                            player.g += 2;
                                            player.wazacount += 1;
                                        }
                                        else
                                        {
                                            player.g = 4;
                                            player.wazacount += 1;
                                        }

                                        player.attackf = 11;
                                        player.attackframe = frame;
                                    }
                                }

                                // On the ground every X attack adds to combocount, and from the
                                // third on attackf becomes 3. Example: from combocount 0, three
                                // grounded presses give 1, 2 and 3, so the third is attackf 3.
                                // combocount is shared with the C attack and never reset in this
                                // method.
                                if (player.jumpf == 0)
                                {
                                    player.combocount++;

                                    if (player.combocount >= 3)
                                    {
                                        player.attackf = 3;
                                    }
                                }

                                soundBank.GetCue("attack01").Play();
                            }
                        }
                    }
                    else if (keyboardState.IsKeyDown(Keys.C) || gamePadStates[player.index].Buttons.Y == ButtonState.Pressed || gamePadStates[player.index].Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        // C throws a held item or makes a C attack, gated by pausef 0 and
                        // changekey.
                        if (player.pausef == 0 && player.changekey == 0)
                        {
                            // The four alternatives differ only in itemf (2, 4, 5 or 6). All need
                            // state 1, no damagef, attackf 0, more than 20 frames since
                            // attackframe and shagamif 0.
                            if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 2 && player.shagamif == 0 ||
                                player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 4 && player.shagamif == 0 ||
                                player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 5 && player.shagamif == 0 ||
                                player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 6 && player.shagamif == 0)
                            {
                                // Each active obj whose kind and itemf pair matches is thrown.
                                // Pairs and values set: kind 2 with itemf 2 gives fr or fl 7,
                                // attackf 13, g 4, oy +44; kind 3 with 4 gives 7, 15, g 3, +32;
                                // kind 4 with 2 gives 10, 13, g 3, +40; kind 5 with 4 gives 7, 15,
                                // g 4, +34; kind 6 with 5 gives 8, 17, g 1, +46; kind 9 with 6
                                // gives 12, 19, g 1, +46.
                                for (int i = 0; i < 10; i++)
                                {
                                    if (obj[i].state == 1 && obj[i].kind == 2)
                                    {
                                        if (obj[i].itemf == 2)
                                        {
                                            if (player.dir == 1)
                                            {
                                                obj[i].fr = 7;
                                            }
                                            else
                                            {
                                                obj[i].fl = 7;
                                            }
                                            // fr is set above when facing dir 1 and fl otherwise;
                                            // changekey latches so holding C does not repeat the
                                            // throw.
                                            player.changekey = 1;
                                            player.attackf = 13;
                                            player.attackframe = frame;

                                            soundBank.GetCue("attack01").Play();

                                            // The obj takes the player's dir, jumpf 1 and job 1,
                                            // and its oy is an offset from player.oy.
                                            obj[i].dir = player.dir;
                                            obj[i].g = 4;
                                            obj[i].jumpf = 1;
                                            obj[i].job = 1;
                                            // Both itemf fields drop to 0. The loop keeps checking
                                            // later slots by their own kind and itemf, so a second
                                            // matching obj in the same call is thrown too.
                                            obj[i].itemf = 0;
                                            player.itemf = 0;
                                            obj[i].oy = player.oy + 44;
                                        }
                                    }
                                    else if (obj[i].state == 1 && obj[i].kind == 3)
                                    {
                                        if (obj[i].itemf == 4)
                                        {
                                            if (player.dir == 1)
                                            {
                                                obj[i].fr = 7;
                                            }
                                            else
                                            {
                                                obj[i].fl = 7;
                                            }
                                            player.changekey = 1;
                                            player.attackf = 15;
                                            player.attackframe = frame;

                                            soundBank.GetCue("attack01").Play();

                                            obj[i].dir = player.dir;
                                            obj[i].g = 3;
                                            obj[i].jumpf = 1;
                                            obj[i].job = 1;
                                            obj[i].itemf = 0;
                                            player.itemf = 0;
                                            obj[i].oy = player.oy + 32;
                                        }
                                    }
                                    else if (obj[i].state == 1 && obj[i].kind == 4)
                                    {
                                        if (obj[i].itemf == 2)
                                        {
                                            if (player.dir == 1)
                                            {
                                                obj[i].fr = 10;
                                            }
                                            else
                                            {
                                                obj[i].fl = 10;
                                            }
                                            player.changekey = 1;
                                            player.attackf = 13;
                                            player.attackframe = frame;

                                            soundBank.GetCue("attack01").Play();

                                            obj[i].dir = player.dir;
                                            obj[i].g = 3;
                                            obj[i].jumpf = 1;
                                            obj[i].job = 1;
                                            obj[i].itemf = 0;
                                            player.itemf = 0;
                                            obj[i].oy = player.oy + 40;
                                        }
                                    }
                                    else if (obj[i].state == 1 && obj[i].kind == 5)
                                    {
                                        if (obj[i].itemf == 4)
                                        {
                                            if (player.dir == 1)
                                            {
                                                obj[i].fr = 7;
                                            }
                                            else
                                            {
                                                obj[i].fl = 7;
                                            }
                                            player.changekey = 1;
                                            player.attackf = 15;
                                            player.attackframe = frame;

                                            soundBank.GetCue("attack01").Play();

                                            obj[i].dir = player.dir;
                                            obj[i].g = 4;
                                            obj[i].jumpf = 1;
                                            obj[i].job = 1;
                                            obj[i].itemf = 0;
                                            player.itemf = 0;
                                            obj[i].oy = player.oy + 34;
                                        }
                                    }
                                    else if (obj[i].state == 1 && obj[i].kind == 6)
                                    {
                                        if (obj[i].itemf == 5)
                                        {
                                            if (player.dir == 1)
                                            {
                                                obj[i].fr = 8;
                                            }
                                            else
                                            {
                                                obj[i].fl = 8;
                                            }
                                            player.changekey = 1;
                                            player.attackf = 17;
                                            player.attackframe = frame;

                                            soundBank.GetCue("attack01").Play();

                                            obj[i].dir = player.dir;
                                            obj[i].g = 1;
                                            obj[i].jumpf = 1;
                                            obj[i].job = 1;
                                            obj[i].itemf = 0;
                                            player.itemf = 0;
                                            obj[i].oy = player.oy + 46;
                                        }
                                    }
                                    else if (obj[i].state == 1 && obj[i].kind == 9)
                                    {
                                        if (obj[i].itemf == 6)
                                        {
                                            if (player.dir == 1)
                                            {
                                                obj[i].fr = 12;
                                            }
                                            else
                                            {
                                                obj[i].fl = 12;
                                            }
                                            player.changekey = 1;
                                            player.attackf = 19;
                                            player.attackframe = frame;

                                            soundBank.GetCue("attack01").Play();

                                            obj[i].dir = player.dir;
                                            obj[i].g = 1;
                                            obj[i].jumpf = 1;
                                            obj[i].job = 1;
                                            obj[i].itemf = 0;
                                            player.itemf = 0;
                                            obj[i].oy = player.oy + 46;
                                        }
                                    }
                                }
                            }
                            else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.shagamif == 0 && player.itemf != 2 && player.itemf != 4)
                            {
                                // Generic C attack for itemf other than 2 and 4, after more than
                                // 20 frames: attackf 2, possibly replaced by a skill attack.
                                player.changekey = 1;
                                player.attackf = 2;
                                player.attackframe = frame;

                                // skill2 on the ground replaces it with attackf 6, and the
                                // airborne variants are skipped.
                                if (player.skill2 == 1 && player.jumpf == 0)
                                {
                                    player.attackf = 6;
                                    player.attackframe = frame;
                                }
                                else
                                {
                                    // Airborne variants, tried in order: Down with skill1, jumpf 1
                                    // and g below 0 gives 5; Up with skill3 and wazacount 0 gives
                                    // 7; neither, with skill4, g between -1 and 1 and senpuf 0,
                                    // gives 8; forward with skill5 and g above 0 gives 9. When the
                                    // chosen test fails, attackf stays 2.
                                    if (!(!keyboardState.IsKeyDown(Keys.Down) && gamePadStates[player.index].DPad.Down != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y < 0)))
                                    {
                                        if (player.skill1 == 1 && player.jumpf == 1 && player.g < 0)
                                        {
                                            player.attackf = 5;
                                            player.attackframe = frame;
                                        }
                                    }
                                    else if (!(!keyboardState.IsKeyDown(Keys.Up) && gamePadStates[player.index].DPad.Up != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y > 0)))
                                    {
                                        // A positive g grows by 1 here (2 for the X version),
                                        // otherwise g is set to 4; wazacount then blocks another
                                        // while it stays above 0.
                                        if (player.skill3 == 1 && player.jumpf == 1 && player.wazacount == 0)
                                        {
                                            if (player.g > 0)
                                            {
                                                player.g += 1;
                                                player.wazacount += 1;
                                            }
                                            else
                                            {
                                                player.g = 4;
                                                player.wazacount += 1;
                                            }

                                            player.attackf = 7;
                                            player.attackframe = frame;
                                        }
                                    }
                                    else if (player.skill4 == 1 && player.jumpf == 1 && player.g <= 1 && player.g >= -1 && player.senpuf == 0)
                                    {
                                        // senpuf blocks a second attackf 8 while it remains 1;
                                        // this method never clears it.
                                        player.senpuf = 1;
                                        player.attackf = 8;
                                        player.attackframe = frame;
                                    }
                                    else if ((keyboardState.IsKeyDown(Keys.Right) || gamePadStates[player.index].DPad.Right == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.X > 0) && player.dir == 1 || (keyboardState.IsKeyDown(Keys.Left) || gamePadStates[player.index].DPad.Left == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.X < 0) && player.dir == 2)
                                    {
                                        if (player.skill5 == 1 && player.jumpf == 1 && player.g > 0)
                                        {
                                            player.attackf = 9;
                                            player.attackframe = frame;

                                            // fr is set when facing dir 1 and fl when facing dir
                                            // 2, both to 7.
                                            if (player.dir == 1)
                                            {
                                                player.fr = 7;
                                            }
                                            else
                                            {
                                                player.fl = 7;
                                            }
                                        }
                                    }
                                }

                                // Grounded C attacks share combocount with X; from the third on
                                // attackf becomes 4, even over attackf 6 from skill2. Example: X,
                                // X, then C on the ground gives combocount 3, so the C press ends
                                // as attackf 4.
                                if (player.jumpf == 0)
                                {
                                    player.combocount++;

                                    if (player.combocount >= 3)
                                    {
                                        player.attackf = 4;
                                    }
                                }

                                // The attack sound plays for every generic C attack, whichever
                                // attackf it ended with.
                                soundBank.GetCue("attack01").Play();
                            }
                        }
                    }

                    // Holding C after the press has latched changekey: with skill6, jumpf 0 and
                    // attackf back at 0, healcount counts calls. At 30 attackf becomes 10, and the
                    // attackf 0 test then stops further counting until release resets both.
                    if (keyboardState.IsKeyDown(Keys.C) || gamePadStates[player.index].Buttons.Y == ButtonState.Pressed || gamePadStates[player.index].Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        if (player.skill6 == 1 && player.pausef == 0 && player.changekey == 1 && player.jumpf == 0)
                        {
                            if (player.state == 1 && player.damagef == 0 && player.attackf == 0)
                            {
                                player.healcount++;

                                if (player.healcount >= 30)
                                {
                                    player.attackf = 10;
                                }
                            }
                        }
                    }

                    // Holding X likewise, with skill8 and itemf at most 1, counts hadoucount.
                    // Example: 30 held calls with attackf 0 reach 30, setting attackf 12; release
                    // then spawns the obj in the release block above.
                    if (keyboardState.IsKeyDown(Keys.X) || gamePadStates[player.index].Buttons.X == ButtonState.Pressed || gamePadStates[player.index].Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        if (player.skill8 == 1 && player.pausef == 0 && player.changekey == 1 && player.jumpf == 0)
                        {
                            if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf <= 1)
                            {
                                player.hadoucount++;

                                // hadoucount is clamped at 30, so the value stays fixed once the
                                // held attack is ready.
                                if (player.hadoucount >= 30)
                                {
                                    player.hadoucount = 30;
                                    player.attackf = 12;
                                }
                            }
                        }
                    }

                    // Up and Down change v1 by 2 each call they are held, only on the ground with
                    // no pause, attack, damagef, shagamif or floorf, and set runf. v1 is not
                    // clamped here.
                    if (!(!keyboardState.IsKeyDown(Keys.Up) && gamePadStates[player.index].DPad.Up != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y > 0)))
                    {
                        if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.jumpf == 0 && player.damagef == 0 && player.shagamif == 0 && player.floorf == 0)
                        {
                            player.v1 += 2;

                            player.runf = 1;
                        }
                    }
                    else if (!(!keyboardState.IsKeyDown(Keys.Down) && gamePadStates[player.index].DPad.Down != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y < 0)))
                    {
                        if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.jumpf == 0 && player.damagef == 0 && player.shagamif == 0 && player.floorf == 0)
                        {
                            player.v1 -= 2;

                            player.runf = 1;
                        }
                    }

                    // Right and Left set v2 to plus or minus 3, or plus or minus 2 while airborne
                    // unless attackf is 8. Right wins when both are held.
                    if (!(!keyboardState.IsKeyDown(Keys.Right) && gamePadStates[player.index].DPad.Right != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.X > 0)))
                    {
                        // On the ground this needs attackf 0; in the air any attack except 9
                        // allows steering. dir changes only when attackf is 0, so an airborne
                        // attack keeps its facing.
                        if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.damagef == 0 && player.shagamif == 0 && player.attackf != 9 || player.state == 1 && player.pausef == 0 && player.jumpf == 1 && player.attackf != 9 && player.damagef == 0 && player.shagamif == 0)
                        {
                            player.v2 = 3;

                            if (player.jumpf == 1)
                            {
                                if (player.attackf == 8)
                                {
                                    player.v2 = 3;
                                }
                                else
                                {
                                    player.v2 = 2;
                                }
                            }

                            player.runf = 1;

                            if (player.attackf == 0)
                            {
                                player.dir = 1;
                            }
                        }
                    }
                    else if (!(!keyboardState.IsKeyDown(Keys.Left) && gamePadStates[player.index].DPad.Left != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.X < 0)))
                    {
                        if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.damagef == 0 && player.shagamif == 0 && player.attackf != 9 || player.state == 1 && player.pausef == 0 && player.jumpf == 1 && player.attackf != 9 && player.damagef == 0 && player.shagamif == 0)
                        {
                            player.v2 = -3;

                            if (player.jumpf == 1)
                            {
                                if (player.attackf == 8)
                                {
                                    player.v2 = -3;
                                }
                                else
                                {
                                    player.v2 = -2;
                                }
                            }

                            player.runf = 1;

                            if (player.attackf == 0)
                            {
                                player.dir = 2;
                            }
                        }
                    }

                    // runf clears only when no direction is held on keys, D-pad or stick, so any
                    // one direction keeps it set.
                    if (!keyboardState.IsKeyDown(Keys.Right) && gamePadStates[player.index].DPad.Right != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.X > 0) && !keyboardState.IsKeyDown(Keys.Left) && gamePadStates[player.index].DPad.Left != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.X < 0) && !keyboardState.IsKeyDown(Keys.Up) && gamePadStates[player.index].DPad.Up != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y > 0) && !keyboardState.IsKeyDown(Keys.Down) && gamePadStates[player.index].DPad.Down != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y < 0))
                    {
                        if (player.state == 1 && player.pausef == 0)
                        {
                            player.runf = 0;
                        }
                    }

                    // pausekey latch for Enter and Start, cleared on release like the others.
                    if (keyboardState.IsKeyDown(Keys.Enter) || gamePadStates[player.index].Buttons.Start == ButtonState.Pressed)
                    {
                    }
                    else
                    {
                        player.pausekey = 0;
                    }

                    // Opening the pause menu needs no pause, the latch released, clearf 0, alpha1
                    // at 0 and savedf 0.
                    if (keyboardState.IsKeyDown(Keys.Enter) || gamePadStates[player.index].Buttons.Start == ButtonState.Pressed)
                    {
                        if (player.pausef == 0 && player.pausekey == 0 && player.clearf == 0 && player.alpha1 == 0 && player.savedf == 0)
                        {
                            player.pausekey = 1;
                            player.pausef = 1;

                            // The cursor starts on option 1, and keyframe 0 resets the cursor's
                            // repeat wait.
                            player.pauseno = 1;

                            player.keyframe = 0;

                            // The music pauses rather than stops, so option 1 or 2 can resume it
                            // from the same point.
                            cue.Pause();

                            soundBank.GetCue("pause").Play();
                        }
                    }

                    // Selecting takes Enter, Start, Z or A, but both pausekey and dashkey must be
                    // released, so the press that opened the menu cannot also pick an option.
                    // clearf 0 and alpha1 0 are required too.
                    if (keyboardState.IsKeyDown(Keys.Enter) || gamePadStates[player.index].Buttons.Start == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
                    {
                        if (player.pausef == 1 && player.pausekey == 0 && player.dashkey == 0 && player.clearf == 0 && player.alpha1 == 0)
                        {
                            // Option 1 closes the menu and resumes the music. Both keys latch, so
                            // they must be released before the next pause or jump.
                            if (player.pauseno == 1)
                            {
                                player.pausekey = 1;
                                player.dashkey = 1;

                                player.pausef = 0;

                                player.pauseno = 0;
                                player.pauseframe = 0;

                                player.keyframe = 0;

                                cue.Resume();
                            }
                            else if (player.pauseno == 2)
                            {
                                // Option 2 closes the menu like option 1 and also saves, with the
                                // same highstage update and gameData copy as the other save sites.
                                player.pausekey = 1;
                                player.dashkey = 1;

                                player.pausef = 0;

                                player.pauseno = 0;
                                player.pauseframe = 0;

                                player.keyframe = 0;

                                cue.Resume();

                                if (player.highstage <= player.stage)
                                {
                                    player.highstage = player.stage;
                                }

                                gameData.langmax = player.lang;
                                gameData.highstagemax = player.highstage;
                                gameData.goldmax = player.gold;
                                gameData.mhpmax = player.mhp;
                                gameData.apmax = player.ap;
                                gameData.dpmax = player.dp;
                                gameData.skill1max = player.skill1;
                                gameData.skill2max = player.skill2;
                                gameData.skill3max = player.skill3;
                                gameData.skill4max = player.skill4;
                                gameData.skill5max = player.skill5;
                                gameData.skill6max = player.skill6;
                                gameData.skill7max = player.skill7;
                                gameData.skill8max = player.skill8;
                                gameData.bearmax = player.bearf;

                                dataStatus = "save";
                                result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                            }
                            else if (player.pauseno == 3)
                            {
                                // Option 3 quits: damagef clears and clearf 3 with a clearframe
                                // stamp starts the quit fade that ends in title mode 0.
                                player.damagef = 0;

                                player.pausekey = 1;
                                player.dashkey = 1;

                                // pausef stays 1 here; the quit fade clears it when alpha reaches
                                // 0.
                                player.clearf = 3;
                                player.clearframe = frame;
                                player.pauseframe = 0;

                                player.keyframe = 0;
                                cue.Stop(AudioStopOptions.AsAuthored);
                                // The music is stopped, not paused, and "end" plays before the
                                // save starts.
                                soundBank.GetCue("end").Play();

                                if (player.highstage <= player.stage)
                                {
                                    player.highstage = player.stage;
                                }

                                gameData.langmax = player.lang;
                                gameData.highstagemax = player.highstage;
                                gameData.goldmax = player.gold;
                                gameData.mhpmax = player.mhp;
                                gameData.apmax = player.ap;
                                gameData.dpmax = player.dp;
                                gameData.skill1max = player.skill1;
                                gameData.skill2max = player.skill2;
                                gameData.skill3max = player.skill3;
                                gameData.skill4max = player.skill4;
                                gameData.skill5max = player.skill5;
                                gameData.skill6max = player.skill6;
                                gameData.skill7max = player.skill7;
                                gameData.skill8max = player.skill8;
                                gameData.bearmax = player.bearf;

                                dataStatus = "save";
                                result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                            }
                        }
                    }

                    // Pause cursor moves are measured against pauseframe instead of frame, at
                    // least 15 apart and only once pauseframe passes 20; pauseno stays within 1 to
                    // 3.
                    if (player.pausef == 1)
                    {
                        // Since pausing sets keyframe to 0, the first move needs pauseframe of at
                        // least 21.
                        if (player.pauseframe - player.keyframe >= 15)
                        {
                            // As on the title, the stick counts for Up or Down only with X exactly
                            // 0.
                            if (!(!keyboardState.IsKeyDown(Keys.Up) && gamePadStates[player.index].DPad.Up != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y > 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)))
                            {
                                if (player.pauseno != 1 && player.pauseframe > 20)
                                {
                                    player.pauseno -= 1;
                                    player.keyframe = player.pauseframe;

                                    soundBank.GetCue("cursor").Play();
                                }
                            }
                            else if (!(!keyboardState.IsKeyDown(Keys.Down) && gamePadStates[player.index].DPad.Down != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y < 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)))
                            {
                                if (player.pauseno != 3 && player.pauseframe > 20)
                                {
                                    player.pauseno += 1;
                                    player.keyframe = player.pauseframe;

                                    soundBank.GetCue("cursor").Play();
                                }
                            }
                        }
                    }
                }
                else if (player.shopf != 0)
                {
                    // Shop menus: every shop input waits 10 frames since keyframe, and every
                    // action also needs more than 50 frames since shopframe, which each purchase
                    // and each close stamps.
                    if (frame - player.keyframe >= 10)
                    {
                        // Bkey latch for V and B, cleared on release so closing fires once per
                        // press.
                        if (keyboardState.IsKeyDown(Keys.V) || gamePadStates[player.index].Buttons.B == ButtonState.Pressed)
                        {
                        }
                        else
                        {
                            player.Bkey = 0;
                        }

                        // B closes the shop from any entry and restarts the stage's music band,
                        // like the exit entries below.
                        if (keyboardState.IsKeyDown(Keys.V) || gamePadStates[player.index].Buttons.B == ButtonState.Pressed)
                        {
                            if (player.Bkey == 0 && frame - player.shopframe > 50)
                            {
                                player.shopf = 0;

                                player.shopframe = frame;

                                player.Bkey = 1;

                                cue.Stop(AudioStopOptions.AsAuthored);
                                if (player.stage >= 1 && player.stage <= 4)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage");
                                    }
                                }
                                else if (player.stage >= 5 && player.stage <= 7)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage2");
                                    }
                                }
                                else if (player.stage >= 8 && player.stage <= 11)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage3");
                                    }
                                }
                                else if (player.stage >= 12 && player.stage <= 16)
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage4");
                                    }
                                }
                                else
                                {
                                    if (!cue.IsPrepared)
                                    {
                                        cue = soundBank.GetCue("stage5");
                                    }
                                }

                                cue.Play();
                            }
                        }

                        // Up lowers shopmenuno to a floor of 1 in every shop.
                        if (!(!keyboardState.IsKeyDown(Keys.Up) && gamePadStates[player.index].DPad.Up != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y > 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)))
                        {
                            if (player.shopmenuno != 1 && frame - player.shopframe > 50)
                            {
                                player.shopmenuno -= 1;
                                player.keyframe = frame;
                                soundBank.GetCue("cursor").Play();
                            }
                        }
                        else if (!(!keyboardState.IsKeyDown(Keys.Down) && gamePadStates[player.index].DPad.Down != ButtonState.Pressed && !(gamePadStates[player.index].ThumbSticks.Left.Y < 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)))
                        {
                            // Down's limit depends on shopf: 5 entries for shopf 1, 3 and 4, and 8
                            // for shopf 2 and 5. Example: shopf 2 on entry 5 can still move to 6,
                            // while shopf 3 on entry 5 stops.
                            if (player.shopf == 1 && player.shopmenuno != 5 && frame - player.shopframe > 50)
                            {
                                player.shopmenuno += 1;
                                player.keyframe = frame;
                                soundBank.GetCue("cursor").Play();
                            }
                            else if (player.shopf == 4 && player.shopmenuno != 5 && frame - player.shopframe > 50)
                            {
                                player.shopmenuno += 1;
                                player.keyframe = frame;
                                soundBank.GetCue("cursor").Play();
                            }
                            else if (player.shopf == 2 && player.shopmenuno != 8 && frame - player.shopframe > 50)
                            {
                                player.shopmenuno += 1;
                                player.keyframe = frame;
                                soundBank.GetCue("cursor").Play();
                            }
                            else if (player.shopf == 5 && player.shopmenuno != 8 && frame - player.shopframe > 50)
                            {
                                player.shopmenuno += 1;
                                player.keyframe = frame;
                                soundBank.GetCue("cursor").Play();
                            }
                            else if (player.shopf == 3 && player.shopmenuno != 5 && frame - player.shopframe > 50)
                            {
                                player.shopmenuno += 1;
                                player.keyframe = frame;
                                soundBank.GetCue("cursor").Play();
                            }
                        }

                        // dashkey clears on Z and A release so that each press buys at most one
                        // item.
                        if (keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
                        {
                        }
                        else
                        {
                            player.dashkey = 0;
                        }

                        if (keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
                        {
                            // Every Z action below, even a failed purchase, needs the latch
                            // released and 50 frames since shopframe.
                            if (player.dashkey == 0 && frame - player.shopframe > 50)
                            {
                                player.dashkey = 1;

                                // shopf 1 sells skill1 for 300, skill2 for 300, skill3 for 400 and
                                // skill4 for 500 gold, each only while its flag is 0; entry 5
                                // closes the shop.
                                if (player.shopf == 1)
                                {
                                    if (player.shopmenuno == 1)
                                    {
                                        if (player.gold >= 300 && player.skill1 == 0)
                                        {
                                            // A purchase deducts gold, sets the flag and stamps
                                            // shopframe, so the next action waits another 50
                                            // frames.
                                            player.gold -= 300;
                                            player.skill1 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 2)
                                    {
                                        if (player.gold >= 300 && player.skill2 == 0)
                                        {
                                            player.gold -= 300;
                                            player.skill2 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 3)
                                    {
                                        if (player.gold >= 400 && player.skill3 == 0)
                                        {
                                            player.gold -= 400;
                                            player.skill3 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 4)
                                    {
                                        if (player.gold >= 500 && player.skill4 == 0)
                                        {
                                            player.gold -= 500;
                                            player.skill4 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 5)
                                    {
                                        // Closing sets shopf to 0, stamps shopframe and restarts
                                        // the stage band music as at every other exit.
                                        player.shopf = 0;

                                        player.shopframe = frame;

                                        cue.Stop(AudioStopOptions.AsAuthored);
                                        if (player.stage >= 1 && player.stage <= 4)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage");
                                            }
                                        }
                                        else if (player.stage >= 5 && player.stage <= 7)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage2");
                                            }
                                        }
                                        else if (player.stage >= 8 && player.stage <= 11)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage3");
                                            }
                                        }
                                        else if (player.stage >= 12 && player.stage <= 16)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage4");
                                            }
                                        }
                                        else
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage5");
                                            }
                                        }

                                        cue.Play();
                                    }
                                }
                                else if (player.shopf == 4)
                                {
                                    // shopf 4 sells skill5 for 500, skill6 for 600, skill7 for 500
                                    // and skill8 for 700; entry 5 closes.
                                    if (player.shopmenuno == 1)
                                    {
                                        if (player.gold >= 500 && player.skill5 == 0)
                                        {
                                            player.gold -= 500;
                                            player.skill5 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 2)
                                    {
                                        if (player.gold >= 600 && player.skill6 == 0)
                                        {
                                            player.gold -= 600;
                                            player.skill6 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 3)
                                    {
                                        if (player.gold >= 500 && player.skill7 == 0)
                                        {
                                            player.gold -= 500;
                                            player.skill7 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 4)
                                    {
                                        if (player.gold >= 700 && player.skill8 == 0)
                                        {
                                            player.gold -= 700;
                                            player.skill8 = 1;
                                            player.shopframe = frame;
                                            soundBank.GetCue("levelup").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 5)
                                    {
                                        player.shopf = 0;

                                        player.shopframe = frame;

                                        cue.Stop(AudioStopOptions.AsAuthored);
                                        if (player.stage >= 1 && player.stage <= 4)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage");
                                            }
                                        }
                                        else if (player.stage >= 5 && player.stage <= 7)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage2");
                                            }
                                        }
                                        else if (player.stage >= 8 && player.stage <= 11)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage3");
                                            }
                                        }
                                        else if (player.stage >= 12 && player.stage <= 16)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage4");
                                            }
                                        }
                                        else
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage5");
                                            }
                                        }

                                        cue.Play();
                                    }
                                }
                                else if (player.shopf == 2)
                                {
                                    // shopf 2: entry 1 sets hp to mhp for free; 2 and 3 raise ap
                                    // by 2 for 100 or 3 for 150; 4 and 5 raise dp the same way; 6
                                    // and 7 raise mhp by 5 for 100 or 10 for 200. Every bought
                                    // stat also sets hp to mhp. Entry 8 closes.
                                    if (player.shopmenuno == 1)
                                    {
                                        player.hp = player.mhp;
                                        player.shopframe = frame;
                                        soundBank.GetCue("levelup").Play();
                                    }
                                    else if (player.shopmenuno == 2)
                                    {
                                        // The < 99 test runs only before buying, so ap can pass 99
                                        // here; the clamp after the shop branches brings it back.
                                        // Example: ap 98 plus 3 is 101, clamped to 99.
                                        if (player.gold >= 100 && player.ap < 99)
                                        {
                                            player.gold -= 100;
                                            player.ap += 2;
                                            // hp is set after the raise, so it takes the new mhp
                                            // when mhp was the stat bought.
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 3)
                                    {
                                        if (player.gold >= 150 && player.ap < 99)
                                        {
                                            player.gold -= 150;
                                            player.ap += 3;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 4)
                                    {
                                        if (player.gold >= 100 && player.dp < 99)
                                        {
                                            player.gold -= 100;
                                            player.dp += 2;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 5)
                                    {
                                        if (player.gold >= 150 && player.dp < 99)
                                        {
                                            player.gold -= 150;
                                            player.dp += 3;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 6)
                                    {
                                        // mhp is likewise only tested below 999 before the raise,
                                        // leaving the cap to the clamp at the end.
                                        if (player.gold >= 100 && player.mhp < 999)
                                        {
                                            player.gold -= 100;
                                            player.mhp += 5;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 7)
                                    {
                                        if (player.gold >= 200 && player.mhp < 999)
                                        {
                                            player.gold -= 200;
                                            player.mhp += 10;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 8)
                                    {
                                        // Entry 8 is the exit for both 8-entry shops.
                                        player.shopf = 0;

                                        player.shopframe = frame;

                                        cue.Stop(AudioStopOptions.AsAuthored);
                                        if (player.stage >= 1 && player.stage <= 4)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage");
                                            }
                                        }
                                        else if (player.stage >= 5 && player.stage <= 7)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage2");
                                            }
                                        }
                                        else if (player.stage >= 8 && player.stage <= 11)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage3");
                                            }
                                        }
                                        else if (player.stage >= 12 && player.stage <= 16)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage4");
                                            }
                                        }
                                        else
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage5");
                                            }
                                        }

                                        cue.Play();
                                    }
                                }
                                else if (player.shopf == 5)
                                {
                                    // shopf 5 matches shopf 2's entries and prices except mhp: 10
                                    // for 200 and 20 for 400; its free entry plays "eat" instead
                                    // of "levelup".
                                    if (player.shopmenuno == 1)
                                    {
                                        player.hp = player.mhp;
                                        player.shopframe = frame;
                                        soundBank.GetCue("eat").Play();
                                    }
                                    else if (player.shopmenuno == 2)
                                    {
                                        if (player.gold >= 100 && player.ap < 99)
                                        {
                                            player.gold -= 100;
                                            player.ap += 2;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 3)
                                    {
                                        if (player.gold >= 150 && player.ap < 99)
                                        {
                                            player.gold -= 150;
                                            player.ap += 3;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 4)
                                    {
                                        if (player.gold >= 100 && player.dp < 99)
                                        {
                                            player.gold -= 100;
                                            player.dp += 2;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 5)
                                    {
                                        if (player.gold >= 150 && player.dp < 99)
                                        {
                                            player.gold -= 150;
                                            player.dp += 3;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 6)
                                    {
                                        if (player.gold >= 200 && player.mhp < 999)
                                        {
                                            player.gold -= 200;
                                            player.mhp += 10;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 7)
                                    {
                                        if (player.gold >= 400 && player.mhp < 999)
                                        {
                                            player.gold -= 400;
                                            player.mhp += 20;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 8)
                                    {
                                        player.shopf = 0;

                                        player.shopframe = frame;

                                        cue.Stop(AudioStopOptions.AsAuthored);
                                        if (player.stage >= 1 && player.stage <= 4)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage");
                                            }
                                        }
                                        else if (player.stage >= 5 && player.stage <= 7)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage2");
                                            }
                                        }
                                        else if (player.stage >= 8 && player.stage <= 11)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage3");
                                            }
                                        }
                                        else if (player.stage >= 12 && player.stage <= 16)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage4");
                                            }
                                        }
                                        else
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage5");
                                            }
                                        }

                                        cue.Play();
                                    }
                                }
                                else if (player.shopf == 3)
                                {
                                    // shopf 3 is the short menu: free hp = mhp, then ap +2, dp +2
                                    // and mhp +5 at 100 gold each; entry 5 closes.
                                    if (player.shopmenuno == 1)
                                    {
                                        player.hp = player.mhp;
                                        player.shopframe = frame;
                                        soundBank.GetCue("levelup").Play();
                                    }
                                    else if (player.shopmenuno == 2)
                                    {
                                        if (player.gold >= 100 && player.ap < 99)
                                        {
                                            player.gold -= 100;
                                            player.ap += 2;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 3)
                                    {
                                        if (player.gold >= 100 && player.dp < 99)
                                        {
                                            player.gold -= 100;
                                            player.dp += 2;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 4)
                                    {
                                        if (player.gold >= 100 && player.mhp < 999)
                                        {
                                            player.gold -= 100;
                                            player.mhp += 5;
                                            player.hp = player.mhp;
                                            player.shopframe = frame;
                                            soundBank.GetCue("eat").Play();
                                        }
                                    }
                                    else if (player.shopmenuno == 5)
                                    {
                                        player.shopf = 0;

                                        player.shopframe = frame;

                                        cue.Stop(AudioStopOptions.AsAuthored);
                                        if (player.stage >= 1 && player.stage <= 4)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage");
                                            }
                                        }
                                        else if (player.stage >= 5 && player.stage <= 7)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage2");
                                            }
                                        }
                                        else if (player.stage >= 8 && player.stage <= 11)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage3");
                                            }
                                        }
                                        else if (player.stage >= 12 && player.stage <= 16)
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage4");
                                            }
                                        }
                                        else
                                        {
                                            if (!cue.IsPrepared)
                                            {
                                                cue = soundBank.GetCue("stage5");
                                            }
                                        }

                                        cue.Play();
                                    }
                                }


                                // Caps apply after any Z action in the shop: mhp 999, ap 99, dp
                                // 99. Example: mhp 995 plus 10 gives 1005, capped to 999.
                                if (player.mhp >= 999)
                                {
                                    player.mhp = 999;
                                }

                                if (player.ap >= 99)
                                {
                                    player.ap = 99;
                                }

                                if (player.dp >= 99)
                                {
                                    player.dp = 99;
                                }
                            }
                        }
                    }
                }
            }

            // Stores this call's keyboard snapshot in the field only after all input has been
            // processed.
            this.keyboardState = keyboardState;
        }
    }
}
