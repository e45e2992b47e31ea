using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Dragonflamehighschool
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Opens the shop of the stage's door (obj kind 1) when the player stands in it on the
        /// back line. doorf keeps it from opening again until the player has stepped out.
        /// </summary>
        private void UpdateDoor()
        {
            for (int i = 0; i < obj.Length; i++)
            {
                if (obj[i].state == 1 && obj[i].kind == 1)
                {
                    if (Math.Abs(player.x - obj[i].x) < 16 && player.oy <= MinY && player.jumpf == 0)
                    {
                        if (player.doorf == 0)
                        {
                            // Stages 2, 5, 8, 11 and 14 open shops 1 to 5.
                            player.shopf = (player.stage + 1) / 3;
                            player.shopmenuno = 1;
                            player.shopframe = frame;
                            player.keyframe = frame;
                            player.doorf = 1;

                            // Leaving the shop starts the stage music again.
                            cue.Stop(AudioStopOptions.AsAuthored);
                        }
                    }
                    else
                    {
                        player.doorf = 0;
                    }
                }
            }
        }
    }
}
