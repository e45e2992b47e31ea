using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dragonflamehighschool
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Paints the screen of player.mode from what the other code has set. Each screen fades
        /// by alpha; alpha1 fades the stage banner, and in the credits alpha1 to alpha14 fade
        /// their lines. lang 1 picks the English ("e") art.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            Color fade = Fade(player.alpha);

            if (player.mode == 0)
            {
                spriteBatch.Draw(Tex_Title, Vector2.Zero, fade);
                spriteBatch.Draw(Tex_Titlet, new Vector2(120, 60), fade);

                // "Press start" asks for the load; once loaded, the menu takes its place.
                if (player.loadf == 0)
                {
                    spriteBatch.Draw(Tex_pressstart, new Vector2(200, 360), fade);
                }
                else
                {
                    spriteBatch.Draw(Lang(Tex_menu1, Tex_menu1e), new Vector2(240, 300), fade);
                    DrawCursor(220, 300 + (player.cursorf - 1) * 32, fade);
                    // Tex_language has the Japanese choice on its top half and English below.
                    spriteBatch.Draw(Tex_language, new Vector2(410, 332), new Rectangle(0, player.lang * 32, 160, 32), fade);
                }
            }
            else if (player.mode == 2)
            {
                if (player.storyf == 1)
                {
                    spriteBatch.Draw(Lang(Tex_story1, Tex_story1e), Vector2.Zero, fade);
                }
                else if (player.storyf == 10)
                {
                    spriteBatch.Draw(Lang(Tex_story2, Tex_story2e), Vector2.Zero, fade);
                }
                else if (player.storyf == 2)
                {
                    spriteBatch.Draw(Lang(Tex_ending01, Tex_ending01e), new Vector2(160, 216), fade);
                }
            }
            else if (player.mode == 1)
            {
                Texture2D[] field = { Tex_field01, Tex_field02, Tex_field03, Tex_field04, Tex_field05, Tex_field06, Tex_field07, Tex_field08, Tex_field09, Tex_field10, Tex_field11, Tex_field12, Tex_field13, Tex_field14, Tex_field15, Tex_field16, Tex_field17 };
                spriteBatch.Draw(field[MathHelper.Clamp(player.stage, 1, 17) - 1], Vector2.Zero, fade);

                // Tex_object has one 48-pixel column a kind (1 is the shop door); the shot is
                // Tex_effect's second frame.
                for (int i = 0; i < obj.Length; i++)
                {
                    if (obj[i].state == 1 && obj[i].kind == 10)
                    {
                        spriteBatch.Draw(Tex_effect, new Vector2(obj[i].x, obj[i].y), new Rectangle(32, 0, 32, 32), fade);
                    }
                    else if (obj[i].state == 1)
                    {
                        spriteBatch.Draw(Tex_object, new Vector2(obj[i].x, obj[i].y), new Rectangle(obj[i].kind * 48, 0, 48, 48), fade);
                    }
                }

                // The enemies walk with Tex_chara2 to Tex_chara8 by enemyno, 0 the boss.
                Texture2D[] chara = { Tex_chara2, Tex_chara3, Tex_chara4, Tex_chara5, Tex_chara6, Tex_chara7, Tex_chara8 };
                for (int i = 0; i < enemy.Length; i++)
                {
                    if (enemy[i].state == 1)
                    {
                        DrawChara(chara[enemy[i].enemyno], enemy[i], 4 + player.animef, fade);
                    }
                }

                // Tex_chara has rows of 64-pixel frames: standing and running, jumping,
                // attacking (a frame an attackf), and being hit or crouching.
                int cell = player.animef;
                if (player.damagef == 1)
                {
                    cell = 24;
                }
                else if (player.shagamif == 1)
                {
                    cell = 25;
                }
                else if (player.attackf != 0)
                {
                    cell = 16 + (player.attackf - 1) % 8;
                }
                else if (player.jumpf == 1 && player.g > 0)
                {
                    cell = 8;
                }
                else if (player.jumpf == 1)
                {
                    cell = 9;
                }
                else if (player.runf == 1)
                {
                    cell = 4 + player.animef;
                }
                DrawChara(Tex_chara, player, cell, fade);

                spriteBatch.Draw(Tex_upper, Vector2.Zero, fade);

                // The status: hp as a gauge filled by hp over mhp, then gold; the score apart.
                spriteBatch.Draw(Lang(Tex_status, Tex_statuse), new Vector2(8, 8), fade);
                spriteBatch.Draw(Tex_hp, new Vector2(16, 20), fade);
                spriteBatch.Draw(Tex_hpgauge, new Vector2(44, 20), fade);
                spriteBatch.Draw(Tex_hpgauge2, new Vector2(44, 20), new Rectangle(0, 0, 100 * player.hp / player.mhp, 8), fade);
                DrawNumber(player.gold, 44, 32, fade);
                DrawNumber(player.score, 520, 8, fade);

                if (player.alpha1 > 0)
                {
                    spriteBatch.Draw(Lang(Tex_stage, Tex_stagee), new Vector2(220, 200), Fade(player.alpha1));
                    DrawNumber(player.stage, 390, 212, Fade(player.alpha1));
                }

                if (player.pausef == 1)
                {
                    spriteBatch.Draw(Lang(Tex_pause, Tex_pausee), new Vector2(200, 100), fade);
                    DrawCursor(184, 112 + (player.pauseno - 1) * 32, fade);
                    spriteBatch.Draw(Lang(Tex_operation, Tex_operatione), new Vector2(160, 240), fade);
                }

                if (player.shopf >= 1 && player.shopf <= 5)
                {
                    Texture2D[] shop = { Tex_shop01, Tex_shop02, Tex_shop03, Tex_shop04, Tex_shop05 };
                    Texture2D[] shope = { Tex_shop01e, Tex_shop02e, Tex_shop03e, Tex_shop04e, Tex_shop05e };
                    spriteBatch.Draw(Lang(shop[player.shopf - 1], shope[player.shopf - 1]), new Vector2(120, 90), fade);
                    DrawCursor(104, 106 + (player.shopmenuno - 1) * 32, fade);

                    // Shop 1 sells skills 1 to 4 and shop 4 skills 5 to 8, on entries 1 to 4.
                    int[] owned = { 0, 0, 0, 0 };
                    if (player.shopf == 1)
                    {
                        owned = new int[] { player.skill1, player.skill2, player.skill3, player.skill4 };
                    }
                    else if (player.shopf == 4)
                    {
                        owned = new int[] { player.skill5, player.skill6, player.skill7, player.skill8 };
                    }
                    for (int i = 0; i < owned.Length; i++)
                    {
                        if (owned[i] == 1)
                        {
                            spriteBatch.Draw(Tex_shopso, new Vector2(460, 114 + i * 32), fade);
                        }
                    }
                }

                if (player.savedf == 1)
                {
                    spriteBatch.Draw(Lang(Tex_save, Tex_savee), new Vector2(460, 440), fade);
                }
            }
            else if (player.mode == 3)
            {
                spriteBatch.Draw(Tex_field0, Vector2.Zero, fade);
                DrawChara(Tex_chara, player, 4 + player.animef, fade);

                // Lines 06 and 07 have no English art.
                Texture2D[] ending = { Lang(Tex_ending01, Tex_ending01e), Lang(Tex_ending02, Tex_ending02e), Lang(Tex_ending03, Tex_ending03e), Lang(Tex_ending04, Tex_ending04e), Lang(Tex_ending05, Tex_ending05e), Tex_ending06, Tex_ending07 };
                byte[] endingalpha = { player.alpha5, player.alpha6, player.alpha7, player.alpha8, player.alpha9, player.alpha10, player.alpha11 };
                for (int i = 0; i < ending.Length; i++)
                {
                    spriteBatch.Draw(ending[i], new Vector2(160, 60), Fade(endingalpha[i]));
                }

                // Tex_lyrics has the four verses of alpha1 to alpha4 as four rows.
                byte[] lyricsalpha = { player.alpha1, player.alpha2, player.alpha3, player.alpha4 };
                for (int i = 0; i < lyricsalpha.Length; i++)
                {
                    spriteBatch.Draw(Tex_lyrics, new Vector2(120, 380), new Rectangle(0, i * 60, 400, 60), Fade(lyricsalpha[i]));
                }

                spriteBatch.Draw(Tex_theend, new Vector2(160, 200), Fade(player.alpha14));
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// The English art in place of the Japanese when lang is 1.
        /// </summary>
        private Texture2D Lang(Texture2D japanese, Texture2D english)
        {
            if (player.lang == 1)
            {
                return english;
            }
            return japanese;
        }

        /// <summary>
        /// White at the given alpha, premultiplied as SpriteBatch's blending wants it.
        /// </summary>
        private static Color Fade(byte alpha)
        {
            return Color.White * (alpha / 255f);
        }

        /// <summary>
        /// One 64-pixel frame of a character sheet of 8 columns at the character's x and y; the
        /// sheets face right, so dir 2 flips them.
        /// </summary>
        private void DrawChara(Texture2D texture, Character character, int cell, Color color)
        {
            SpriteEffects flip = SpriteEffects.None;
            if (character.dir == 2)
            {
                flip = SpriteEffects.FlipHorizontally;
            }
            spriteBatch.Draw(texture, new Vector2(character.x, character.y), new Rectangle(cell % 8 * 64, cell / 8 * 64, 64, 64), color, Rotation, Vector2.Zero, Scale, flip, Depth);
        }

        /// <summary>
        /// The menu cursor, Tex_effect's first frame, beside an entry.
        /// </summary>
        private void DrawCursor(int x, int y, Color color)
        {
            spriteBatch.Draw(Tex_effect, new Vector2(x, y), new Rectangle(0, 0, 16, 16), color);
        }

        /// <summary>
        /// A number in the digits of Tex_score, 12 pixels each.
        /// </summary>
        private void DrawNumber(int value, int x, int y, Color color)
        {
            string text = value.ToString();
            for (int i = 0; i < text.Length; i++)
            {
                spriteBatch.Draw(Tex_score, new Vector2(x + i * 12, y), new Rectangle((text[i] - '0') * 12, 0, 12, 16), color);
            }
        }
    }
}
