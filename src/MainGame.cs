/*
 * Hosts the whole game. LoadContent builds every scene up front, fills each level with enemy
 * managers and objects, and links the scenes into one forward chain: from the title through all
 * 100 levels to the outside scene and back to the title. Each frame, Update gives input either to
 * an open page (exit confirmation, controls, equipment, shop) or to the current scene in _scene,
 * and Draw follows the same priority. Scene changes go through SetScene, which can skip levels by
 * difficulty. Player progress such as gold, lives, keys and equipment flags lives here as public
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IronAxe.Animations;
using IronAxe.Objects;
using IronAxe.Scenes;

namespace IronAxe
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class MainGame : Game, IGame
    {
        /// <summary>
        /// Created in the constructor, because the graphics manager has to exist before Initialize.
        /// Draw reads its GraphicsDevice for the page overlays and for the title-safe area it hands
        /// to scenes.
        /// </summary>
        private GraphicsDeviceManager _graphics;
        /// <summary>
        /// One sprite batch shared by every scene and page draw. It is made in LoadContent, so
        /// nothing can draw before that runs.
        /// </summary>
        private SpriteBatch _spriteBatch;
        /// <summary>
        /// Static so code without a MainGame reference can reach it. It stays null until Initialize
        /// has run.
        /// </summary>
        public static GamerServicesComponent GamerServices { get; private set; }
        /// <summary>
        /// Set to PlayerIndex.One in the constructor. Every gamepad read, page update and
        /// marketplace call in this class uses it.
        /// </summary>
        public PlayerIndex PlayerIndex { get; set; }
        /// <summary>
        /// Title screen. It also receives four shortcut scenes, FirstScene to FourthScene, and it
        /// is where exit-to-title and trial mode send the player.
        /// </summary>
        private Title _title;
        /// <summary>
        /// Storyline shown between the title and level 1-1. It is created only after the title has
        /// loaded, because its constructor takes _title.Next.
        /// </summary>
        private Storyline _storyline;
        /// <summary>
        /// The first scene shown after loading; it is constructed around _title.
        /// </summary>
        private Studios _studios;
        /// <summary>
        /// The scene that currently gets input, updates and draws. It is null until LoadContent
        /// ends by setting it to _studios, and later changes go through SetScene.
        /// </summary>
        private IScene _scene;
        /// <summary>
        /// Reached after the last generated level or after all keys are collected, and its next
        /// scene is the title. Its Tiles is the same object as _inside's.
        /// </summary>
        private Outside _outside;

        // inside
        private Warp _warp;
        /// <summary>
        /// Level 1-1 and the start of play. Other code borrows its resources: its Tiles object
        /// (shared with the outside, game over and warp scenes, and used for gravity in every
        /// scene), its font, outline texture, platform texture, sounds and default position.
        /// </summary>
        private Inside _inside;
        /// <summary>
        /// _inside_2 to _inside_50 are fixed levels. Their play order is set in SetNextScenes and
        /// does not follow the numeric suffix: for example, _inside_5 leads to _inside_10, which
        /// leads back to _inside_6.
        /// </summary>
        private Inside _inside_2;
        private Inside _inside_3;
        private Inside _inside_4;
        private Inside _inside_5;
        private Inside _inside_6;
        /// <summary>
        /// Level 1-7; in play order it sits between 2-10 and 3-1.
        /// </summary>
        private Inside _inside_7;
        /// <summary>
        /// Level 1-8; in play order it sits between 3-6 and 3-7.
        /// </summary>
        private Inside _inside_8;
        /// <summary>
        /// Level 1-9; in play order it sits between 4-6 and 4-7.
        /// </summary>
        private Inside _inside_9;
        private Inside _inside_10;
        /// <summary>
        /// Level 2-1. Like 2-3, 2-5 and 2-8, it builds its tiles from the setupTiles list.
        /// </summary>
        private Inside _inside_11;
        private Inside _inside_12;
        private Inside _inside_13;
        private Inside _inside_14;
        private Inside _inside_15;
        private Inside _inside_16;
        private Inside _inside_17;
        private Inside _inside_18;
        private Inside _inside_19;
        private Inside _inside_20;
        /// <summary>
        /// Level 3-1 and the title's FirstScene.
        /// </summary>
        private Inside _inside_21;
        private Inside _inside_22;
        private Inside _inside_23;
        private Inside _inside_24;
        private Inside _inside_25;
        private Inside _inside_26;
        private Inside _inside_27;
        private Inside _inside_28;
        private Inside _inside_29;
        private Inside _inside_30;
        /// <summary>
        /// Level 4-1. SetScene replaces it with 5-10 or 5-1, depending on DifficultyLevel.
        /// </summary>
        private Inside _inside_31;
        private Inside _inside_32;
        private Inside _inside_33;
        private Inside _inside_34;
        private Inside _inside_35;
        private Inside _inside_36;
        private Inside _inside_37;
        private Inside _inside_38;
        private Inside _inside_39;
        private Inside _inside_40;
        /// <summary>
        /// Level 5-1. It is the title's SecondScene and the difficulty-2 target for 4-1.
        /// </summary>
        private Inside _inside_41;
        private Inside _inside_42;
        private Inside _inside_43;
        private Inside _inside_44;
        private Inside _inside_45;
        private Inside _inside_46;
        private Inside _inside_47;
        private Inside _inside_48;
        private Inside _inside_49;
        /// <summary>
        /// Level 5-10. It is the difficulty-1 target for 4-1 and the link into the generated
        /// levels.
        /// </summary>
        private Inside _inside_50;

        /// <summary>
        /// Fifty generated levels, named Level 6-1 to Level 10-10 by SetNextScenes and played in
        /// index order after _inside_50. The array is allocated in LoadContent, and SetNextScenes
        /// and SetWarpScenes read it, so it must exist before they run.
        /// </summary>
        private Inside[] _inside_a;

        /// <summary>
        /// Second outside scene, loaded from the outside-2 asset near the end of LoadContent.
        /// </summary>
        private Outside _outside_2;
        /// <summary>
        /// Every Inside is built with this game-over scene, and its next scene is the title.
        /// </summary>
        private Gameover _gameover;

        // Pages
        private ExitConfirmation _exitConfirmation;
        /// <summary>
        /// Controls page. It takes over the frame when the scene's ShowControls flag is set, and
        /// its Update receives the Start button state.
        /// </summary>
        private ShowScreen _showControls;
        /// <summary>
        /// Equipment page. Its Update receives the Y button state, and its draw adds the equipment
        /// items on top of the base screen.
        /// </summary>
        private ShowScreen _showEquipment;
        /// <summary>
        /// Shop page. It is built from the same item textures as the equipment page and is updated
        /// with the Start button state.
        /// </summary>
        private ShowScreen _showShop;
        /// <summary>
        /// Hint image drawn over ordinary level play by DrawPressStartForControls.
        /// </summary>
        private Texture2D _pressStartForControls;

        // Other variables...
        private int _gold = 0;
        /// <summary>
        /// Starts at three. In this class only the Lives property touches it, and there is no range
        /// check.
        /// </summary>
        private int _lives = 3;
        /// <summary>
        /// Seeded from the clock, so the gold and torch x positions chosen in LoadObjects differ
        /// between runs.
        /// </summary>
        private Random _random = new Random((int)DateTime.Now.Ticks);
        /// <summary>
        /// _auto, _gloves, _matches and _lightBoots all start false and are exposed unchanged
        /// through matching properties.
        /// </summary>
        private bool _auto = false;
        private bool _gloves = false;
        private bool _matches = false;
        private bool _lightBoots = false;
        /// <summary>
        /// One flag per key, eight in all. Gameplay treats NextKey reaching this array's length as
        /// all keys collected.
        /// </summary>
        private bool[] _keys = new bool[8];
        /// <summary>
        /// Index of the next key. It starts at 0 and is put back to 0 when it equals Keys.Length.
        /// </summary>
        private int _nextKey = 0;
        /// <summary>
        /// One colour per key slot, in the same order and count as _keys.
        /// </summary>
        Color[] _key = new Color[] { Color.White, Color.Blue, Color.Green, Color.DarkViolet, Color.Red, Color.Brown, Color.Orange, Color.Gold };
        /// <summary>
        /// Loaded in LoadContent just before SetWarpScenes, which hands it to every Inside together
        /// with _warp.
        /// </summary>
        private Song _warpMusic;
        /// <summary>
        /// Starts false. In this class it is read and written only through GrapplingHook.
        /// </summary>
        private bool _grapplingHook = false;

        // for all pages where press <BUTTON>
        private Rectangle _centerRectangle;
        /// <summary>
        /// Cached top-left point for the scene name. Like _centerRectangle, it is filled on first
        /// use, and an X of 0 means it has not been computed yet.
        /// </summary>
        private Vector2 _centerVector;

        /// <summary>
        /// Only creates the graphics manager, sets the content root and picks the player. No
        /// content can load here, because there is no graphics device until Initialize.
        /// </summary>
        public MainGame()
        {
            _graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            PlayerIndex = PlayerIndex.One;
        }

        //create/add gamerservices to the game components
        protected override void Initialize()
        {
            // In XNA, base.Initialize calls LoadContent, so all scenes are built before the gamer
            // services component below is created.
            base.Initialize();

            GamerServices = new GamerServicesComponent(this);
            Components.Add(GamerServices);
            GamerServices.Initialize();
        }

        /// <summary>
        /// The scene the storyline leads into; changing it changes where a new game begins.
        /// </summary>
        private IScene StartScene
        {
            get
            {
                return _inside;
            }
        }
           
        /// <summary>
        /// Places vent sprites in levels 1-1 and 1-2, all from one loaded texture at scale 1 and y
        /// 335, with fixed x values. It must run after both levels exist, and it replaces any Vent
        /// array they already held.
        /// </summary>
        private void SetVent()
        {
            var vent = Content.Load<Texture2D>("vent");
            // Level 1-1 gets ten vents: three spaced 104 apart from 996, two 104 apart from 1856,
            // and five spaced 100 apart from 2340.
            _inside.Vent = new Sprite[] 
            {    
                new Sprite(vent, 
                    1f, 
                    996, 
                    335), 
                new Sprite(vent,
                    1f, 
                    1100,
                    335), 
                new Sprite(vent, 
                    1f, 
                    1204, 
                    335), 
                new Sprite(vent, 
                    1f, 
                    1856, 
                    335), 
                new Sprite(vent, 
                    1f, 
                    1960, 
                    335),
                new Sprite(vent, 
                    1f, 
                    2340, 
                    335), 
                new Sprite(vent,
                    1f,
                    2440, 
                    335), 
                new Sprite(vent, 
                    1f, 
                    2540,
                    335), 
                new Sprite(vent, 
                    1f, 
                    2640,
                    335),
                new Sprite(vent, 
                    1f, 
                    2740,
                    335)
            };

            // Level 1-2 gets eleven vents: four spaced 104 apart from 1240, then seven spaced 100
            // apart from 2060.
            _inside_2.Vent = new Sprite[] 
            { 
                new Sprite(vent, 
                    1f, 
                    1240,
                    335), 
                new Sprite(vent,
                    1f, 
                    1344, 
                    335), 
                new Sprite(vent, 
                    1f,
                    1448,
                    335), 
                new Sprite(vent, 
                    1f, 
                    1552, 
                    335), 
                new Sprite(vent, 
                    1f, 
                    2060, 
                    335), 
                new Sprite(vent, 
                    1f,
                    2160,
                    335), 
                new Sprite(vent, 
                    1f,
                    2260, 
                    335), 
                new Sprite(vent, 
                    1f,
                    2360, 
                    335), 
                new Sprite(vent, 
                    1f, 
                    2460,
                    335), 
                new Sprite(vent,
                    1f,
                    2560,
                    335),
                new Sprite(vent, 
                    1f, 
                    2660, 
                    335)
            };
        }

        /// <summary>
        /// Gives level 1-1 a single book-frame table at (424, 312); no other level gets one from
        /// this class.
        /// </summary>
        private void SetBookFrameTables()
        {
            _inside.BookFrameTable = new Sprite[] 
            { 
                new Sprite(Content.Load<Texture2D>("book-frame-table"), 
                    1f, 
                    424, 
                    312) 
            };
        }

        /// <summary>
        /// Gives level 1-1 one candle table at (250, 317). It uses the Sprite constructor overload
        /// that also takes an Animation.
        /// </summary>
        private void SetCandleTables()
        {
            _inside.CandleTable = new Sprite[] 
            { 
                new Sprite(Content.Load<Texture2D>("candle-table"),
                    5, 
                    1,
                    5, 
                    1f, 
                    250,
                    317, 
                    new Animation(0, 4, 75.0))
            };
        }

        /// <summary>
        /// Links each scene to its successor and names the levels. It stores references, so every
        /// scene must already exist, and _inside_50 links to _inside_a[0], so the generated levels
        /// must be built first. Play order differs from the field numbers: 1-1 to 1-5, 1-10, 1-6,
        /// 2-1 to 2-10, 1-7, 3-1 to 3-6, 1-8, 3-7 to 4-6, 1-9, 4-7 to 5-10, the generated levels,
        /// then outside and the title.
        /// </summary>
        public void SetNextScenes()
        {
            // The title and storyline lead into StartScene, which is level 1-1.
            _title.SetNextScene(_storyline);
            _storyline.SetNextScene(StartScene);
            _inside.SetNextScene(_inside_2);
            _inside.Name = "Level 1-1";

            _inside_2.SetNextScene(_inside_3); 
            _inside_2.Name = "Level 1-2";

            _inside_3.SetNextScene(_inside_4);
            _inside_3.Name = "Level 1-3";

            _inside_4.SetNextScene(_inside_5);
            _inside_4.Name = "Level 1-4";

            // 1-5 skips ahead to 1-10, and 1-10 (set further down) returns to 1-6.
            _inside_5.SetNextScene(_inside_10);
            _inside_5.Name = "Level 1-5";

            _inside_6.SetNextScene(_inside_11); // there are not objects for jumping you within this scene
            _inside_6.Name = "Level 1-6";

            // 1-7 is entered from 2-10 and leads on to 3-1.
            _inside_7.SetNextScene(_inside_21);
            _inside_7.Name = "Level 1-7";

            _inside_8.SetNextScene(_inside_27); // there are not objects for jumping you within this scene
            _inside_8.Name = "Level 1-8";

            _inside_9.SetNextScene(_inside_37); // there are not objects for jumping you within this scene
            _inside_9.Name = "Level 1-9";

            _inside_10.SetNextScene(_inside_6);
            _inside_10.Name = "Level 1-10";

            // Level 2

            _inside_11.SetNextScene(_inside_12);
            _inside_11.Name = "Level 2-1";

            _inside_12.SetNextScene(_inside_13);
            _inside_12.Name = "Level 2-2";

            _inside_13.SetNextScene(_inside_14);
            _inside_13.Name = "Level 2-3";

            _inside_14.SetNextScene(_inside_15);
            _inside_14.Name = "Level 2-4";

            _inside_15.SetNextScene(_inside_16);
            _inside_15.Name = "Level 2-5";

            _inside_16.SetNextScene(_inside_17);
            _inside_16.Name = "Level 2-6";

            _inside_17.SetNextScene(_inside_18);
            _inside_17.Name = "Level 2-7";

            _inside_18.SetNextScene(_inside_19);
            _inside_18.Name = "Level 2-8";

            _inside_19.SetNextScene(_inside_20);
            _inside_19.Name = "Level 2-9";

            _inside_20.SetNextScene(_inside_7); // there are not objects for jumping you within this scene
            _inside_20.Name = "Level 2-10";

            // Level 3

            _inside_21.SetNextScene(_inside_22);
            _inside_21.Name = "Level 3-1";

            _inside_22.SetNextScene(_inside_23);
            _inside_22.Name = "Level 3-2";

            _inside_23.SetNextScene(_inside_24);
            _inside_23.Name = "Level 3-3";

            _inside_24.SetNextScene(_inside_25);
            _inside_24.Name = "Level 3-4";

            _inside_25.SetNextScene(_inside_26);
            _inside_25.Name = "Level 3-5";

            // 3-6 detours through 1-8, which then continues at 3-7.
            _inside_26.SetNextScene(_inside_8);
            _inside_26.Name = "Level 3-6";

            _inside_27.SetNextScene(_inside_28);
            _inside_27.Name = "Level 3-7";

            _inside_28.SetNextScene(_inside_29);
            _inside_28.Name = "Level 3-8";

            _inside_29.SetNextScene(_inside_30);
            _inside_29.Name = "Level 3-9";

            _inside_30.SetNextScene(_inside_31);
            _inside_30.Name = "Level 3-10";

            // Level 4

            _inside_31.SetNextScene(_inside_32);
            _inside_31.Name = "Level 4-1";

            _inside_32.SetNextScene(_inside_33);
            _inside_32.Name = "Level 4-2";

            _inside_33.SetNextScene(_inside_34);
            _inside_33.Name = "Level 4-3";

            _inside_34.SetNextScene(_inside_35);
            _inside_34.Name = "Level 4-4";

            _inside_35.SetNextScene(_inside_36);
            _inside_35.Name = "Level 4-5";

            // 4-6 detours through 1-9, which then continues at 4-7.
            _inside_36.SetNextScene(_inside_9);
            _inside_36.Name = "Level 4-6";

            _inside_37.SetNextScene(_inside_38);
            _inside_37.Name = "Level 4-7";

            _inside_38.SetNextScene(_inside_39);
            _inside_38.Name = "Level 4-8";

            _inside_39.SetNextScene(_inside_40);
            _inside_39.Name = "Level 4-9";

            _inside_40.SetNextScene(_inside_41);
            _inside_40.Name = "Level 4-10";

            // Level 5

            _inside_41.SetNextScene(_inside_42);
            _inside_41.Name = "Level 5-1";

            _inside_42.SetNextScene(_inside_43);
            _inside_42.Name = "Level 5-2";

            _inside_43.SetNextScene(_inside_44);
            _inside_43.Name = "Level 5-3";

            _inside_44.SetNextScene(_inside_45);
            _inside_44.Name = "Level 5-4";

            _inside_45.SetNextScene(_inside_46);
            _inside_45.Name = "Level 5-5";

            _inside_46.SetNextScene(_inside_47);
            _inside_46.Name = "Level 5-6";

            _inside_47.SetNextScene(_inside_48);
            _inside_47.Name = "Level 5-7";

            _inside_48.SetNextScene(_inside_49);
            _inside_48.Name = "Level 5-8";

            _inside_49.SetNextScene(_inside_50);
            _inside_49.Name = "Level 5-9";

            // The last fixed level hands over to the first generated one, so _inside_a must
            // already be filled.
            _inside_50.SetNextScene(_inside_a[0]);
            _inside_50.Name = "Level 5-10";

            // Names the generated levels in blocks of ten, starting at Level 6-1. For i = 9: level
            // is 59, sublevel is 59 / 10 + 1 = 6, and j is 10 % 10 = 0, raised to 10, giving Level
            // 6-10. For i = 10 the name is Level 7-1, and i = 49 gives Level 10-10.
            for (int i = 0; i < 50; i++)
            {
                int level = i + 50;
                int sublevel = (level / 10) + 1;
                int j = (i + 1) % 10;
                // Turns the zero remainder of every tenth level into 10, so each block is numbered
                // 1 to 10 rather than 1 to 9 and then 0.
                if (j == 0) j = 10;
                _inside_a[i].Name = "Level " + sublevel + "-" + j;
                // Each generated level leads to the next. The last one, at index 49, leads to the
                // outside scene, which returns to the title.
                if (i < 49)
                {
                    _inside_a[i].SetNextScene(_inside_a[i+1]);
                }
                else
                {
                    _inside_a[i].SetNextScene(_outside);
                }
            }

            _outside.SetNextScene(_title);
            // Game over always leads back to the title.
            _gameover.SetNextScene(_title);
        }

        /// <summary>
        /// Builds the game in a fixed order. First the title, studios, outside, game over and level
        /// scenes; then enemy managers and a LoadContent call per level; then the 50 generated
        /// levels. After that come the links, decorations, objects, pages and the warp scene, and
        /// finally the first scene. Later steps read fields that earlier steps set, so reordering
        /// them can leave a field still null when it is read.
        /// </summary>
        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            
            Texture2D cloud = Content.Load<Texture2D>("cloud");
            // The title is created first because studios, storyline and the FirstScene to
            // FourthScene assignments below all refer to it.
            _title = new Title(this, GraphicsDevice, cloud);
            _studios = new Studios(this, _title);
            _studios.LoadContent(Content);
            _outside = new Outside(this, GraphicsDevice);
            // Every Inside below takes this same game-over scene, so it has to exist first.
            _gameover = new Gameover(this, GraphicsDevice, Color.White);
            // One key texture shared by every level, the warp scene, and the equipment and shop
            // pages.
            Texture2D key = Content.Load<Texture2D>("key");
            _inside = new Inside(this, GraphicsDevice, Color.LightBlue, _gameover, key); 

            _outside_2 = new Outside(this, GraphicsDevice);
            // Level 1

            _inside_2 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, key);
            _inside_3 = new Inside(this, GraphicsDevice, Color.LightYellow, _gameover, key);
            _inside_4 = new Inside(this, GraphicsDevice, Color.LightCyan, _gameover, key);
            _inside_5 = new Inside(this, GraphicsDevice, Color.LightGreen, _gameover, key);
            _inside_6 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, key);
            _inside_7 = new Inside(this, GraphicsDevice, Color.LightSteelBlue, _gameover, key);
            _inside_8 = new Inside(this, GraphicsDevice, Color.LightBlue, _gameover, key);
            _inside_9 = new Inside(this, GraphicsDevice, Color.LimeGreen, _gameover, key);
            _inside_10 = new Inside(this, GraphicsDevice, Color.LightGoldenrodYellow, _gameover, key);
            _inside_11 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, key);

            // Level 2

            _inside_12 = new Inside(this, GraphicsDevice, Color.LightGoldenrodYellow, _gameover, key);
            _inside_13 = new Inside(this, GraphicsDevice, Color.LightSeaGreen, _gameover, key);
            _inside_14 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, key);
            _inside_15 = new Inside(this, GraphicsDevice, Color.LightYellow, _gameover, key);
            _inside_16 = new Inside(this, GraphicsDevice, Color.LightGray, _gameover, key);
            _inside_17 = new Inside(this, GraphicsDevice, Color.LightSteelBlue, _gameover, key);
            _inside_18 = new Inside(this, GraphicsDevice, Color.LightGreen, _gameover, key);
            _inside_19 = new Inside(this, GraphicsDevice, Color.LightCyan, _gameover, key);
            _inside_20 = new Inside(this, GraphicsDevice, Color.LightYellow, _gameover, key);
            _inside_21 = new Inside(this, GraphicsDevice, Color.LightSalmon, _gameover, key);
            // Title shortcut into Level 3-1.
            _title.FirstScene = _inside_21;

            // Level 3

            _inside_22 = new Inside(this, GraphicsDevice, Color.LightSeaGreen, _gameover, key);
            _inside_23 = new Inside(this, GraphicsDevice, Color.LightBlue, _gameover, key);
            _inside_24 = new Inside(this, GraphicsDevice, Color.LightSteelBlue, _gameover, key);
            _inside_25 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, key); 
            _inside_26 = new Inside(this, GraphicsDevice, Color.LightGray, _gameover, key);
            _inside_27 = new Inside(this, GraphicsDevice, Color.LightGreen, _gameover, key);
            _inside_28 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, key);
            _inside_29 = new Inside(this, GraphicsDevice, Color.LimeGreen, _gameover, key);
            _inside_30 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, key);
            // From 4-1 onward, including all generated levels, Inside is built with an extra
            // colour before the key texture. It is always the same colour.
            _inside_31 = new Inside(this, GraphicsDevice, Color.LightCyan, _gameover, new Color(11, 71, 87), key);

            // Level 4

            _inside_32 = new Inside(this, GraphicsDevice, Color.LightGoldenrodYellow, _gameover, new Color(11, 71, 87), key);
            _inside_33 = new Inside(this, GraphicsDevice, Color.LightSalmon, _gameover, new Color(11, 71, 87), key);
            _inside_34 = new Inside(this, GraphicsDevice, Color.LightSteelBlue, _gameover, new Color(11, 71, 87), key);
            _inside_35 = new Inside(this, GraphicsDevice, Color.LightYellow, _gameover, new Color(11, 71, 87), key);
            _inside_36 = new Inside(this, GraphicsDevice, Color.LightBlue, _gameover, new Color(11, 71, 87), key);
            _inside_37 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, new Color(11, 71, 87), key);
            _inside_38 = new Inside(this, GraphicsDevice, Color.LightSeaGreen, _gameover, new Color(11, 71, 87), key);
            _inside_39 = new Inside(this, GraphicsDevice, Color.Lime, _gameover, new Color(11, 71, 87), key);
            _inside_40 = new Inside(this, GraphicsDevice, Color.LightSteelBlue, _gameover, new Color(11, 71, 87), key);
            _inside_41 = new Inside(this, GraphicsDevice, Color.LimeGreen, _gameover, new Color(11, 71, 87), key);
            // Title shortcut into Level 5-1.
            _title.SecondScene = _inside_41;

            // Level 5

            _inside_42 = new Inside(this, GraphicsDevice, Color.LightSalmon, _gameover, new Color(11, 71, 87), key);
            _inside_43 = new Inside(this, GraphicsDevice, Color.LightYellow, _gameover, new Color(11, 71, 87), key);
            _inside_44 = new Inside(this, GraphicsDevice, Color.LightGreen, _gameover, new Color(11, 71, 87), key);
            _inside_45 = new Inside(this, GraphicsDevice, Color.LightSalmon, _gameover, new Color(11, 71, 87), key);
            _inside_46 = new Inside(this, GraphicsDevice, Color.LightSteelBlue, _gameover, new Color(11, 71, 87), key);
            _inside_47 = new Inside(this, GraphicsDevice, Color.LightSkyBlue, _gameover, new Color(11, 71, 87), key);
            _inside_48 = new Inside(this, GraphicsDevice, Color.LightGray, _gameover, new Color(11, 71, 87), key);
            _inside_49 = new Inside(this, GraphicsDevice, Color.LightGoldenrodYellow, _gameover, new Color(11, 71, 87), key);
            _inside_50 = new Inside(this, GraphicsDevice, Color.LightCyan, _gameover, new Color(11, 71, 87), key);

            _gameover.LoadContent(Content);
            _title.LoadContent(Content);
            // Constructed only after _title.LoadContent, so _title.Next is read once the title has
            // loaded.
            _storyline = new Storyline(this, GraphicsDevice, _title.Next);
            _storyline.LoadContent(Content);
            _outside.LoadContent(Content);

            // Textures and a sound shared by all the enemy managers below. Each manager is given
            // the Platforms list of the level it is built for.
            var skeleton = Content.Load<Texture2D>("skeleton");
            var enemy = Content.Load<Texture2D>("enemy");
            var enemyProjectile = Content.Load<Texture2D>("enemy-3");
            var pan = Content.Load<SoundEffect>("pan");
            // Level 1-1 builds its managers inline. These arguments match NewSkeletonManager's,
            // and the enemy-type ones match NewEnemiesManager's. Some later inline managers differ
            // from the helpers only in the ninth argument, such as 224.0f for 1-2's enemy manager
            // instead of 275.0f, so swapping them for helper calls would change that value.
            var enemies = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside.Platforms, skeleton, pan);
            // AddEnemy appears here in two-number and three-number forms. The order of calls
            // matters wherever a level later sets Key on Sprites.First().
            enemies.AddEnemy(1634, 1734, 186.0f);
            enemies.AddEnemy(2051, 2151, 255.0f);
            var enemies2 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside.Platforms, enemy, pan);
            // Built with the projectile helper, which passes 280.0f as the ninth argument.
            var enemiesProjectile = NewEnemiesProjectileManager(_inside.Platforms, enemyProjectile, pan);
            enemiesProjectile.AddEnemy(1250f, SpriteEffects.FlipHorizontally);
            enemies2.AddEnemy(1820f, 1960);
            enemies2.AddEnemy(2210, 2530);

            enemies2.AddEnemy(596, 696, 249.0f);
            enemies2.AddEnemy(741, 841, 227.0f);
            enemies2.AddEnemy(1359, 1459, 229.0f);
            // This LoadContent overload takes three managers. Levels with two managers or one use
            // the shorter overloads.
            _inside.LoadContent(Content, enemies, enemies2, enemiesProjectile, pan);

            var enemies_2 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_2.Platforms, skeleton, pan);
            enemies_2.AddEnemy(1410, 2300);
            enemies_2.AddEnemy(2300, 3000);

            enemies_2.AddEnemy(553, 653, 255.0f);
            enemies_2.AddEnemy(1001, 1101, 255.0f);
            enemies_2.AddEnemy(1149, 1249, 283.0f);
            var enemies2_2 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 224.0f, _inside_2.Platforms, enemy, pan);
            enemies2_2.AddEnemy(1839, 1949, 248.0f);
            _inside_2.LoadContent(Content, enemies_2, enemies2_2, pan);

            var enemies_3 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_3.Platforms, skeleton, pan);
            enemies_3.AddEnemy(547, 647, 254.0f);
            enemies_3.AddEnemy(929, 1029, 254.0f);
            enemies_3.AddEnemy(1373, 1473, 254.0f);
            var enemies2_3 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_3.Platforms, enemy, pan);
            enemies2_3.AddEnemy(710, 860);
            enemies2_3.AddEnemy(1090, 1300);

            enemies2_3.AddEnemy(1847, 1947, 178.0f);
            enemies2_3.AddEnemy(1554, 1654, 228.0f);
            enemies2_3.AddEnemy(2006, 2106, 248.0f);
            _inside_3.LoadContent(Content, enemies_3, enemies2_3, pan);

            var enemies_4 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_4.Platforms, skeleton, pan);
            enemies_4.AddEnemy(615, 715, 255.0f);
            enemies_4.AddEnemy(1046, 1146, 235.0f);
            enemies_4.AddEnemy(1657, 1757, 255.0f);
            enemies_4.AddEnemy(2532, 2632, 255.0f);
            var enemies2_4 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_4.Platforms, enemy, pan);
            enemies2_4.AddEnemy(1261, 1461, 278.0f);
            enemies2_4.AddEnemy(1895, 2195, 277.0f);
            // Inline projectile manager with 238.0f as the ninth argument, where
            // NewEnemiesProjectileManager uses 280.0f. The managers for 1-5 and 1-6 use 224.0f and
            // 226.0f.
            var enemies3_4 = new Enemies(Content, "enemy-3", 4, 3, 8, 0.25f, 8, 9, 238.0f, _inside_4.Platforms, enemyProjectile, pan, 10);
            enemies3_4.AddEnemy(840f, SpriteEffects.FlipHorizontally);
            _inside_4.LoadContent(Content, enemies_4, enemies2_4, enemies3_4, pan);

            var enemies_5 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_5.Platforms, skeleton, pan);
            enemies_5.AddEnemy(699, 799, 235.0f);
            enemies_5.AddEnemy(1994, 2094, 185.0f);
            var enemies2_5 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_5.Platforms, enemy, pan);
            enemies2_5.AddEnemy(1552, 1652, 228.0f);
            enemies2_5.AddEnemy(1711, 1811, 208.0f);
            var enemies3_5 = new Enemies(Content, "enemy-3", 4, 3, 8, 0.25f, 8, 9, 224.0f, _inside_5.Platforms, enemyProjectile, pan, 10);
            enemies3_5.AddEnemy(930f, SpriteEffects.FlipHorizontally);
            enemies2_5.AddEnemy(1120, 1400);
            enemies2_5.AddEnemy(2140, 2350);
            _inside_5.LoadContent(Content, enemies_5, enemies2_5, enemies3_5, pan);

            var enemies_6 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_6.Platforms, skeleton, pan);
            enemies_6.AddEnemy(1500, 2300);
            enemies_6.AddEnemy(2300, 3000);
            enemies_6.AddEnemy(700, 800, 234.0f);
            var enemies2_6 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_6.Platforms, enemy, pan);
            enemies2_6.AddEnemy(1140, 1340);
            enemies2_6.AddEnemy(856, 956, 217.0f);
            var enemies3_6 = new Enemies(Content, "enemy-3", 4, 3, 8, 0.25f, 8, 9, 226.0f, _inside_6.Platforms, enemyProjectile, pan, 10);
            enemies3_6.AddEnemy(1010f, SpriteEffects.FlipHorizontally);
            // The only three-number projectile AddEnemy in this method; it has an extra float
            // before the flip.
            enemies3_6.AddEnemy(2056f, 238.0f, SpriteEffects.FlipHorizontally);
            _inside_6.LoadContent(Content, enemies_6, enemies2_6, enemies3_6, pan);

            var enemies_7 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_7.Platforms, skeleton, pan);
            enemies_7.AddEnemy(558, 658, 235.0f);
            enemies_7.AddEnemy(1991, 2091, 235.0f);
            enemies_7.AddEnemy(1591, 1791, 284.0f);
            var enemies2_7 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_7.Platforms, enemy, pan);
            enemies2_7.AddEnemy(1120, 1420);
            enemies2_7.AddEnemy(2150.9f, 2400);
            enemies2_7.AddEnemy(724, 1024, 218.0f);
            _inside_7.LoadContent(Content, enemies_7, enemies2_7, pan);

            var enemies_8 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_8.Platforms, skeleton, pan);
            enemies_8.AddEnemy(1500, 2300);
            enemies_8.AddEnemy(2300, 3000);
            enemies_8.AddEnemy(701, 801, 245.0f);
            enemies_8.AddEnemy(858, 958, 223.0f);
            enemies_8.AddEnemy(1999, 2099, 254.0f);
            var enemies2_8 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_8.Platforms, enemy, pan);
            enemies2_8.AddEnemy(1200, 1380);
            enemies2_8.AddEnemy(2230, 2450);
            enemies2_8.AddEnemy(566, 666, 246.0f);
            enemies2_8.AddEnemy(1021, 1101, 248.0f);
            _inside_8.LoadContent(Content, enemies_8, enemies2_8, pan);

            var enemies_9 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_9.Platforms, skeleton, pan);
            enemies_9.AddEnemy(1500, 2300);
            enemies_9.AddEnemy(2300, 3000);
            enemies_9.AddEnemy(554, 654, 255.0f);
            enemies_9.AddEnemy(2002, 2102, 245.0f);
            var enemies2_9 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_9.Platforms, enemy, pan);
            enemies2_9.AddEnemy(1120, 1440);
            enemies2_9.AddEnemy(2140, 2390);
            enemies2_9.AddEnemy(702, 802, 238.0f);
            enemies2_9.AddEnemy(859, 1059, 228.0f);
            _inside_9.LoadContent(Content, enemies_9, enemies2_9, pan);

            var enemies_10 = new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, _inside_10.Platforms, skeleton, pan);
            enemies_10.AddEnemy(1500, 2300);
            enemies_10.AddEnemy(2300, 3000);
            enemies_10.AddEnemy(557, 657, 255.0f);
            enemies_10.AddEnemy(864, 1064, 235.0f);
            var enemies2_10 = new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, _inside_10.Platforms, enemy, pan);
            enemies2_10.AddEnemy(1120, 1500);
            enemies2_10.AddEnemy(2140, 2460);
            enemies2_10.AddEnemy(711, 811, 217.0f);
            enemies2_10.AddEnemy(2005, 2105, 238.0f);
            _inside_10.LoadContent(Content, enemies_10, enemies2_10, pan);

            // Level 2-1 holds only an empty manager; its layout comes from the tiles list below.
            _inside_11.LoadContent(Content, new Enemies());
            // Level 2

            // String for tiles
            string setupTiles = "X:1780 Y:336\r\nX:1610 Y:301\r\nX:1440 Y:302\r\nX:1270 Y:317\r\nX:1100 Y:302\r\nX:930 Y:293\r\nX:740 Y:318\r\nX:580 Y:304\r\nX:160 Y:344\r\nX:400 Y:309";
            // setupTiles holds ten X/Y pairs separated by CRLF. Levels 2-1, 2-3, 2-5 and 2-8
            // receive it, and every other level that calls ConstructTiles gets string.Empty.
            _inside_11.ConstructTiles(setupTiles);

            // From here on the factory helpers replace inline construction for skeleton and enemy
            // managers, so all of them share the helpers' arguments.
            var enemies_12 = NewSkeletonManager(_inside_12.Platforms, skeleton, pan);
            enemies_12.AddEnemy(1097f, 1197f, 286f);
            enemies_12.AddEnemy(2440f, 2560f);
            enemies_12.AddEnemy(1363f, 1463f, 285f);
            // Sets Key on the first enemy added, the one starting at 1097. First() throws on an
            // empty sequence, so this must come after at least one AddEnemy.
            enemies_12.Sprites.First().Key = true;
            var enemies2_12 = NewEnemiesManager(_inside_12.Platforms, enemy, pan);
            enemies2_12.AddEnemy(820f, 920f);
            enemies2_12.AddEnemy(1890f, 2001f);
            enemies2_12.AddEnemy(565f, 665f, 278f);
            enemies2_12.AddEnemy(1644f, 1744f, 278f);
            enemies2_12.AddEnemy(2184f, 2284f, 277f);
            _inside_12.LoadContent(Content, enemies_12, enemies2_12, pan);
            // ConstructTiles is called after LoadContent for each level that gets it.
            _inside_12.ConstructTiles(string.Empty);

            var enemies_13 = NewSkeletonManager(_inside_13.Platforms, skeleton, pan);
            enemies_13.AddEnemy(2440f, 2550f);
            var enemies2_13 = NewEnemiesManager(_inside_13.Platforms, enemy, pan);
            enemies2_13.AddEnemy(2187f, 2287f, 275f);
            _inside_13.LoadContent(Content, enemies_13, enemies2_13, pan);
            _inside_13.ConstructTiles(setupTiles);

            var enemies_14 = NewSkeletonManager(_inside_14.Platforms, skeleton, pan);
            enemies_14.AddEnemy(1330f, 1440);
            enemies_14.AddEnemy(1880f, 1970);
            enemies_14.AddEnemy(558f, 658f, 285f);
            enemies_14.AddEnemy(1095f, 1195f, 286f);
            enemies_14.AddEnemy(2178f, 2278f, 285f);
            // Level 2-4 sets Key on its first skeleton, the one starting at 1330, in the same way.
            enemies_14.Sprites.First().Key = true;
            var enemies2_14 = NewEnemiesManager(_inside_14.Platforms, enemy, pan);
            enemies2_14.AddEnemy(820f, 900);
            enemies2_14.AddEnemy(2430f, 2510);
            enemies2_14.AddEnemy(1644f, 1744f, 278f);
            _inside_14.LoadContent(Content, enemies_14, enemies2_14, pan);
            _inside_14.ConstructTiles(string.Empty);

            var enemies_15 = NewSkeletonManager(_inside_15.Platforms, skeleton, pan);
            enemies_15.AddEnemy(1920f, 2020f, 285f);
            var enemies2_15 = NewEnemiesManager(_inside_15.Platforms, enemy, pan);
            enemies2_15.AddEnemy(2184f, 2284f, 277f);
            enemies2_15.AddEnemy(2450f, 2550f, 278f);
            _inside_15.LoadContent(Content, enemies_15, enemies2_15, pan);
            _inside_15.ConstructTiles(setupTiles);

            var enemies_16 = NewSkeletonManager(_inside_16.Platforms, skeleton, pan);
            enemies_16.AddEnemy(1370f, 1470);
            enemies_16.AddEnemy(558f, 658f, 285f);
            enemies_16.AddEnemy(828f, 928f, 285f);
            enemies_16.AddEnemy(1096f, 1196f, 284f);
            enemies_16.AddEnemy(1635f, 1735f, 285f);
            enemies_16.AddEnemy(2175f, 2275f, 284f);
            enemies_16.AddEnemy(2450f, 2550f, 285f);
            var enemies2_16 = NewEnemiesManager(_inside_16.Platforms, enemy, pan);
            enemies2_16.AddEnemy(1900f, 2010f);
            _inside_16.LoadContent(Content, enemies_16, enemies2_16, pan);
            _inside_16.ConstructTiles(string.Empty);

            var enemies_17 = NewSkeletonManager(_inside_17.Platforms, skeleton, pan);
            enemies_17.AddEnemy(1890f, 2000f);
            enemies_17.AddEnemy(558f, 658f, 285f);
            enemies_17.AddEnemy(828f, 928f, 285f);
            enemies_17.AddEnemy(1096f, 1196f, 284f);
            enemies_17.AddEnemy(1635f, 1735f, 285f);
            enemies_17.AddEnemy(2175f, 2275f, 284f);
            var enemies2_17 = NewEnemiesManager(_inside_17.Platforms, enemy, pan);
            enemies2_17.AddEnemy(1360f, 1470);
            enemies2_17.AddEnemy(2430f, 2540);
            _inside_17.LoadContent(Content, enemies_17, enemies2_17, pan);
            _inside_17.ConstructTiles(string.Empty);

            var enemies_18 = NewSkeletonManager(_inside_18.Platforms, skeleton, pan);
            enemies_18.AddEnemy(2175f, 2275f, 284f);
            var enemies2_18 = NewEnemiesManager(_inside_18.Platforms, enemy, pan);
            enemies2_18.AddEnemy(2430f, 2540);
            _inside_18.LoadContent(Content, enemies_18, enemies2_18, pan);
            _inside_18.ConstructTiles(setupTiles);

            var enemies_19 = NewSkeletonManager(_inside_19.Platforms, skeleton, pan);
            enemies_19.AddEnemy(810f, 910);
            enemies_19.AddEnemy(1890f, 2000);
            enemies_19.AddEnemy(558f, 658f, 285f);
            enemies_19.AddEnemy(1096f, 1196f, 284f);
            enemies_19.AddEnemy(1635f, 1735f, 285f);
            var enemies2_19 = NewEnemiesManager(_inside_19.Platforms, enemy, pan);
            enemies2_19.AddEnemy(2160f, 2270);
            _inside_19.LoadContent(Content, enemies_19, enemies2_19, pan);
            _inside_19.ConstructTiles(string.Empty);

            var enemies_20 = NewSkeletonManager(_inside_20.Platforms, skeleton, pan);
            enemies_20.AddEnemy(2160f, 2270);
            enemies_20.AddEnemy(1890f, 2000);
            enemies_20.AddEnemy(558f, 658f, 285f);
            enemies_20.AddEnemy(1096f, 1196f, 284f);
            enemies_20.AddEnemy(1635f, 1735f, 285f);
            var enemies2_20 = NewEnemiesManager(_inside_20.Platforms, enemy, pan);
            enemies2_20.AddEnemy(810f, 910);
            enemies2_20.AddEnemy(1373f, 1473f, 277f);
            enemies2_20.AddEnemy(2454f, 2554f, 278f);
            _inside_20.LoadContent(Content, enemies_20, enemies2_20, pan);
            _inside_20.ConstructTiles(string.Empty);

            // 3-1's projectile manager is built inline, with the same arguments as
            // NewEnemiesProjectileManager.
            var enemies3_21 = new Enemies(Content, "enemy-3", 4, 3, 8, 0.25f, 8, 9, 280.0f, _inside_21.Platforms, enemyProjectile, pan, 10);
            // AddEnemiesProjectile places a single enemy at x 2500 with the given flip.
            AddEnemiesProjectile(enemies3_21, SpriteEffects.FlipHorizontally);
            var enemies_21 = NewSkeletonManager(_inside_21.Platforms, skeleton, pan);
            enemies_21.AddEnemy(1068f, 1168f, 284f);
            enemies_21.AddEnemy(2056f, 2256f, 284f);
            // The second manager slot gets an empty Enemies, as in 3-2 to 3-10.
            _inside_21.LoadContent(Content, enemies_21, new Enemies(), enemies3_21, pan);
            _inside_21.ConstructTiles(string.Empty);

            // Level 3

            var enemies_22 = NewSkeletonManager(_inside_22.Platforms, skeleton, pan);
            enemies_22.AddEnemy(2056f, 2256f, 284f);
            var enemies3_22 = NewEnemiesProjectileManager(_inside_22.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_22, SpriteEffects.FlipHorizontally);
            _inside_22.LoadContent(Content, enemies_22, new Enemies(), enemies3_22, pan);
            _inside_22.ConstructTiles(string.Empty);

            var enemies_23 = NewSkeletonManager(_inside_23.Platforms, skeleton, pan);
            enemies_23.AddEnemy(1068f, 1168f, 284f);
            enemies_23.AddEnemy(2056f, 2256f, 284f);
            enemies_23.AddEnemy(766f, 866f, 285f);
            var enemies3_23 = NewEnemiesProjectileManager(_inside_23.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_23, SpriteEffects.FlipHorizontally);
            _inside_23.LoadContent(Content, enemies_23, new Enemies(), enemies3_23, pan);
            _inside_23.ConstructTiles(string.Empty);

            var enemies_24 = NewSkeletonManager(_inside_24.Platforms, skeleton, pan);
            enemies_24.AddEnemy(1068f, 1168f, 284f);
            enemies_24.AddEnemy(2056f, 2256f, 284f);
            enemies_24.AddEnemy(766f, 866f, 285f);
            var enemies3_24 = NewEnemiesProjectileManager(_inside_24.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_24, SpriteEffects.FlipHorizontally);
            _inside_24.LoadContent(Content, enemies_24, new Enemies(), enemies3_24, pan);
            _inside_24.ConstructTiles(string.Empty);

            var enemies_25 = NewSkeletonManager(_inside_25.Platforms, skeleton, pan);
            enemies_25.AddEnemy(1068f, 1168f, 284f);
            enemies_25.AddEnemy(2056f, 2256f, 284f);
            enemies_25.AddEnemy(766f, 866f, 285f);
            var enemies3_25 = NewEnemiesProjectileManager(_inside_25.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_25, SpriteEffects.FlipHorizontally);
            _inside_25.LoadContent(Content, enemies_25, new Enemies(), enemies3_25, pan);
            _inside_25.ConstructTiles(string.Empty);

            var enemies_26 = NewSkeletonManager(_inside_26.Platforms, skeleton, pan);
            enemies_26.AddEnemy(1068f, 1168f, 284f);
            enemies_26.AddEnemy(2056f, 2256f, 284f);
            enemies_26.AddEnemy(766f, 866f, 285f);
            var enemies3_26 = NewEnemiesProjectileManager(_inside_26.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_26, SpriteEffects.FlipHorizontally);
            _inside_26.LoadContent(Content, enemies_26, new Enemies(), enemies3_26, pan);
            _inside_26.ConstructTiles(string.Empty);

            var enemies_27 = NewSkeletonManager(_inside_27.Platforms, skeleton, pan);
            enemies_27.AddEnemy(1068f, 1168f, 284f);
            enemies_27.AddEnemy(2056f, 2256f, 284f);
            enemies_27.AddEnemy(766f, 866f, 285f);
            var enemies3_27 = NewEnemiesProjectileManager(_inside_27.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_27, SpriteEffects.FlipHorizontally);
            _inside_27.LoadContent(Content, enemies_27, new Enemies(), enemies3_27, pan);
            _inside_27.ConstructTiles(string.Empty);

            var enemies_28 = NewSkeletonManager(_inside_28.Platforms, skeleton, pan);
            enemies_28.AddEnemy(1068f, 1168f, 284f);
            enemies_28.AddEnemy(2056f, 2256f, 284f);
            enemies_28.AddEnemy(766f, 866f, 285f);
            var enemies3_28 = NewEnemiesProjectileManager(_inside_28.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_28, SpriteEffects.FlipHorizontally);
            _inside_28.LoadContent(Content, enemies_28, new Enemies(), enemies3_28, pan);
            _inside_28.ConstructTiles(string.Empty);

            var enemies_29 = NewSkeletonManager(_inside_29.Platforms, skeleton, pan);
            enemies_29.AddEnemy(1068f, 1168f, 284f);
            enemies_29.AddEnemy(2056f, 2256f, 284f);
            enemies_29.AddEnemy(766f, 866f, 285f);
            var enemies3_29 = NewEnemiesProjectileManager(_inside_29.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_29, SpriteEffects.FlipHorizontally);
            _inside_29.LoadContent(Content, enemies_29, new Enemies(), enemies3_29, pan);
            _inside_29.ConstructTiles(string.Empty);

            var enemies_30 = NewSkeletonManager(_inside_30.Platforms, skeleton, pan);
            enemies_30.AddEnemy(1068f, 1168f, 284f);
            enemies_30.AddEnemy(2056f, 2256f, 284f);
            enemies_30.AddEnemy(766f, 866f, 285f);
            var enemies3_30 = NewEnemiesProjectileManager(_inside_30.Platforms, enemyProjectile, pan);
            AddEnemiesProjectile(enemies3_30, SpriteEffects.FlipHorizontally);
            _inside_30.LoadContent(Content, enemies_30, new Enemies(), enemies3_30, pan);
            _inside_30.ConstructTiles(string.Empty);

            var enemies_31 = NewSkeletonManager(_inside_31.Platforms, skeleton, pan);
            enemies_31.AddEnemy(764f, 864f, 284f);
            var enemies2_31 = NewEnemiesManager(_inside_31.Platforms, enemy, pan);
            enemies2_31.AddEnemy(1044f, 1144f, 277f);
            enemies2_31.AddEnemy(1395f, 1495f, 278f);
            enemies2_31.AddEnemy(2255f, 2355f, 278f);
            // Loaded here, partway through the method, and reused by every level from 4-1 on,
            // including the generated loop, so it must stay before that loop.
            var bowArrow = Content.Load<Texture2D>("bow_arrow");
            var enemies3_31 = NewBowArrowManager(_inside_31.Platforms, bowArrow, pan);
            // Bow-arrow managers get SpriteEffects.None, whereas the projectile managers get
            // FlipHorizontally.
            AddEnemiesProjectile(enemies3_31, SpriteEffects.None);
            _inside_31.LoadContent(Content, enemies_31, enemies2_31, enemies3_31, pan);
            _inside_31.ConstructTiles(string.Empty);

            // Level 4

            var enemies_32 = NewSkeletonManager(_inside_32.Platforms, skeleton, pan);
            enemies_32.AddEnemy(766f, 866f, 285f);
            enemies_32.AddEnemy(1278f, 1378f, 191f);
            enemies_32.AddEnemy(2040f, 2140f, 246f);
            enemies_32.AddEnemy(2241f, 2341f, 284f);
            var enemies2_32 = NewEnemiesManager(_inside_32.Platforms, enemy, pan);
            enemies2_32.AddEnemy(1893f, 1993f, 222f);
            enemies2_32.AddEnemy(1708f, 1808f, 233f);
            var enemies3_32 = NewBowArrowManager(_inside_32.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_32, SpriteEffects.None);
            _inside_32.LoadContent(Content, enemies_32, enemies2_32, enemies3_32, pan);
            _inside_32.ConstructTiles(string.Empty);

            var enemies_33 = NewSkeletonManager(_inside_33.Platforms, skeleton, pan);
            enemies_33.AddEnemy(766f, 866f, 285f);
            enemies_33.AddEnemy(2040f, 2140f, 246f);
            enemies_33.AddEnemy(2241f, 2341f, 284f);
            var enemies2_33 = NewEnemiesManager(_inside_33.Platforms, enemy, pan);
            enemies2_33.AddEnemy(1071f, 1471f, 276f);
            enemies2_33.AddEnemy(1896f, 1996f, 221f);
            var enemies3_33 = NewBowArrowManager(_inside_33.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_33, SpriteEffects.None);
            _inside_33.LoadContent(Content, enemies_33, enemies2_33, enemies3_33, pan);
            _inside_33.ConstructTiles(string.Empty);

            var enemies_34 = NewSkeletonManager(_inside_34.Platforms, skeleton, pan);
            enemies_34.AddEnemy(1708f, 1808f, 239f);
            enemies_34.AddEnemy(1891f, 1991f, 229f);
            enemies_34.AddEnemy(2036f, 2136f, 245f);
            var enemies2_34 = NewEnemiesManager(_inside_34.Platforms, enemy, pan);
            enemies2_34.AddEnemy(1285f, 1385f, 184f);
            var enemies3_34 = NewBowArrowManager(_inside_34.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_34, SpriteEffects.None);
            // In 4-4 and 4-5, Key is set on the only bow-arrow enemy in the manager, the one at x
            // 2500.
            enemies3_34.Sprites.First().Key = true;
            _inside_34.LoadContent(Content, enemies_34, enemies2_34, enemies3_34, pan);
            _inside_34.ConstructTiles(string.Empty);

            var enemies_35 = NewSkeletonManager(_inside_35.Platforms, skeleton, pan);
            enemies_35.AddEnemy(764f, 864f, 284f);
            var enemies2_35 = NewEnemiesManager(_inside_35.Platforms, enemy, pan);
            enemies2_35.AddEnemy(1228f, 1428f, 278f);
            enemies2_35.AddEnemy(1895f, 1995f, 222f);
            enemies2_35.AddEnemy(2199f, 2399f, 277f);
            var enemies3_35 = NewBowArrowManager(_inside_35.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_35, SpriteEffects.None);
            enemies3_35.Sprites.First().Key = true;
            _inside_35.LoadContent(Content, enemies_35, enemies2_35, enemies3_35, pan);
            _inside_35.ConstructTiles(string.Empty);

            var enemies2_36 = NewEnemiesManager(_inside_36.Platforms, enemy, pan);
            enemies2_36.AddEnemy(1280f, 1380f, 185f);
            enemies2_36.AddEnemy(1712f, 1812f, 233f);
            enemies2_36.AddEnemy(1891f, 1991f, 222f);
            var enemies3_36 = NewBowArrowManager(_inside_36.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_36, SpriteEffects.None);
            // 4-6 has no skeletons; an empty manager fills that slot.
            _inside_36.LoadContent(Content, new Enemies(), enemies2_36, enemies3_36, pan);
            _inside_36.ConstructTiles(string.Empty);

            var enemies_37 = NewSkeletonManager(_inside_37.Platforms, skeleton, pan);
            enemies_37.AddEnemy(767f, 867f, 284f);
            enemies_37.AddEnemy(1067f, 1167f, 284f);
            enemies_37.AddEnemy(1647f, 1747f, 284f);
            enemies_37.AddEnemy(1893f, 1993f, 230f);
            var enemies3_37 = NewBowArrowManager(_inside_37.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_37, SpriteEffects.None);
            _inside_37.LoadContent(Content, enemies_37, new Enemies(), enemies3_37, pan);
            _inside_37.ConstructTiles(string.Empty);

            var enemies_38 = NewSkeletonManager(_inside_38.Platforms, skeleton, pan);
            enemies_38.AddEnemy(1281f, 1381f, 190f);
            enemies_38.AddEnemy(1713f, 1813f, 240f);
            enemies_38.AddEnemy(1886f, 1986f, 229f);
            enemies_38.AddEnemy(2038f, 2138f, 245f);
            var enemies3_38 = NewBowArrowManager(_inside_38.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_38, SpriteEffects.None);
            _inside_38.LoadContent(Content, enemies_38, new Enemies(), enemies3_38, pan);
            _inside_38.ConstructTiles(string.Empty);

            var enemies_39 = NewSkeletonManager(_inside_39.Platforms, skeleton, pan);
            enemies_39.AddEnemy(765f, 865f, 284f);
            enemies_39.AddEnemy(1024f, 1324f, 285f);
            enemies_39.AddEnemy(1644f, 1744f, 285f);
            enemies_39.AddEnemy(2204f, 2404f, 285f);
            enemies_39.AddEnemy(1881f, 1981f, 227f);
            var enemies3_39 = NewBowArrowManager(_inside_39.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_39, SpriteEffects.None);
            _inside_39.LoadContent(Content, enemies_39, new Enemies(), enemies3_39, pan);
            _inside_39.ConstructTiles(string.Empty);

            var enemies_40 = NewSkeletonManager(_inside_40.Platforms, skeleton, pan);
            enemies_40.AddEnemy(1273f, 1373f, 189f);
            var enemies2_40 = NewEnemiesManager(_inside_40.Platforms, enemy, pan);
            enemies2_40.AddEnemy(1713f, 1813f, 233f);
            enemies2_40.AddEnemy(1894f, 1994f, 222f);
            var enemies3_40 = NewBowArrowManager(_inside_40.Platforms, bowArrow, pan);
            AddEnemiesProjectile(enemies3_40, SpriteEffects.None);
            _inside_40.LoadContent(Content, enemies_40, enemies2_40, enemies3_40, pan);
            _inside_40.ConstructTiles(string.Empty);

            // Level 5

            _inside_41.LoadContent(Content, new Enemies());
            // Levels 5-1 to 5-10 get only an empty manager here. Their other set-up is the Reset,
            // warp tile and gold calls in LoadObjects.
            _inside_42.LoadContent(Content, new Enemies());
            _inside_43.LoadContent(Content, new Enemies());
            _inside_44.LoadContent(Content, new Enemies());
            _inside_45.LoadContent(Content, new Enemies());
            _inside_46.LoadContent(Content, new Enemies());
            _inside_47.LoadContent(Content, new Enemies());
            _inside_48.LoadContent(Content, new Enemies());
            _inside_49.LoadContent(Content, new Enemies());
            _inside_50.LoadContent(Content, new Enemies());

            _inside_a = new Inside[50];
            // Each pass builds one generated level and four managers, one per enemy kind, each
            // holding a single enemy. The i % 16 tests below choose which managers the level
            // receives, and the unused ones are dropped. The 16-step cycle runs three times over i
            // = 0 to 47, then restarts for i = 48 and 49.
            for (int i = 0; i < 50; i++)
            {
                _inside_a[i] = new Inside(this, GraphicsDevice, Color.LightSteelBlue, _gameover, new Color(11, 71, 87), key);
                var skeletons = NewSkeletonManager(_inside_a[i].Platforms, skeleton, pan);
                skeletons.AddEnemy(1700, 2000);

                var enemies2_a = NewEnemiesManager(_inside_a[i].Platforms, enemy, pan);
                enemies2_a.AddEnemy(2100, 2400);

                var enemiesProjectiles = NewEnemiesProjectileManager(_inside_a[i].Platforms, enemyProjectile, pan);
                enemiesProjectiles.AddEnemy(1400f, SpriteEffects.FlipHorizontally);

                var bowArrows = NewBowArrowManager(_inside_a[i].Platforms, bowArrow, pan);
                bowArrows.AddEnemy(900f, SpriteEffects.None);

                // Residues 0, 1, 3, 6, 7, 8, 10, 12, 14 and 15 also call EnableFallingRocks;
                // residues 2, 4, 5, 9, 11 and 13 do not.
                if (i % 16 == 0)
                {
                    _inside_a[i].LoadContent(Content, new Enemies(), new Enemies(), new Enemies(), bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                }

                if (i % 16 == 1)
                {
                    // i = 49 is Level 10-10, the last level before the outside scene, and it gets
                    // only an empty manager.
                    if (i == 49)
                    {
                        _inside_a[i].LoadContent(Content, new Enemies());
                    }
                    else
                    {
                        _inside_a[i].LoadContent(Content, new Enemies(), new Enemies(), enemiesProjectiles, bowArrows, pan);
                    }
                    _inside_a[i].EnableFallingRocks();
                }

                if (i % 16 == 2)
                {
                    _inside_a[i].LoadContent(Content, new Enemies(), enemies2_a, enemiesProjectiles, bowArrows, pan);
                }

                if (i % 16 == 3)
                {
                    _inside_a[i].LoadContent(Content, skeletons, enemies2_a, enemiesProjectiles, bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                }

                if (i % 16 == 4)
                {
                    _inside_a[i].LoadContent(Content, skeletons, new Enemies(), enemiesProjectiles, bowArrows, pan);
                }

                if (i % 16 == 5)
                {
                    _inside_a[i].LoadContent(Content, skeletons, enemies2_a, new Enemies(), bowArrows, pan);
                }
                
                if (i % 16 == 6)
                {
                    _inside_a[i].LoadContent(Content, skeletons, new Enemies(), new Enemies(), bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                }
                
                if (i % 16 == 7)
                {
                    _inside_a[i].LoadContent(Content, new Enemies(), enemies2_a, new Enemies(), bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                }

                if (i % 16 == 8)
                {
                    _inside_a[i].LoadContent(Content, new Enemies(), new Enemies(), new Enemies(), bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                }

                if (i % 16 == 9)
                {
                    _inside_a[i].LoadContent(Content, new Enemies(), new Enemies(), enemiesProjectiles, bowArrows, pan);
                }

                if (i % 16 == 10)
                {
                    _inside_a[i].LoadContent(Content, new Enemies(), enemies2_a, enemiesProjectiles, bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                    // Runs after LoadContent and reaches the manager through the scene's
                    // EnemiesProjectile property. It sets Key on that manager's first sprite in
                    // levels i = 10, 26 and 42, which are named 7-1, 8-7 and 10-3.
                    _inside_a[i].EnemiesProjectile.Sprites.First().Key = true;
                }

                if (i % 16 == 11)
                {
                    _inside_a[i].LoadContent(Content, skeletons, enemies2_a, enemiesProjectiles, bowArrows, pan);
                }

                if (i % 16 == 12)
                {
                    _inside_a[i].LoadContent(Content, skeletons, new Enemies(), enemiesProjectiles, bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                }

                if (i % 16 == 13)
                {
                    _inside_a[i].LoadContent(Content, skeletons, enemies2_a, new Enemies(), bowArrows, pan);
                }

                if (i % 16 == 14)
                {
                    _inside_a[i].LoadContent(Content, skeletons, new Enemies(), new Enemies(), bowArrows, pan);
                    _inside_a[i].EnableFallingRocks();
                }

                if (i % 16 == 15)
                {
                    // i = 47 (Level 10-8) is treated like i = 49 and gets one empty manager,
                    // though it still gets falling rocks.
                    if (i == 47)
                    {
                        _inside_a[i].LoadContent(Content, new Enemies());
                    } 
                    else 
                    {
                        _inside_a[i].LoadContent(Content, new Enemies(), enemies2_a, new Enemies(), bowArrows, pan);
                    }
                    _inside_a[i].EnableFallingRocks();
                }

                _inside_a[i].ConstructTiles(string.Empty);

                // Every generated level has its TorchNoFire disabled.
                _inside_a[i].TorchNoFire.Enable = false;
            }
            // Title shortcut into Level 7-1 (i = 10). The next shortcut, i = 30, is Level 9-1.
            _title.ThirdScene = _inside_a[10];
            _title.FourthScene = _inside_a[30];

            // Linking needs all 100 levels, including _inside_a, so it only runs at this point.
            SetNextScenes();
            // These decorations go only into levels 1-1 and 1-2.
            SetCandleTables();
            SetBookFrameTables();
            SetVent();

            _outside_2.LoadContent(Content, "outside-2");

            // Objects are placed after linking and decorations. This step also chooses the random
            // gold and torch positions.
            LoadObjects();

            // Yes and no hit areas on the exit screen, both 70 by 80 at y 210.
            Rectangle yesButton = new Rectangle(280, 210, 70, 80);
            Rectangle noButton = new Rectangle(465, 210, 70, 80);
            // The pages are built here because they borrow _inside's font and outline texture,
            // which are read only after _inside.LoadContent has run.
            _exitConfirmation = new ExitConfirmation(Content.Load<Texture2D>("exit_confirm"),
                                noButton, // exit_confirm sprite x = 465, y = 210, w = 70, h=80
                                _inside.OutlineTexture2D, _inside.DefaultSpriteFont, yesButton, noButton, this);
            _showControls = new ShowScreen(Content.Load<Texture2D>("xbox_controller"), this);
            var powerGlove = Content.Load<Texture2D>("powergloves");
            var matches = Content.Load<Texture2D>("matches");
            var lightboots = Content.Load<Texture2D>("lightboots");
            _showEquipment = new ShowScreen(Content.Load<Texture2D>("equipment_screen"), this, _inside.DefaultSpriteFont,
                powerGlove, // equipment power gloves image
                matches, // equipment matches image
                lightboots, // equipment lightboots image
                key);
            // The shop takes the same font and item textures as the equipment page.
            _showShop = new ShowScreen(Content.Load<Texture2D>("shop_screen"), this, _inside.DefaultSpriteFont, powerGlove, matches, lightboots, key);
            // This tiles sprite only supplies the texture passed to the warp scene.
            var sprite = new Sprite(Content, "tiles", 1f);
            var fog = Content.Load<Texture2D>("fog");
            var ghost = Content.Load<Texture2D>("ghost");
            var torch = Content.Load<Texture2D>("torch");
            var gold = Content.Load<Texture2D>("gold");
            _pressStartForControls = Content.Load<Texture2D>("press_start_for_controls");
            // Assigns the same Tiles object, so the game over, warp and outside scenes all work on
            // 1-1's tiles.
            _gameover.Tiles = _inside.Tiles;
            var damage = Content.Load<SoundEffect>("damage");
            // The warp scene is assembled from 1-1's font, PCSprite, Pickup, OnGround, Attack and
            // Axe, plus the fog, ghost, torch, gold, key and damage assets loaded here.
            _warp = new Warp(sprite.Texture2D, _inside.DefaultSpriteFont, fog, _inside.PCSprite, 
                ghost,
                key,
                Color.White, true, this, torch, gold, _gameover, pan, _inside.Pickup, _inside.OnGround,
                _inside.Attack, _inside.Axe, damage);
            // The same edge objects that ResetDefault gives the level 2 scenes, plus one more
            // horizontal row at 390.
            _warp.AddObjectsHorizontal(1f, 50, 195, 2945, 155);
            _warp.AddObjectsHorizontal(1f, 0, 195, 2945, 155);
            _warp.AddObjectsHorizontal(1f, 390, 195, 2945, 155);
            _warp.AddObjectsVertical(1f, 40, 0, 390, 120);
            _warp.AddObjectsVertical(1f, 2830, 0, 390, 120);
            // Shares 1-1's tile object, so the AddWarpTile call below edits that shared object.
            _warp.Tiles = _inside.Tiles;
            // Reset comes before SetWarpScenes and before the warp scene's own LoadContent.
            _warp.Reset(true);
            _warpMusic = Content.Load<Song>("warp");
            // Needs both _warp and _warpMusic, so it has to follow their creation.
            SetWarpScenes();
            _warp.LoadContent(Content);
            // Puts a warp tile at (155, 305) in the warp scene itself.
            AddWarpTile(_warp, 155, 305);
            
            _outside.Tiles = _inside.Tiles;
            
            // The studios scene is shown first. This direct assignment skips SetScene, whose
            // redirect only affects 4-1 anyway.
            _scene = _studios;

            // Level 1-1 and the title both get the storyline, and the title also gets level 1-1.
            _inside.Storyline = _storyline;
            _title.Storyline = _storyline;
            _title.Inside = _inside;
        }

        /// <summary>
        /// Gives every level, fixed and generated, the same warp scene and music. The scenes, _warp
        /// and _warpMusic must all exist before this runs.
        /// </summary>
        private void SetWarpScenes()
        {
            // level 1-1
            _inside.SetWarpScene(_warp, _warpMusic);
            _inside_2.SetWarpScene(_warp, _warpMusic); // level 1-2
            _inside_3.SetWarpScene(_warp, _warpMusic); // level 1-3
            _inside_4.SetWarpScene(_warp, _warpMusic); // level 1-4
            _inside_5.SetWarpScene(_warp, _warpMusic); // level 1-5
            _inside_6.SetWarpScene(_warp, _warpMusic); // level 1-6
            _inside_7.SetWarpScene(_warp, _warpMusic); // level 1-7
            _inside_8.SetWarpScene(_warp, _warpMusic); // level 1-8
            _inside_9.SetWarpScene(_warp, _warpMusic); // level 1-9
            _inside_10.SetWarpScene(_warp, _warpMusic); // level 1-10
            // level 2-1
            _inside_11.SetWarpScene(_warp, _warpMusic);
            _inside_12.SetWarpScene(_warp, _warpMusic); // level 2-2
            _inside_13.SetWarpScene(_warp, _warpMusic); // level 2-3
            _inside_14.SetWarpScene(_warp, _warpMusic); // level 2-4
            _inside_15.SetWarpScene(_warp, _warpMusic); // level 2-5
            _inside_16.SetWarpScene(_warp, _warpMusic); // level 2-6
            _inside_17.SetWarpScene(_warp, _warpMusic); // level 2-7
            _inside_18.SetWarpScene(_warp, _warpMusic); // level 2-8
            _inside_19.SetWarpScene(_warp, _warpMusic); // level 2-9
            _inside_20.SetWarpScene(_warp, _warpMusic); // level 2-10
            // level 3-1
            _inside_21.SetWarpScene(_warp, _warpMusic);
            _inside_22.SetWarpScene(_warp, _warpMusic); // level 3-2
            _inside_23.SetWarpScene(_warp, _warpMusic); // level 3-3
            _inside_24.SetWarpScene(_warp, _warpMusic); // level 3-4
            _inside_25.SetWarpScene(_warp, _warpMusic); // level 3-5
            _inside_26.SetWarpScene(_warp, _warpMusic); // level 3-6
            _inside_27.SetWarpScene(_warp, _warpMusic); // level 3-7
            _inside_28.SetWarpScene(_warp, _warpMusic); // level 3-8
            _inside_29.SetWarpScene(_warp, _warpMusic); // level 3-9
            _inside_30.SetWarpScene(_warp, _warpMusic); // level 3-10
            // level 4-1
            _inside_31.SetWarpScene(_warp, _warpMusic);
            _inside_32.SetWarpScene(_warp, _warpMusic); // level 4-2
            _inside_33.SetWarpScene(_warp, _warpMusic); // level 4-3
            _inside_34.SetWarpScene(_warp, _warpMusic); // level 4-4
            _inside_35.SetWarpScene(_warp, _warpMusic); // level 4-5
            _inside_36.SetWarpScene(_warp, _warpMusic); // level 4-6
            _inside_37.SetWarpScene(_warp, _warpMusic); // level 4-7
            _inside_38.SetWarpScene(_warp, _warpMusic); // level 4-8
            _inside_39.SetWarpScene(_warp, _warpMusic); // level 4-9
            _inside_40.SetWarpScene(_warp, _warpMusic); // level 4-10
            // level 5-1
            _inside_41.SetWarpScene(_warp, _warpMusic);
            _inside_42.SetWarpScene(_warp, _warpMusic); // level 5-2
            _inside_43.SetWarpScene(_warp, _warpMusic); // level 5-3
            _inside_44.SetWarpScene(_warp, _warpMusic); // level 5-4
            _inside_45.SetWarpScene(_warp, _warpMusic); // level 5-5
            _inside_46.SetWarpScene(_warp, _warpMusic); // level 5-6
            _inside_47.SetWarpScene(_warp, _warpMusic); // level 5-7
            _inside_48.SetWarpScene(_warp, _warpMusic); // level 5-8
            _inside_49.SetWarpScene(_warp, _warpMusic); // level 5-9
            _inside_50.SetWarpScene(_warp, _warpMusic); // level 5-10
            // level 6-1
            for (int i = 0; i < _inside_a.Length; i++)
            {
                // The generated levels share the warp scene as well.
                _inside_a[i].SetWarpScene(_warp, _warpMusic);
            }
        }

        /// <summary>
        /// Adds one enemy at x 2500 with the given flip. It is used once per level, for projectile
        /// and bow-arrow managers.
        /// </summary>
        private void AddEnemiesProjectile(Enemies enemies, SpriteEffects spriteEffects)
        {
            
            enemies.AddEnemy(2500f, spriteEffects);
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so the gold x lands between 1000 and 1999, at y
        /// 370.
        /// </summary>
        private void SetGoldPosition(Inside inside)
        {
            inside.Gold.SetObtainPosition(_random.Next(1000, 2000), 370f);
        }

        /// <summary>
        /// Uses the same x range for TorchNoFire, at y 300. Only ten levels call it.
        /// </summary>
        private void SetTorchPosition(Inside inside)
        {
            inside.TorchNoFire.SetObtainPosition(_random.Next(1000, 2000), 300f);
        }

        /// <summary>
        /// Skeleton manager with this class's standard arguments; the caller supplies the level's
        /// platforms.
        /// </summary>
        private Enemies NewSkeletonManager(List<Sprite> platforms, Texture2D skeleton, SoundEffect pan)
        {
            return new Enemies(Content, "skeleton", 4, 2, 6, 0.5f, 6, 7, 284.0f, platforms, skeleton, pan);
        }

        /// <summary>
        /// Enemy-type manager, built the same way as the skeleton helper but with the enemy-type
        /// numbers.
        /// </summary>
        private Enemies NewEnemiesManager(List<Sprite> platforms, Texture2D enemy, SoundEffect pan)
        {
            return new Enemies(Content, "enemy", 4, 2, 5, 0.5f, 5, 6, 275.0f, platforms, enemy, pan);
        }

        /// <summary>
        /// Projectile manager. The trailing 10 is an extra argument that only projectile and
        /// bow-arrow managers pass.
        /// </summary>
        private Enemies NewEnemiesProjectileManager(List<Sprite> platforms, Texture2D enemyProjectile, SoundEffect pan)
        {
            return new Enemies(Content, "enemy-3", 4, 3, 8, 0.25f, 8, 9, 280.0f, platforms, enemyProjectile, pan, 10);
        }

        /// <summary>
        /// Bow-arrow manager. The asset name is bow_arrow, the texture comes from the caller, and
        /// it passes 4 and false as trailing arguments.
        /// </summary>
        private Enemies NewBowArrowManager(List<Sprite> platforms, Texture2D enemyProjectile, SoundEffect pan)
        {
            return new Enemies(Content, "bow_arrow", 4, 2, 4, 0.18f, 5, 6, 287f, platforms, enemyProjectile, pan, 4, false);
        }

        /// <summary>
        /// Adds one warp tile. It resets the tile picker, steps NextTile six times, moves the
        /// cursor to (x, y), adds the tile, then resets again so the next user of this Tiles object
        /// starts from the reset state. Scenes that share a Tiles object share the tiles added
        /// here.
        /// </summary>
        private void AddWarpTile(IScene scene, int x, int y)
        {
            scene.Tiles.Reset();
            // The warp tile is whatever sits six NextTile steps after Reset, so changing the tile
            // order changes which tile is placed.
            for (int i = 0; i < 6; i++)
            {
                scene.Tiles.NextTile();
            }
            scene.Tiles.Position.X = x;
            scene.Tiles.Position.Y = y;
            scene.Tiles.AddTile();
            scene.Tiles.Reset();
        }

        /// <summary>
        /// Lays out objects per level. Levels 1-1 to 1-10 use Reset(true) with hand-placed objects,
        /// block tiles and warp tiles. Levels 2-1 to 2-10 use ResetDefault. Later levels, generated
        /// ones included, call Reset with a number from 21 to 100. The random gold and torch
        /// positions are set near the end.
        /// </summary>
        private void LoadObjects()
        {
            //Level 1
            _inside.Reset(true);
            //Jump from scene
            _inside.AddObjectsHorizontal(600, 360, 155);
            // AddObjectsHorizontal takes three numbers here; ResetDefault uses a five-number form.
            _inside.AddObjectsHorizontal(740, 340, 155);
            _inside.AddObjectsHorizontal(1650, 360, 155);
            _inside.AddObjectsHorizontal(2070, 360, 155);

            // AddBlockTile takes a position and a flag. Levels 1-1, 1-3 and 1-5 get three block
            // tiles each.
            _inside.AddBlockTile(1650, 290, false);
            _inside.AddBlockTile(1350, 340, true);
            _inside.AddBlockTile(1180, 390, false);

            // In level 1, warp tiles go into 1-1, 1-3, 1-5 and 1-10.
            AddWarpTile(_inside, 1530, 310);
            // Gold is marked as obtained in 1-1 and 1-3.
            _inside.Gold.Obtained = true;

            _inside_2.Reset(true);
            //Jump from scene
            _inside_2.AddObjectsHorizontal(570, 360, 155);
            _inside_2.AddObjectsHorizontal(710, 340, 155);
            _inside_2.AddObjectsHorizontal(860, 340, 155);
            _inside_2.AddObjectsHorizontal(980, 360, 155);
            _inside_2.AddObjectsHorizontal(1840, 360, 155);

            // In level 1, falling rocks are enabled in 1-2, 1-3, 1-4, 1-6 and 1-8.
            _inside_2.EnableFallingRocks();

            _inside_3.Reset(true);
            //Jump from scene
            _inside_3.AddObjectsHorizontal(570, 360, 155);
            _inside_3.AddObjectsHorizontal(950, 360, 155);
            _inside_3.AddObjectsHorizontal(1390, 360, 155);
            _inside_3.AddObjectsHorizontal(2000, 360, 155);
            _inside_3.AddObjectsHorizontal(2500, 340, 155);

            _inside_3.AddBlockTile(1390, 370, true);
            _inside_3.AddBlockTile(1550, 340, true);
            _inside_3.AddBlockTile(1840, 290, false);

            AddWarpTile(_inside_3, 1730, 310);
            _inside_3.Gold.Obtained = true;
            
            _inside_3.EnableFallingRocks();

            _inside_4.Reset(true);
            //Jump from scene
            _inside_4.AddObjectsHorizontal(630, 360, 155);
            _inside_4.AddObjectsHorizontal(770, 350, 155);
            _inside_4.AddObjectsHorizontal(1050, 340, 155);
            _inside_4.AddObjectsHorizontal(1660, 360, 155);
            _inside_4.AddObjectsHorizontal(2540, 360, 155);

            _inside_4.EnableFallingRocks();

            _inside_5.Reset(true);
            //Jump from scene
            _inside_5.AddObjectsHorizontal(710, 340, 155);
            _inside_5.AddObjectsHorizontal(860, 335, 155);
            _inside_5.AddObjectsHorizontal(980, 360, 155);
            _inside_5.AddObjectsHorizontal(2000, 360, 155);

            _inside_5.AddBlockTile(2000, 290, false);
            _inside_5.AddBlockTile(1550, 340, false);
            _inside_5.AddBlockTile(1710, 320, true);

            AddWarpTile(_inside_5, 1880, 310);

            _inside_6.Reset(true);
            //Jump from scene
            _inside_6.AddObjectsHorizontal(710, 340, 155);
            _inside_6.AddObjectsHorizontal(860, 330, 155);
            _inside_6.AddObjectsHorizontal(980, 340, 155);
            _inside_6.AddObjectsHorizontal(2000, 350, 155);

            _inside_6.EnableFallingRocks();

            _inside_7.Reset(true);
            //Jump from scene
            _inside_7.AddObjectsHorizontal(570, 340, 155);
            _inside_7.AddObjectsHorizontal(710, 330, 155);
            _inside_7.AddObjectsHorizontal(860, 330, 155);
            _inside_7.AddObjectsHorizontal(980, 330, 155);
            _inside_7.AddObjectsHorizontal(2000, 340, 155);

            _inside_8.Reset(true);
            //Jump from scene
            _inside_8.AddObjectsHorizontal(570, 360, 155);
            _inside_8.AddObjectsHorizontal(710, 350, 155);
            _inside_8.AddObjectsHorizontal(860, 330, 155);
            _inside_8.AddObjectsHorizontal(980, 360, 155);
            _inside_8.AddObjectsHorizontal(2000, 360, 155);

            _inside_8.EnableFallingRocks();

            _inside_9.Reset(true);
            //Jump from scene
            _inside_9.AddObjectsHorizontal(570, 360, 155);
            _inside_9.AddObjectsHorizontal(710, 350, 155);
            _inside_9.AddObjectsHorizontal(860, 340, 155);
            _inside_9.AddObjectsHorizontal(980, 340, 155);
            _inside_9.AddObjectsHorizontal(2000, 350, 155);

            _inside_10.Reset(true);
            //Jump from scene
            _inside_10.AddObjectsHorizontal(570, 360, 155);
            _inside_10.AddObjectsHorizontal(710, 330, 155);
            _inside_10.AddObjectsHorizontal(860, 340, 155);
            _inside_10.AddObjectsHorizontal(980, 340, 155);
            _inside_10.AddObjectsHorizontal(2000, 350, 155);
            
            AddWarpTile(_inside_10, 370, 310);
            
            // Level 2
            ResetDefault(_inside_11);

            // 2-1, 2-3 and 2-5 place gold at (1110, 200). Only 2-1 and 2-8 get warp tiles.
            _inside_11.Gold.SetObtainPosition(1110f, 200f);
            AddWarpTile(_inside_11, 150, 250);

            ResetDefault(_inside_12);

            ResetDefault(_inside_13);
            _inside_13.Gold.SetObtainPosition(1110f, 200f);

            ResetDefault(_inside_14);

            _inside_15.Gold.SetObtainPosition(1110f, 200f);
            ResetDefault(_inside_15);

            ResetDefault(_inside_16);

            ResetDefault(_inside_17);

            ResetDefault(_inside_18);
            AddWarpTile(_inside_18, 370, 310);

            ResetDefault(_inside_19);

            ResetDefault(_inside_20);

            // Level 3
            _inside_21.Reset(21);
            // From here, Reset takes the level's number, starting at 21, which matches the field
            // suffix.
            AddWarpTile(_inside_21, 180, 278);

            _inside_22.Reset(22);
            _inside_22.EnableFallingRocks();

            _inside_23.Reset(23);

            _inside_24.Reset(24);

            _inside_25.Reset(25);

            _inside_26.Reset(26);
            AddWarpTile(_inside_26, 180, 278);

            _inside_27.Reset(27);
            _inside_27.EnableFallingRocks();

            _inside_28.Reset(28);

            _inside_29.Reset(29);
            AddWarpTile(_inside_29, 180, 278);

            _inside_30.Reset(30);

            // Level 4
            _inside_31.Reset(31);
            AddWarpTile(_inside_31, 180, 278);

            _inside_32.Reset(32);
            _inside_32.EnableFallingRocks();

            _inside_33.Reset(33);

            _inside_34.Reset(34);
            // 4-4's warp tile sits at x 1600. Every other warp tile from 3-1 to 4-10 uses (180,
            // 278).
            AddWarpTile(_inside_34, 1600, 278);

            _inside_35.Reset(35);

            _inside_36.Reset(36);
            AddWarpTile(_inside_36, 180, 278);

            _inside_37.Reset(37);

            _inside_38.Reset(38);
            AddWarpTile(_inside_38, 180, 278);
            _inside_38.EnableFallingRocks();

            _inside_39.Reset(39);

            _inside_40.Reset(40);
            AddWarpTile(_inside_40, 180, 278);

            // Level 5
            _inside_41.Reset(41);
            // In level 5, warp tiles go into 5-1, 5-3, 5-6 and 5-8, all at y 250.
            AddWarpTile(_inside_41, 1182, 250);

            _inside_42.Reset(42);

            _inside_43.Reset(43);
            AddWarpTile(_inside_43, 1150, 250);

            _inside_44.Reset(44);

            _inside_45.Reset(45);

            _inside_46.Reset(46);
            AddWarpTile(_inside_46, 500, 250);

            _inside_47.Reset(47);

            _inside_48.Reset(48);
            AddWarpTile(_inside_48, 500, 250);

            _inside_49.Reset(49);

            _inside_50.Reset(50);

            // Levels 3-1 to 5-10 all get random gold, and ten of them also get a random torch.
            SetGoldPosition(_inside_21);
            SetTorchPosition(_inside_21);

            SetGoldPosition(_inside_22);
            SetTorchPosition(_inside_22);

            SetGoldPosition(_inside_23);

            SetGoldPosition(_inside_24);
            SetTorchPosition(_inside_24);

            SetGoldPosition(_inside_25);

            SetGoldPosition(_inside_26);
            SetTorchPosition(_inside_26);

            SetGoldPosition(_inside_27);
            SetTorchPosition(_inside_27);

            SetGoldPosition(_inside_28);

            SetGoldPosition(_inside_29);

            SetGoldPosition(_inside_30);

            SetGoldPosition(_inside_31);

            SetGoldPosition(_inside_32);
            SetTorchPosition(_inside_32);

            SetGoldPosition(_inside_33);

            SetGoldPosition(_inside_34);

            SetGoldPosition(_inside_35);

            SetGoldPosition(_inside_36);
            SetTorchPosition(_inside_36);

            SetGoldPosition(_inside_37);

            SetGoldPosition(_inside_38);

            SetGoldPosition(_inside_39);
            SetTorchPosition(_inside_39);

            SetGoldPosition(_inside_40);

            SetGoldPosition(_inside_41);

            SetGoldPosition(_inside_42);

            SetGoldPosition(_inside_43);
            SetTorchPosition(_inside_43);

            SetGoldPosition(_inside_44);

            SetGoldPosition(_inside_45);

            SetGoldPosition(_inside_46);

            SetGoldPosition(_inside_47);

            SetGoldPosition(_inside_48);
            SetTorchPosition(_inside_48);

            SetGoldPosition(_inside_49);

            SetGoldPosition(_inside_50);

            // Level 6
            for (int i = 0; i < 50; i++)
            {
                // The numbering continues, so generated level i is reset with i + 51, ending at
                // 100.
                _inside_a[i].Reset(i + 51);
                // Every third generated level (i = 0, 3, ..., 48, seventeen in all) gets a warp
                // tile at (180, 278).
                if (i % 3 == 0)
                {
                    AddWarpTile(_inside_a[i], 180, 278);
                }
            }
        }

        /// <summary>
        /// Level 2 layout. It calls Reset(false), adds one tile at (300, 390) through the level's
        /// Tiles, then adds two horizontal and two vertical edge-object rows. The warp scene uses
        /// the same edge rows.
        /// </summary>
        private void ResetDefault(Inside inside)
        {
            // Used to jump between scenes
            inside.Reset(false);

            // Used for jump between scenes
            inside.Tiles.Position.X = 300f;
            inside.Tiles.Position.Y = 390f;
            inside.Tiles.AddTile();

            inside.AddObjectsHorizontal(1f, 50, 195, 2945, 155);
            inside.AddObjectsHorizontal(1f, 0, 195, 2945, 155);
            inside.AddObjectsVertical(1f, 40, 0, 390, 120);
            inside.AddObjectsVertical(1f, 2830, 0, 390, 120);
        }

        /// <summary>
        /// Empty; no content is released here.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        // Add platforms
        private void AddPlatformScene()
        {
            // Adds a platform 20 pixels to the right of the control sprite's right edge, at y 300.
            // With X 100 and a source width of 40, it lands at x 160. It always uses 1-1's
            // platform texture, whatever the current scene.
            _scene.Platforms.Add(new Sprite(_inside.Platform.Texture2D, 1f, (int)_scene.ControlSprite.Position.X +
                                            _scene.ControlSprite.SourceRectangle.Width + 20, 300));
        }

        /// <summary>
        /// Live tile editor. Holding the right stick in enters edit mode and snaps the tile cursor
        /// to the control sprite; letting go leaves edit mode. While editing, the D-pad moves the
        /// cursor, the left stick's X picks the previous or next tile, and clicking the left stick
        /// adds a tile and writes matching C# lines to the debug output. KeyReleased allows one
        /// pick or add until the stick is centred and its button released.
        /// </summary>
        private void LevelEdit()
        {
            // rotate between the objects
            if (GamePad.GetState(PlayerIndex).Buttons.RightStick == ButtonState.Pressed && !_scene.LevelEdit)
            {
                _scene.LevelEdit = true;
                // Done only on the update that enters edit mode, so later D-pad moves are not
                // snapped back each frame.
                _scene.Tiles.Position = _scene.ControlSprite.Position;
            }

            if (GamePad.GetState(PlayerIndex).Buttons.RightStick == ButtonState.Released && _scene.LevelEdit)
            {
                _scene.LevelEdit = false;
            }

            if (_scene.LevelEdit)
            {
                if (GamePad.GetState(PlayerIndex).DPad.Left == ButtonState.Pressed)
                {
                    // Moves 10 pixels on every update while the button is held, so the cursor
                    // speed follows the update rate.
                    _scene.Tiles.Position.X -= 10;
                }

                if (GamePad.GetState(PlayerIndex).DPad.Right == ButtonState.Pressed)
                {
                    _scene.Tiles.Position.X += 10;
                }

                if (GamePad.GetState(PlayerIndex).DPad.Up == ButtonState.Pressed)
                {
                    _scene.Tiles.Position.Y -= 10;
                }

                if (GamePad.GetState(PlayerIndex).DPad.Down == ButtonState.Pressed)
                {
                    _scene.Tiles.Position.Y += 10;
                }

                if (_scene.Tiles.KeyReleased)
                {
                    // The 0.25 threshold ignores small stick drift.
                    if (GamePad.GetState(PlayerIndex).ThumbSticks.Left.X <= -0.25f)
                    {
                        // previous tile
                        _scene.Tiles.PreviousTile();
                    }

                    if (GamePad.GetState(PlayerIndex).ThumbSticks.Left.X >= 0.25f)
                    {
                        // next tile
                        _scene.Tiles.NextTile();
                    }

                    if (GamePad.GetState(PlayerIndex).Buttons.LeftStick == ButtonState.Pressed)
                    {
                        // Sets Auto and passes true to AddTile, unlike the plain AddTile() in
                        // AddWarpTile.
                        _scene.Tiles.Auto = true;
                        _scene.Tiles.AddTile(true);
                        _scene.Tiles.KeyReleased = false;
                        // Writes code that reproduces this placement.
                        System.Diagnostics.Debug.WriteLine(string.Format("Tiles.Position.X = {0}f;\r\nTiles.Position.Y = {1}f;\r\nTiles.AddTile(true);", _scene.Tiles.Position.X, _scene.Tiles.Position.Y));
                    }
                }

                // Re-arms only when X is exactly 0 and the stick button is up.
                if (GamePad.GetState(PlayerIndex).ThumbSticks.Left.X == 0 &&
                    GamePad.GetState(PlayerIndex).Buttons.LeftStick == ButtonState.Released)
                {
                    _scene.Tiles.KeyReleased = true;
                }
            }
        }

        /// <summary>
        /// Trial gating. Levels 1-1 to 1-10 and the title, storyline, game over, studios and warp
        /// scenes always play. On any other scene, a trial copy goes back to the title, after
        /// offering the marketplace, while a full copy plays on. For example, in trial mode on 2-1
        /// the game switches to the title and updates it this frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (CurrentTrialScenes())
            {
                Gameplay(gameTime);
            }
            else
            {
                if (Trial())
                {
                    SetScene(_title);
                    // On this frame only the title is updated; the pages, editor and key check are
                    // skipped.
                    _scene.UpdateScene(gameTime);
                }
                else
                {
                    Gameplay(gameTime);
                }
            }

            // base.Update updates the game components, the gamer services component among them.
            base.Update(gameTime);
        }

        /// <summary>
        /// One frame of play. The pages' frame times tick every frame. Then the first open page, in
        /// the order exit confirmation, controls, equipment, shop, takes the update; if none is
        /// open, the scene runs its controllers, update and gravity. The key check and the name
        /// fade run afterwards in every case.
        /// </summary>
        private void Gameplay(GameTime gameTime)
        {
            _showControls.UpdateFrameTime(gameTime);
            _showEquipment.UpdateFrameTime(gameTime);
            _showShop.UpdateFrameTime(gameTime);
            if (_scene.ExitConfirm)
            {
                _exitConfirmation.Update(gameTime, PlayerIndex);
            }
            else if (_scene.ShowControls)
            {
                // Controls and shop get the Start button state and equipment gets the Y button;
                // all three get 1-1's Pickup sound.
                _showControls.Update(gameTime, PlayerIndex, _scene, GamePad.GetState(PlayerIndex).Buttons.Start, _inside.Pickup);
            }
            else if (_scene.ShowEquipment)
            {
                _showEquipment.Update(gameTime, PlayerIndex, _scene, GamePad.GetState(PlayerIndex).Buttons.Y, _inside.Pickup);
            }
            else if (_scene.ShowShop)
            {
                _showShop.Update(gameTime, PlayerIndex, _scene, GamePad.GetState(PlayerIndex).Buttons.Start, _inside.Pickup);
            }
            else
            {
                // The editor works on a level's tiles at the player's place, so only scenes with
                // both join it.
                if (_scene.Tiles != null && _scene.ControlSprite != null)
                {
                    LevelEdit();
                }

                // In edit mode the controllers drive the last platform in the list instead of the
                // control sprite. With no platforms, nothing is driven.
                if (_scene.LevelEdit)
                {
                    if (_scene.Platforms.Count > 0)
                    {
                        _scene.UpdateControllers(_scene.Platforms.Last(), gameTime, PlayerIndex, _showControls, _showEquipment, _showShop);
                    }
                }
                else
                {
                    _scene.UpdateControllers(_scene.ControlSprite, gameTime, PlayerIndex, _showControls, _showEquipment, _showShop);
                }

                _scene.UpdateScene(gameTime);

                // Gravity always uses 1-1's TilesDraw, whichever scene is current.
                _scene.Gravity(gameTime, 0, 0, false, _inside.Tiles.TilesDraw);
            }

            // Initially, NextKey is 0, and the max keys are 8
            if (NextKey == Keys.Length)
            {
                // With eight keys, the check fires when NextKey reaches 8. It is an equality test,
                // so a value past 8 does not fire it.
                NextKey = 0;
                // SetScene never redirects _outside. The outside scene is reset and the scene-name
                // fade restarts.
                SetScene(_outside);
                _outside.Reset(false);
                StartFadeAnimation(gameTime);
            }

            UpdateSceneName(gameTime);
            
        }

        /// <summary>
        /// True when the current scene may be played in trial mode: levels 1-1 to 1-10, the title,
        /// storyline, game over or studios scene, or the warp scene. Negating the chain of
        /// inequalities is the same as the scene matching any one of the scenes listed before the
        /// warp test.
        /// </summary>
        private bool CurrentTrialScenes()
        {
            return !(_scene != _inside && 
                _scene != _inside_2 && 
                _scene != _inside_3 && 
                _scene != _inside_4 && 
                _scene != _inside_5 && 
                _scene != _inside_6 && 
                _scene != _inside_7 && 
                _scene != _inside_8 && 
                _scene != _inside_9 && 
                _scene != _inside_10 && 
                _scene != _title && 
                _scene != _storyline && 
                _scene != _gameover &&
                _scene != _studios) || _scene == _warp;
        }

        /// <summary>
        /// Returns true in trial mode whether or not the marketplace opens. When the guide is
        /// closed and the player can buy, it shows the marketplace and resets the current scene. At
        /// that point the current scene is still the blocked one, because Update calls SetScene
        /// afterwards.
        /// </summary>
        private bool Trial()
        {
            if (Guide.IsTrialMode)
            {
                if (!Guide.IsVisible)
                {
                    if (CommonUtility.CanBuyGame(PlayerIndex)) 
                    {
                        Guide.ShowMarketplace(PlayerIndex);
                        _scene.Reset(false);
                    } 
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fade state machine, run once per update. StartFadeAnimation sets Alpha to 1 and sets
        /// StartFade. Alpha then rises by 1 per update to 255, which takes 254 updates, FadeOut
        /// switches on, FadeOutAnimation brings it back to 0, and the name is held for 5000 ms.
        /// With Alpha at 0 no rising branch applies, which is why the fade starts at 1 rather than
        /// 0.
        /// </summary>
        private void UpdateSceneName(GameTime gameTime)
        {
            // We start fade animation
            if (FadeOut)
            {
                FadeOutAnimation(gameTime);
            }
            else if (StartFade && Alpha == 255) // show the name scene, and start fade
            {
                // Alpha reaching exactly 255 triggers the fade out; the clamp in the rising step
                // keeps the byte from wrapping past 255.
                FadeOut = true;
            }
            else if (StartFade && Alpha > 0)
            {
                // fade show to brighted word
                Alpha = (byte)MathHelper.Clamp(Alpha + 1, 0, 255);
            }
        }

        /// <summary>
        /// Clears to black, then draws the same page the update chose, in the same priority.
        /// Equipment and shop draw their base screen first, then their items using this game's
        /// state.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (_scene.ExitConfirm)
            {
                _exitConfirmation.Draw(_spriteBatch, _graphics.GraphicsDevice);
            }
            else if (_scene.ShowControls)
            {
                _showControls.Draw(_spriteBatch, _graphics.GraphicsDevice, _scene);
            }
            else if (_scene.ShowEquipment)
            {
                _showEquipment.Draw(_spriteBatch, _graphics.GraphicsDevice, _scene);
                _showEquipment.DrawEquipment(_spriteBatch, _graphics.GraphicsDevice, _scene, this);
            }
            else if (_scene.ShowShop)
            {
                _showShop.Draw(_spriteBatch, _graphics.GraphicsDevice, _scene);
                _showShop.DrawShop(_spriteBatch, _graphics.GraphicsDevice, _scene, this);
            }
            else
            {
                // Scenes draw into the title-safe area.
                _scene.Draw(_spriteBatch, _graphics.GraphicsDevice.Viewport.TitleSafeArea);
            }
            
            // Leaves out the title, storyline, game over, outside and studios scenes and any open
            // page, so the hint and the name appear only over levels and the warp scene.
            if (_scene != _title && 
                !_scene.ExitConfirm && 
                _scene != _storyline && 
                _scene != _gameover && 
                !_scene.ShowEquipment && 
                !_scene.ShowShop && 
                _scene != _outside &&
                !_scene.ShowControls &&
                _scene != _studios)
            {
                DrawPressStartForControls();
                DrawSceneName();
            }
            
            base.Draw(gameTime);
        }

        /// <summary>
        /// Centre rectangle for a measured string, computed only once. When X is 0 the rectangle is
        /// built; later calls return it unchanged whatever string they pass. X = safe-area X +
        /// width / 2 - text width / 2, and Y = safe-area top + height / 2 + text height / 2. For
        /// example, a safe area of (0, 0, 800, 480) and text 100 by 20 give (350, 250, 100, 20). A
        /// computed X of 0 is rebuilt on every call.
        /// </summary>
        private Rectangle GetCenterRectangle(Vector2 measureString)
        {
            if (_centerRectangle.X == 0)
            {
                _centerRectangle = new Rectangle((int)(GraphicsDevice.Viewport.TitleSafeArea.X + (GraphicsDevice.Viewport.TitleSafeArea.Width / 2) - (measureString.X / 2)),
                (int)(GraphicsDevice.Viewport.TitleSafeArea.Top + (GraphicsDevice.Viewport.TitleSafeArea.Height / 2) + measureString.Y / 2), (int)measureString.X, (int)measureString.Y);
            }

            return _centerRectangle;
        }
        
        private Vector2 GetCenterVector(Vector2 measureString)
        {
            if (_centerVector.X == 0)
            {
                
                // Taken from the cached rectangle, so the scene-name position depends only on the
                // first name measured. Later names of other lengths are drawn from the same point.
                _centerVector = new Vector2(GetCenterRectangle(measureString).X, GetCenterRectangle(measureString).Y);
            }

            return _centerVector;
        }

        /// <summary>
        /// Draws the current scene's name in yellow, using the fade Alpha, at the cached centre
        /// point; a null name draws nothing. Non-premultiplied blending makes the alpha in the
        /// colour act as plain transparency, so at Alpha 0 the name is drawn but invisible.
        /// </summary>
        private void DrawSceneName()
        {
            if (_scene.Name == null) return;
            _spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied, null, null, null);
            var yellow = Color.Yellow;
            yellow.A = Alpha;

            var black = Color.Black;
            black.A = Alpha;
            // The measurement only matters on the first call, because GetCenterVector caches its
            // result.
            var stringMeasurement = _inside.DefaultSpriteFont.MeasureString(_scene.Name);

            // draw the scene name
            _spriteBatch.DrawString(_inside.DefaultSpriteFont, _scene.Name, GetCenterVector(stringMeasurement), yellow, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            _spriteBatch.End();
        }

        /// <summary>
        /// Fills the centre rectangle with the outline texture in the given colour, at layer depth
        /// 1.
        /// </summary>
        private void DrawBGRectangle(Color bgColor, Vector2 measureString)
        {
            _spriteBatch.Draw(_inside.OutlineTexture2D, GetCenterRectangle(measureString), null, bgColor, 0, Vector2.Zero, SpriteEffects.None, 1f);
        }

        // PRESS START FOR CONTROLS!
        private void DrawPressStartForControls()
        {
            // Draws the hint at half scale, 250 pixels to the right of and 25 above 1-1's default
            // position, in its own Begin/End pair.
            _spriteBatch.Begin();
            Vector2 vector = _inside.DefaultPosition;
            vector.X += 250;
            vector.Y -= 25;
            _spriteBatch.Draw(_pressStartForControls, vector, null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);
            _spriteBatch.End();
        }

        /// <summary>
        /// Single entry point for switching scenes. When the target is 4-1, difficulty 1 jumps
        /// straight to 5-10 and difficulty 2 to 5-1. Any other difficulty, including the default 0,
        /// and any other target pass through unchanged. For example, SetScene(_inside_31) with
        /// DifficultyLevel 2 sets _scene to _inside_41.
        /// </summary>
        public void SetScene(IScene scene)
        {
            if (DifficultyLevel == 1 && scene == _inside_31)
            {
                _scene = _inside_50;
            }
            else if (DifficultyLevel == 2 && scene == _inside_31)
            {
                _scene = _inside_41;
            }
            else
            {
                _scene = scene;
            }
        }

        // Misc
        public void ExitGame(bool exitToTitle)
        {
            // Exiting to the title clears the confirm flag and resets the scene being left, while
            // _scene still points at it, before switching. It then resets the title and plays the
            // music of the new current scene. Otherwise the game closes.
            if (exitToTitle)
            {
                _scene.ExitConfirm = false;
                _scene.Reset(false);
                SetScene(_title);
                _title.Reset(false);
                // SetScene never redirects the title, so _scene here is _title.
                MediaPlayer.Play(_scene.Music);
            }
            else
            {
                Exit();
            }
        }

        public void ExitConfirmCancel()
        {
            // Closing the page only clears the flag; the scene takes the update again on the next
            // frame.
            _scene.ExitConfirm = false;
        }
        #region Getters And Setters
        /// <summary>
        /// Forwards to whichever scene is current.
        /// </summary>
        public void SetKeyPress()
        {
            _scene.SetKeyPress();
        }
        #endregion
        
        #region scene fade animation
        public double StartTime { get; set; }
        /// <summary>
        /// Byte alpha shared by the fade logic and DrawSceneName.
        /// </summary>
        public byte Alpha { get; set; }
        public bool StartFade { get; set; }
        /// <summary>
        /// Restarts the name fade from Alpha 1 and clears the hold timer so it is recorded afresh.
        /// </summary>
        public void StartFadeAnimation(GameTime gameTime)
        {
            StartFade = true;
            Alpha = 1;
            FadeOut = false;
            SceneNameTime = 0;
        }
        public bool FadeOut { get; set; }
        /// <summary>
        /// While FadeOut is set, lowers Alpha by 1 per update. Once it reaches 0, the first update
        /// stores the total game time, and the fade ends once more than 5000 ms have passed since
        /// then. At 60 updates a second, the count-down from 255 takes about 4.25 seconds before
        /// the hold starts.
        /// </summary>
        public void FadeOutAnimation(GameTime gameTime)
        {
            if (Alpha == 0)
            {
                // set the elapsed time the first time
                if (SceneNameTime == 0)
                {
                    SceneNameTime = gameTime.TotalGameTime.TotalMilliseconds;
                }
                // Time elapsed since Alpha reached 0.
                TimeSpan sceneTime = TimeSpan.FromMilliseconds(gameTime.TotalGameTime.TotalMilliseconds - SceneNameTime);
                if (sceneTime.TotalMilliseconds > 5000)
                {
                    FadeOut = false;
                    StartFade = false;
                }
            }
            else if (FadeOut)
            {
                // fade hide to black word
                Alpha = (byte)MathHelper.Clamp(Alpha - 1, 0, 255);
            }
            
        }

        /// <summary>
        /// 0 means the hold has not started; StartFadeAnimation puts it back to 0.
        /// </summary>
        public double SceneNameTime { get; set; }
        #endregion
        
        

        /// <summary>
        /// Plain accessor; any value, negative ones included, is stored.
        /// </summary>
        public int Gold
        {
            get { return _gold; }
            set 
            { 
                _gold = value;
            }
        }

        public int Lives
        {
            get { return _lives; }
            set { _lives = value; }
        }

        public bool Auto 
        {
            get { return _auto; }
            set { _auto = value; }
        }

        public bool Gloves
        {
            get { return _gloves; }
            set { _gloves = value; }
        }

        public bool Matches
        {
            get { return _matches; }
            set { _matches = value; }
        }

        /// <summary>
        /// Defaults to 0, so SetScene redirects nothing until this is set to 1 or 2.
        /// </summary>
        public int DifficultyLevel { get; set; }

        public bool Cheat { get; set; }

        public bool LightBoots
        {
            get { return _lightBoots; }
            set { _lightBoots = value; }
        }

        /// <summary>
        /// The setter swaps the whole array. Gameplay compares NextKey with this array's length, so
        /// an array of another size changes how many keys send the player outside.
        /// </summary>
        public bool[] Keys 
        {
            get { return _keys; }
            set { _keys = value; }
        }

        /// <summary>
        /// No bounds check. Gameplay resets it only when it exactly equals Keys.Length.
        /// </summary>
        public int NextKey 
        {
            get { return _nextKey; }
            set { _nextKey = value; }
        }

        /// <summary>
        /// Colours for the key slots; replacing this array does not resize Keys.
        /// </summary>
        public Color[] Key 
        {
            get { return _key; }
            set { _key = value; }
        }

        public bool GrapplingHook 
        {
            get { return _grapplingHook; }
            set { _grapplingHook = value; }
        }
    }
}
