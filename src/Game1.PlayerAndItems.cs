using System;
using Microsoft.Xna.Framework;

namespace Dragonflamehighschool
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The floor items of the stages, one a stage in turn.
        /// </summary>
        static readonly int[] ItemKinds = { 2, 3, 4, 5, 6, 9 };
        /// <summary>
        /// By kind, how far below the player's oy an item lies when it is at the player's feet,
        /// as the throw code in UpdateInput sets a thrown item's oy; the shot (10) flies at it.
        /// </summary>
        static readonly int[] ItemDepth = { 0, 0, 44, 32, 40, 34, 46, 0, 0, 46, 0 };
        /// <summary>
        /// By kind, the itemf with which an item is held once picked up: 2 and 4 are swung (2),
        /// 3 and 5 carried (4), 6 as 5 and 9 as 6.
        /// </summary>
        static readonly int[] ItemHold = { 0, 0, 2, 4, 2, 4, 5, 0, 0, 6 };
        /// <summary>
        /// Taken off g each frame, so a jump of g 6 rises about 60 pixels and lands 40 frames on.
        /// </summary>
        const float Gravity = 0.3f;

        /// <summary>
        /// Moves the player by what UpdateInput asked for this frame, and ends the jumps,
        /// attacks, combos and crouches that it started.
        /// </summary>
        private void UpdatePlayer()
        {
            // v1 and v2 are this frame's steps; UpdateInput adds to them again next frame.
            player.x += player.v2;
            player.y -= player.v1;
            player.oy -= player.v1;
            player.v1 = 0;
            player.v2 = 0;

            // fr and fl push right and left (the dash attack, a knock-back) and die away.
            player.x += player.fr - player.fl;
            if (player.fr > 0)
            {
                player.fr -= 0.5f;
            }
            else
            {
                player.fr = 0;
            }
            if (player.fl > 0)
            {
                player.fl -= 0.5f;
            }
            else
            {
                player.fl = 0;
            }

            // oy is the player's place on the floor band; a jump leaves it and lands on it.
            if (player.oy < MinY)
            {
                player.oy = MinY;
            }
            else if (player.oy > MaxY)
            {
                player.oy = MaxY;
            }

            if (player.jumpf == 1)
            {
                player.y -= player.g;
                player.g -= Gravity;

                if (player.y >= player.oy && player.g < 0)
                {
                    player.y = player.oy;
                    player.jumpf = 0;
                    player.g = 0;
                    player.wazacount = 0;
                    player.senpuf = 0;
                }
            }
            else
            {
                player.y = player.oy;
            }

            // Walking off the right edge leads on once the stage's enemies are beaten, off the
            // left edge back from stage 2 on; a knock-back only stops at the edge. UpdateInput
            // then switches the stage.
            if (player.x > MaxX)
            {
                player.x = MaxX;

                int alive = 0;
                for (int i = 0; i < enemy.Length; i++)
                {
                    if (enemy[i].state == 1)
                    {
                        alive++;
                    }
                }

                if (alive == 0 && player.damagef == 0)
                {
                    player.clearf = 1;
                    player.clearframe = frame;
                }
            }
            else if (player.x < MinX)
            {
                player.x = MinX;

                if (player.stage >= 2 && player.damagef == 0)
                {
                    player.clearf = 2;
                    player.clearframe = frame;
                }
            }

            // An attack lasts 15 frames; 10 and 12 are held charges that UpdateInput ends when
            // the buttons are let go.
            if (player.attackf != 0 && player.attackf != 10 && player.attackf != 12 && frame - player.attackframe > 15)
            {
                // The finisher ends the combo.
                if (player.attackf == 3 || player.attackf == 4)
                {
                    player.combocount = 0;
                }

                player.attackf = 0;

                // A swing set its item's itemf to 2; it goes back to the way the player holds it.
                for (int i = 0; i < obj.Length; i++)
                {
                    if (obj[i].state == 1 && obj[i].kind != 1 && obj[i].kind != 10 && obj[i].job == 0 && obj[i].itemf == 2)
                    {
                        obj[i].itemf = player.itemf;
                    }
                }
            }

            // A combo lapses when no attack follows within 40 frames.
            if (player.attackf == 0 && frame - player.attackframe > 40)
            {
                player.combocount = 0;
            }

            // A held heal charge gives back 1 hp every 10 frames, up to mhp.
            if (player.attackf == 10 && frame % 10 == 0 && player.hp < player.mhp)
            {
                player.hp++;
            }

            // A crouch ends 10 frames on with the item in reach picked up.
            if (player.shagamif == 1 && frame - player.shagamiframe > 10)
            {
                player.shagamif = 0;

                for (int i = 0; i < obj.Length; i++)
                {
                    if (obj[i].state == 1 && obj[i].kind != 1 && obj[i].kind != 10 && obj[i].itemf == 1 && player.itemf == 1)
                    {
                        obj[i].itemf = ItemHold[obj[i].kind];
                        player.itemf = ItemHold[obj[i].kind];
                    }
                }
            }
        }

        /// <summary>
        /// Moves the shot and the items: a thrown item flies and lands, a held one follows the
        /// hand, and one on the floor comes in reach at the player's feet.
        /// </summary>
        private void UpdateObject()
        {
            int nearf = 0;

            for (int i = 0; i < obj.Length; i++)
            {
                if (obj[i].state == 1 && obj[i].kind == 10)
                {
                    // The charged shot flies along its dir and goes once off the screen.
                    if (obj[i].dir == 1)
                    {
                        obj[i].x += 8;
                    }
                    else
                    {
                        obj[i].x -= 8;
                    }

                    if (obj[i].x < -64 || obj[i].x > 704)
                    {
                        obj[i].state = 0;
                    }
                }
                else if (obj[i].state == 1 && obj[i].job == 1)
                {
                    // A thrown item flies by fr or fl and g and lands on its oy, inside the
                    // stage, where it can be picked up again.
                    obj[i].x += obj[i].fr - obj[i].fl;
                    obj[i].y -= obj[i].g;
                    obj[i].g -= Gravity;

                    if (obj[i].y >= obj[i].oy && obj[i].g < 0)
                    {
                        obj[i].y = obj[i].oy;
                        obj[i].x = MathHelper.Clamp(obj[i].x, MinX, MaxX);
                        obj[i].jumpf = 0;
                        obj[i].job = 0;
                        obj[i].g = 0;
                        obj[i].fr = 0;
                        obj[i].fl = 0;
                    }
                }
                else if (obj[i].state == 1 && obj[i].kind != 1 && obj[i].itemf >= 2)
                {
                    // A held item follows the hand.
                    if (player.dir == 1)
                    {
                        obj[i].x = player.x + 40;
                    }
                    else
                    {
                        obj[i].x = player.x - 24;
                    }
                    obj[i].y = player.y + 16;
                    obj[i].oy = player.oy + ItemDepth[obj[i].kind];
                }
                else if (obj[i].state == 1 && obj[i].kind != 1)
                {
                    // An item on the floor is in reach when it lies at the player's feet.
                    if (player.itemf <= 1 && player.jumpf == 0 && Math.Abs(obj[i].x - player.x) < 32 && Math.Abs(obj[i].oy - ItemDepth[obj[i].kind] - player.oy) < 16)
                    {
                        obj[i].itemf = 1;
                        nearf = 1;
                    }
                    else
                    {
                        obj[i].itemf = 0;
                    }
                }
            }

            // Walking away from every item takes the player out of reach.
            if (nearf == 1)
            {
                player.itemf = 1;
            }
            else if (player.itemf == 1)
            {
                player.itemf = 0;
            }
        }
    }
}
