using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Dragonflamehighschool
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Moves the stage's enemies and settles the hits both ways: an enemy walks up to the
        /// player and hits now and then, and the player's attacks, thrown items and shot hit it.
        /// </summary>
        private void UpdateEnemy()
        {
            for (int i = 0; i < enemy.Length; i++)
            {
                if (enemy[i].state == 1)
                {
                    // An enemy walks to the player's x, stopping in reach, and to the player's oy.
                    if (enemy[i].x > player.x + 40)
                    {
                        enemy[i].x -= 1;
                        enemy[i].dir = 2;
                    }
                    else if (enemy[i].x < player.x - 40)
                    {
                        enemy[i].x += 1;
                        enemy[i].dir = 1;
                    }

                    if (enemy[i].oy > player.oy)
                    {
                        enemy[i].oy -= 1;
                    }
                    else if (enemy[i].oy < player.oy)
                    {
                        enemy[i].oy += 1;
                    }
                    enemy[i].y = enemy[i].oy;

                    // In reach it hits once in a second and a half at most. No enemy hits while
                    // the player is hurt from a hit (30 frames) nor for 30 frames after, so that
                    // a crowd leaves the player room to fight back.
                    if (Math.Abs(enemy[i].x - player.x) <= 44 && Math.Abs(enemy[i].oy - player.oy) < 8 && frame - player.damageframe > 60 && frame - enemy[i].attackframe > 90)
                    {
                        enemy[i].attackframe = frame;

                        player.hp -= Math.Max(1, enemy[i].ap - player.dp);
                        player.damagef = 1;
                        player.damageframe = frame;

                        if (enemy[i].x > player.x)
                        {
                            player.fl = 4;
                        }
                        else
                        {
                            player.fr = 4;
                        }

                        soundBank.GetCue("hit2").Play();
                    }

                    // An attack hits what stands in front of the player at about the same oy,
                    // once; a held item reaches further. The charges, the throws and the shot's
                    // release hit with what they send instead.
                    if (player.attackf != 0 && player.attackf != 10 && player.attackf != 12 && player.attackf != 13 && player.attackf != 15 && player.attackf != 17 && player.attackf != 19 && player.attackf != 20 && enemy[i].damageframe != player.attackframe)
                    {
                        int reach = 56;
                        if (player.itemf >= 2)
                        {
                            reach = 80;
                        }

                        float ahead = enemy[i].x - player.x;
                        if (player.dir == 2)
                        {
                            ahead = player.x - enemy[i].x;
                        }

                        if (ahead >= 0 && ahead <= reach && Math.Abs(enemy[i].oy - player.oy) < 16)
                        {
                            enemy[i].damageframe = player.attackframe;
                            HitEnemy(i);
                        }
                    }

                    // A flying thrown item or the shot hits once: the item drops, the shot goes.
                    for (int j = 0; j < obj.Length; j++)
                    {
                        if (enemy[i].state == 1 && obj[j].state == 1 && Math.Abs(obj[j].x - enemy[i].x) < 40 && Math.Abs(obj[j].oy - ItemDepth[obj[j].kind] - enemy[i].oy) < 16)
                        {
                            if (obj[j].kind == 10)
                            {
                                obj[j].state = 0;
                                HitEnemy(i);
                            }
                            else if (obj[j].job == 1 && (obj[j].fr > 0 || obj[j].fl > 0))
                            {
                                obj[j].fr = 0;
                                obj[j].fl = 0;
                                HitEnemy(i);
                            }
                        }
                    }
                }
            }

            // A hit hurts for 30 frames, in which the player neither acts nor is hit again.
            if (player.damagef == 1 && frame - player.damageframe > 30)
            {
                player.damagef = 0;
            }

            // At hp 0 UpdateInput continues the play at the section's first stage.
            if (player.hp <= 0)
            {
                player.hp = 0;
                player.clearf = 3;
                player.clearframe = frame;
                player.deadcount++;
            }
        }

        /// <summary>
        /// One hit on an enemy, pushed back a little and kept from hitting back for a while; at
        /// hp 0 it goes and gives its gold and score.
        /// </summary>
        private void HitEnemy(int i)
        {
            enemy[i].hp -= Math.Max(1, player.ap - enemy[i].dp);
            enemy[i].attackframe = frame;

            if (enemy[i].x > player.x)
            {
                enemy[i].x += 8;
            }
            else
            {
                enemy[i].x -= 8;
            }

            soundBank.GetCue("hit2").Play();

            if (enemy[i].hp <= 0)
            {
                enemy[i].state = 0;

                player.gold += enemy[i].gold;
                player.score += enemy[i].mhp * 10;

                if (player.highscore < player.score)
                {
                    player.highscore = player.score;
                }
            }
        }
    }
}
