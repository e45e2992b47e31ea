/*
 * Holds a flat set of public mutable fields and has no behaviour of its own. Any code holding a
 * Character instance reads and writes these fields directly, so the object works as shared game
 * state. The class declares no constructor or initialisers, so every field starts at zero when an
 * instance is created.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Dragonflamehighschool
{
        class Character//数値定義クラス
        {
                public float x, y, ox, oy;
                /// <summary>
                /// Nothing here enforces ranges or relations between fields; callers must keep them
                /// consistent themselves.
                /// </summary>
                public int cx, cy, state, stock, level1, level2, kind, count, wazacount, mhp, hp, ap, dp, gold, skill1, skill2, skill3, skill4, skill5, skill6, skill7, skill8, dir, attackdir;
                public float m, g;
                public int job, lang, bearf;
                public float v1, v2, fr, fl;
                public int attackf, attackframe, pdamagef, damagef, damageframe, transf, transframe, clearf, clearframe, runf, jumpf;
                public int shagamif, shagamiframe;
                public int floorf, floorframe, senpuf;
                public int startf, continuef, animeframe, animeframe2, animef, animef2, storyf, cursorf, pausef, pauseno, pauseframe, nosavef, guidef, index, loadf, sef;
                public int enemyf, messagef, messageframe, messageno, messageeno, doorf, itemf, enemyno, deadcount, damagecount, combocount, healcount, hadoucount;
                public int layerf, paturnf, dirframe;
                public int shopf, shopmenuno, shopframe;
                public int battlef, savedf, savedframe, mode, stage, stageenemy, stageenemyd, score, highscore, highstage, exp1, exp2, dashkey, pausekey, changekey, keyframe, Bkey;
                /// <summary>
                /// A byte holds only 0 to 255, so any value stored here must fit that range or be
                /// cast.
                /// </summary>
                public byte alpha, alpha1, alpha2, alpha3, alpha4, alpha5, alpha6, alpha7, alpha8, alpha9, alpha10, alpha11, alpha12, alpha13, alpha14;
        }
}
