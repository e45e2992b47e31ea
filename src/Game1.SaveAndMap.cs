using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;

namespace Dragonflamehighschool
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The one file of the save, kept in the one container of the storage device.
        /// </summary>
        const string SaveContainer = "SaveData";
        const string SaveFile = "save.xml";

        /// <summary>
        /// Runs once a frame from Update. A storage selector that the title, the pause menu or
        /// the credits opened is ended first, so the input code sees the loaded values; then the
        /// input is read, and then the stage moves.
        /// </summary>
        private void UpdateSprite(GameTime gameTime)
        {
            // The selector is opened with dataStatus "load" or "save" and ends here once it has
            // completed; dataStatus goes back to "" so the file is read or written only once.
            if (result != null && result.IsCompleted && (dataStatus == "load" || dataStatus == "save"))
            {
                storageDevice = StorageDevice.EndShowSelector(result);
                IAsyncResult containerResult = storageDevice.BeginOpenContainer(SaveContainer, null, null);
                StorageContainer container = storageDevice.EndOpenContainer(containerResult);
                XmlSerializer serializer = new XmlSerializer(typeof(GameData));

                if (dataStatus == "load")
                {
                    // With no save yet the starting values stand; the title goes on either way.
                    if (container.FileExists(SaveFile))
                    {
                        using (Stream stream = container.OpenFile(SaveFile, FileMode.Open))
                        {
                            gameData = (GameData)serializer.Deserialize(stream);
                        }

                        // The reverse of the copy that the save code makes before it opens the
                        // selector.
                        player.lang = gameData.langmax;
                        player.highstage = gameData.highstagemax;
                        player.gold = gameData.goldmax;
                        player.mhp = gameData.mhpmax;
                        player.ap = gameData.apmax;
                        player.dp = gameData.dpmax;
                        player.skill1 = gameData.skill1max;
                        player.skill2 = gameData.skill2max;
                        player.skill3 = gameData.skill3max;
                        player.skill4 = gameData.skill4max;
                        player.skill5 = gameData.skill5max;
                        player.skill6 = gameData.skill6max;
                        player.skill7 = gameData.skill7max;
                        player.skill8 = gameData.skill8max;
                        player.bearf = gameData.bearmax;
                    }

                    player.loadf = 1;
                }
                else
                {
                    using (Stream stream = container.CreateFile(SaveFile))
                    {
                        serializer.Serialize(stream, gameData);
                    }

                    // The saved notice shows until Update clears it 40 frames later.
                    player.savedf = 1;
                    player.savedframe = frame;
                }

                container.Dispose();
                dataStatus = "";
            }

            UpdateInput();

            // The stage moves only in play: not while paused, in a shop or during a clear.
            if (player.mode == 1 && player.pausef == 0 && player.shopf == 0 && player.clearf == 0)
            {
                // The stage banner fades out; the pause menu waits until it has gone.
                if (player.alpha1 <= 0)
                {
                    player.alpha1 = 0;
                }
                else
                {
                    player.alpha1 -= 5;
                }

                UpdatePlayer();
                UpdateObject();
                UpdateEnemy();
                UpdateDoor();
            }
        }

        /// <summary>
        /// Builds the map of player.stage. Its callers set the player's position first, so that
        /// is left as it is; the flags and timers of the last play, and every pool slot, start
        /// anew.
        /// </summary>
        public void MapInit()
        {
            player.state = 1;
            player.clearf = 0;
            player.attackf = 0;
            player.damagef = 0;
            player.shagamif = 0;
            player.jumpf = 0;
            player.g = 0;
            player.v1 = 0;
            player.v2 = 0;
            player.fr = 0;
            player.fl = 0;
            player.wazacount = 0;
            player.senpuf = 0;
            player.healcount = 0;
            player.hadoucount = 0;
            player.combocount = 0;
            player.itemf = 0;
            player.shopf = 0;
            player.doorf = 0;

            // frame restarts at 0 on every screen change, so timers kept from an earlier play
            // would hold the cooldown checks that compare against them.
            player.attackframe = 0;
            player.shopframe = 0;
            player.damageframe = 0;
            player.savedf = 0;

            // alpha1 is the stage banner, faded out by UpdateSprite in play; alpha2 must be 0
            // for a stage switch, and the credits leave both raised.
            player.alpha1 = 255;
            player.alpha2 = 0;

            for (int i = 0; i < enemy.Length; i++)
            {
                enemy[i] = new Character();
            }
            for (int i = 0; i < obj.Length; i++)
            {
                obj[i] = new Character();
            }

            // One item lies on each stage's floor, the kinds 2, 3, 4, 5, 6 and 9 in turn.
            obj[0].state = 1;
            obj[0].kind = ItemKinds[(player.stage - 1) % ItemKinds.Length];
            obj[0].x = 240;
            obj[0].oy = 280 + ItemDepth[obj[0].kind];
            obj[0].y = obj[0].oy;

            // The stage's enemies grow in number with the stage, up to the whole pool.
            player.stageenemy = Math.Min(3 + player.stage / 3, enemy.Length);
            StatusInit();

            // Stages 2, 5, 8, 11 and 14 have the door of shops 1 to 5 on the back line.
            if (player.stage == 2 || player.stage == 5 || player.stage == 8 || player.stage == 11 || player.stage == 14)
            {
                obj[1].state = 1;
                obj[1].kind = 1;
                obj[1].x = 300;
                obj[1].oy = MinY;
                obj[1].y = MinY - 48;
            }
        }
    }
}
