/*
 * Sets up the game window, the XACT audio objects, the pools of Character objects and the player's
 * starting values, and gives each stage its enemies. The constructor fixes a 640 by 480 back
 * buffer and registers the gamer services component. Initialize calls the base first, then loads
 * audio from fixed paths, fills all seven pools with fresh instances so later indexing never meets
 * a null slot, sets up the player and ends with MapInit. StatusInit reads player.stage and
 * player.stageenemy and writes the first stageenemy entries of enemy, using the MinY and MaxY
 * floor band.
 */
using System;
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
    /// <summary>
    /// これは、メイン ゲーム クラスの概要説明です
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Indexed by player.index, 1 to 4 for PlayerIndex One to Four ((int)PlayerIndex.Four is
        /// 3), so slot 0 is unused; adding a player index beyond Four would fall outside it.
        /// </summary>
        private GamePadState[] gamePadStates = new GamePadState[(int)PlayerIndex.Four + 2];

		#region Fields

		const float Rotation = 0.0f;
		const float Scale = 1.0f;
		const float Depth = 0.5f;
		/// <summary>
		/// At FramesPerSec, the 13 frames of one cycle take 13 / 26 = 0.5 seconds.
		/// </summary>
		const int Frames = 13;
		const int FramesPerSec = 26;

		//グローバル変数
		private string dataStatus = "";

		private GraphicsDeviceManager graphics;
		private SpriteBatch spriteBatch;
		private KeyboardState keyboardState;

		private Texture2D Tex_Title;
        private Texture2D Tex_Titlet;
        private Texture2D charatex;
        private Texture2D charatex2;
        private Texture2D messagetex;
        private Texture2D messagetex2;

        private Texture2D Tex_chara;
        private Texture2D Tex_chara2;
        private Texture2D Tex_chara3;
        private Texture2D Tex_chara4;
        private Texture2D Tex_chara5;
        private Texture2D Tex_chara6;
        private Texture2D Tex_chara7;
        private Texture2D Tex_chara8;
        private Texture2D Tex_upper;
        private Texture2D Tex_operation;
        private Texture2D Tex_operatione;
        private Texture2D Tex_pause;
        private Texture2D Tex_pausee;
        private Texture2D Tex_language;
        
        private Texture2D Tex_object;
        private Texture2D Tex_item;
        private Texture2D Tex_damage;

        private Texture2D Tex_message00;
        private Texture2D Tex_message01;
        private Texture2D Tex_message02;
        private Texture2D Tex_message03;
        private Texture2D Tex_message03f;
        private Texture2D Tex_message04;
        private Texture2D Tex_message04f;
        private Texture2D Tex_message05;
        private Texture2D Tex_message06;
        private Texture2D Tex_message07;
        private Texture2D Tex_message07f;
        private Texture2D Tex_message08;
        private Texture2D Tex_message09;
        private Texture2D Tex_message10;
        private Texture2D Tex_message10f;
        private Texture2D Tex_message12;
        private Texture2D Tex_message13;
        private Texture2D Tex_message13f;
        private Texture2D Tex_message14;
        private Texture2D Tex_message14f;
        private Texture2D Tex_message15;
        private Texture2D Tex_message15f;
        private Texture2D Tex_message16;
        private Texture2D Tex_message16f;
        private Texture2D Tex_message17;
        private Texture2D Tex_message17f;

        private Texture2D Tex_messagechara;
        private Texture2D Tex_messagee00;
        private Texture2D Tex_messagee01;
        private Texture2D Tex_messagee02;
        private Texture2D Tex_messagee03;
        private Texture2D Tex_messagee03f;
        private Texture2D Tex_messagee04;
        private Texture2D Tex_messagee04f;
        private Texture2D Tex_messagee05;
        private Texture2D Tex_messagee06;
        private Texture2D Tex_messagee07;
        private Texture2D Tex_messagee07f;
        private Texture2D Tex_messagee08;
        private Texture2D Tex_messagee09;
        private Texture2D Tex_messagee10;
        private Texture2D Tex_messagee10f;
        private Texture2D Tex_messagee12;
        private Texture2D Tex_messagee13;
        private Texture2D Tex_messagee13f;
        private Texture2D Tex_messagee14;
        private Texture2D Tex_messagee14f;
        private Texture2D Tex_messagee15;
        private Texture2D Tex_messagee15f;
        private Texture2D Tex_messagee16;
        private Texture2D Tex_messagee16f;
        private Texture2D Tex_messagee17;
        private Texture2D Tex_messagee17f;
        private Texture2D Tex_messagecharae;

        private Texture2D Tex_story1;
        private Texture2D Tex_story2;
        private Texture2D Tex_story1e;
        private Texture2D Tex_story2e;
        
        private Texture2D Tex_ending01;
        private Texture2D Tex_ending02;
        private Texture2D Tex_ending03;
        private Texture2D Tex_ending04;
        private Texture2D Tex_ending05;
        private Texture2D Tex_ending06;
        private Texture2D Tex_ending07;
        private Texture2D Tex_ending01e;
        private Texture2D Tex_ending02e;
        private Texture2D Tex_ending03e;
        private Texture2D Tex_ending04e;
        private Texture2D Tex_ending05e;

        private Texture2D Tex_max;
        private Texture2D Tex_lyrics;
        private Texture2D Tex_theend;

        private Texture2D Tex_field0;
        private Texture2D Tex_field01;
        private Texture2D Tex_field02;
        private Texture2D Tex_field03;
        private Texture2D Tex_field04;
        private Texture2D Tex_field05;
        private Texture2D Tex_field06;
        private Texture2D Tex_field07;
        private Texture2D Tex_field08;
        private Texture2D Tex_field09;
        private Texture2D Tex_field10;
        private Texture2D Tex_field11;
        private Texture2D Tex_field12;
        private Texture2D Tex_field13;
        private Texture2D Tex_field14;
        private Texture2D Tex_field15;
        private Texture2D Tex_field16;
        private Texture2D Tex_field17;
        private Texture2D Tex_shop01;
        private Texture2D Tex_shop01e;
        private Texture2D Tex_shop0101;
        private Texture2D Tex_shop02;
        private Texture2D Tex_shop02e;
        private Texture2D Tex_shop0201;
        private Texture2D Tex_shop0202;
        private Texture2D Tex_shop03;
        private Texture2D Tex_shop03e;
        private Texture2D Tex_shop0301;
        private Texture2D Tex_shop0302;
        private Texture2D Tex_shop04;
        private Texture2D Tex_shop04e;
        private Texture2D Tex_shop0401;
        private Texture2D Tex_shop05;
        private Texture2D Tex_shop05e;
        private Texture2D Tex_shop0501;
        private Texture2D Tex_shopso;

        private Texture2D Tex_skill1;
        private Texture2D Tex_skill1e;
        private Texture2D Tex_menu1;
        private Texture2D Tex_menu1e;
        private Texture2D Tex_effect;
        private Texture2D Tex_status;
        private Texture2D Tex_statuse;
        private Texture2D Tex_stock;
        private Texture2D Tex_hpgauge;
        private Texture2D Tex_hpgauge2;
        private Texture2D Tex_hp;

        private Texture2D Tex_stagestart;
        private Texture2D Tex_stageyesno;
        private Texture2D Tex_pressstart;
        private Texture2D Tex_save;
        private Texture2D Tex_savee;
        private Texture2D Tex_stage;
        private Texture2D Tex_stagee;
        private Texture2D Tex_score;
        private Texture2D Tex_exp;

        private Character[] enemy;
		private Character[] effect1;
        private Character[] effect2;
        private Character[] exp;
        private Character[] name;
        private Character[] block;
        private Character[] obj;

        /// <summary>
        /// Built here rather than in Initialize, so Initialize can assign its fields straight away.
        /// </summary>
        private Character player = new Character();
        private GameData gameData;

        private IAsyncResult result;

		private StorageDevice storageDevice;
        /// <summary>
        /// The audio fields stay null until Initialize runs, so nothing may play sound before then.
        /// </summary>
        private AudioEngine audioEngine = null;                           //ゲーム内で使用可能にする
        private WaveBank waveBank = null;                                 //ゲーム内で使用可能にする
        private SoundBank soundBank = null;                               //ゲーム内で使用可能にする　　
        private Cue cue = null;
        private Viewport viewport;

		int frame = 0;
		/// <summary>
		/// Bounds work out to 13 to 561 across and 194 to 384 down; StatusInit places enemies
		/// inside the vertical band MinY to MaxY.
		/// </summary>
		int MaxX = 544 + 17;
		int MinX = 0 + 13;
		int MaxY = 384;
		int MinY = 0 + 194;
		private Random rand = new Random();
		Vector2 spriteSpeed = new Vector2(50.0f, 50.0f);

        #endregion

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // Only ContentManager loads use this root; the XACT files below are opened by their
            // own literal paths.
            Content.RootDirectory = "Content";
            // Requested here and applied at once by ApplyChanges, before the game window is shown.
            graphics.PreferredBackBufferWidth = 640;
            graphics.PreferredBackBufferHeight = 480;
            graphics.ApplyChanges();
            // Update's base call relies on this component for the sign-in screen.
            Components.Add(new GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            // In XNA the base Initialize also calls LoadContent, so LoadContent runs before the
            // audio objects and pools below exist.
            base.Initialize();

            keyboardState = Keyboard.GetState();
            // These paths are relative to the working directory and must match the names the XACT
            // project produces, or construction throws.
            audioEngine = new AudioEngine("Content\\Audio.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\Sound Bank.xsb");
            // One engine update runs before the first cue is fetched; the cue is only retrieved
            // here, and nothing in this method plays it.
            audioEngine.Update();
            cue = soundBank.GetCue("stage");

            // The pool sizes set hard limits: StatusInit indexes enemy up to stageenemy - 1, so a
            // stageenemy above 50 throws IndexOutOfRangeException.
            enemy = new Character[50];
            for (int i = 0; i < 50; i++)
            {
                enemy[i] = new Character();
            }
            // Each pool is filled to its full length so that code stepping through it can read and
            // write any slot without a null check.
            effect1 = new Character[130];
            for (int i = 0; i < 130; i++)
            {
                effect1[i] = new Character();
            }
            effect2 = new Character[50];
            for (int i = 0; i < 50; i++)
            {
                effect2[i] = new Character();
            }
            exp = new Character[100];
            for (int i = 0; i < 100; i++)
            {
                exp[i] = new Character();
            }
            name = new Character[30];
            for (int i = 0; i < 30; i++)
            {
                name[i] = new Character();
            }
            block = new Character[100];
            for (int i = 0; i < 100; i++)
            {
                block[i] = new Character();
            }
            obj = new Character[10];
            for (int i = 0; i < 10; i++)
            {
                obj[i] = new Character();
            }



            //プレイヤーキャラ
            {
                player.nosavef = 0;
                player.highscore = 0;
                player.highstage = 1;
                player.index = 1;

                player.loadf = 0;
                player.lang = 0;
                player.guidef = 0;
                player.sef = 0;

                player.mode = 0;
                player.stage = 1;
                player.job = 1;

                player.level1 = 1;
                player.level2 = 1;
                player.score = 0;
                player.exp1 = 0;
                player.exp2 = 0;

                player.storyf = 1;
                player.cursorf = 1;
                player.pausef = 0;
                player.messagef = 0;
                player.doorf = 0;

                player.deadcount = 0;
                player.pauseframe = 0;
                player.savedf = 0;
                player.savedframe = 0;

                // The current and o-prefixed coordinates start equal; the point 96, 224 lies
                // inside the X bounds of 13 to 561 and the Y band of 194 to 384.
                player.x = 96.0f;
                player.ox = 96.0f;
                player.y = 224.0f;
                player.oy = 224.0f;
                player.dir = 1;

                // The player starts at full health, with hp equal to mhp.
                player.mhp = 50;
                player.hp = 50;
                player.ap = 6;
                player.dp = 6;
                player.gold = 0;
                player.skill1 = 0;
                player.skill2 = 0;
                player.skill3 = 0;
                player.skill4 = 0;
                player.skill5 = 0;
                player.skill6 = 0;
                player.skill7 = 0;
                player.skill8 = 0;
                player.bearf = 0;
                player.jumpf = 0;
            }

			// Runs last, after every player field above already holds its starting value.
			MapInit();

        }

        public void StatusInit()
        {
            // Loops over player.stageenemy, so nothing runs when that count is zero or negative.
            // Hp, ap, dp and gold grow with the stage; the enemies start spread over the right
            // of the floor band.
            for (int i = 0; i < player.stageenemy; i++)
            {
                enemy[i].state = 1;
                // Kinds cycle through 1 to 6 by stage plus slot. For example, on stage 2 slot 0
                // gives 1 + 2 % 6 = 3 and slot 5 gives 1 + 7 % 6 = 2.
                enemy[i].enemyno = 1 + (player.stage + i) % 6;
                // Worked for stage 3: mhp 12 + 12 = 24, ap 7 + 6 = 13, dp 2 + 3 = 5 and gold 10 +
                // 15 = 25.
                enemy[i].mhp = 12 + 4 * player.stage;
                enemy[i].ap = 7 + 2 * player.stage;
                enemy[i].dp = 2 + player.stage;
                enemy[i].gold = 10 + 5 * player.stage;
                // X lands between 320 and 559, below MaxX. For example, slot 3 gives 320 + 249 %
                // 240 = 329.
                enemy[i].x = 320 + (i * 83) % 240;
                // The modulo keeps oy between 194 and 383, inside the floor band. For example,
                // slot 3 gives 194 + 201 % 190 = 205, and y then starts equal to oy.
                enemy[i].oy = MinY + (i * 67) % (MaxY - MinY);
                enemy[i].y = enemy[i].oy;
                enemy[i].dir = 2;

                // Stages 3, 4, 7 and 10 keep their boss in enemy[0] as enemyno 0, the kind that
                // the stage switch checks there.
                if (i == 0 && (player.stage == 3 || player.stage == 4 || player.stage == 7 || player.stage == 10))
                {
                    // The boss overrides the stats set above. On stage 3 that gives mhp 24 × 3 =
                    // 72, ap 13 + 4 = 17, gold 25 × 5 = 125, and x fixed at 480 instead of 320.
                    enemy[i].enemyno = 0;
                    enemy[i].mhp *= 3;
                    enemy[i].ap += 4;
                    enemy[i].gold *= 5;
                    enemy[i].x = 480;
                }

                // Hp is copied after the boss scaling so the boss starts at its tripled maximum;
                // moving this line above the boss block would leave the boss with its unscaled hp.
                enemy[i].hp = enemy[i].mhp;
            }
        }
    }
}
