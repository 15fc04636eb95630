/*
 * Registers every asset the game uses with a ResourceLibrary, each by content path and lookup key:
 * render targets, shader effects, textures, a font, music tracks and frame-by-frame animations,
 * with sound effects and songs going to the static AudioManager instead. Textures, music and
 * animations can carry an integer data set, and in these calls it follows the level folders: 1 for
 * Park, 2 for Train, 3 for Utah, 4 for Alaska, 5 for Washington, and 0 or nothing for shared
 * assets. Private helpers turn an animation name, frame count and folder into numbered texture
 * keys and an Animation listing those keys in order. Once everything is added, AssignResources is
 * called, and only then is the ParticleManager given a subset of the keys already registered.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;

namespace AngryBarry
{
    /// <summary>
    /// Holds only static methods and no fields, so everything registered ends up in the
    /// ResourceLibrary and ParticleManager passed in or in the static AudioManager.
    /// </summary>
    class GameResources
    {
        /// <summary>
        /// Adds all assets in one pass, grouped under the comment headings. Order matters in three
        /// places: the single-frame animations name frame keys created by earlier animations,
        /// AssignResources runs after every add, and the particle manager calls come last and name
        /// keys added above. Nothing here checks a result, so a misspelled key or path is not
        /// caught in this method.
        /// </summary>
        public static void SetResources(ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            //  Render Targets
            mResources.AddRenderTarget("target_menus", false);
            // The boolean flag is false for target_menus and target_a to target_c, and true only
            // for the three target_half_ keys.
            mResources.AddRenderTarget("target_a", false);
            mResources.AddRenderTarget("target_b", false);
            mResources.AddRenderTarget("target_c", false);

            mResources.AddRenderTarget("target_half_a", true);
            mResources.AddRenderTarget("target_half_b", true);
            mResources.AddRenderTarget("target_half_c", true);
            
            //  Effects
            mResources.AddEffect("Effects/ScrollTexture", "scroll_texture");
            // Effects take the content path first and the lookup key second. Textures and sounds
            // below use the same path-then-key order, while AddFont takes only a path.
            mResources.AddEffect("Effects/ColorMultiply", "color_multiply");
            mResources.AddEffect("Effects/Distort", "distort");
            mResources.AddEffect("Effects/VolumeLight", "volume_light");
            mResources.AddEffect("Effects/Mask", "mask");


            //  Textures
            mResources.AddTexture("System/testBlock", "testblock");
            // Textures with no third argument leave the data set to the library's own default.
            // Only the level sections further down pass an explicit number.
            mResources.AddTexture("System/testCircle", "testcircle");

            // The key does not match the file name here: "UI/blank" is stored as "block", so
            // callers must use "block".
            mResources.AddTexture("UI/blank", "block");

            //  Fonts
            mResources.AddFont("Fonts/Peric");

            //  Menus
            mResources.AddTexture("Menus/press_start_box", "menu_box_start");
            // Menu and UI textures pass no data set, like the system textures above, and are
            // looked up only by the keys given here, e.g. "menu_box_title" for the text_title
            // image.
            mResources.AddTexture("Menus/barry_title_back", "barry_title_back");
            mResources.AddTexture("Menus/text_title", "menu_box_title");
            mResources.AddTexture("Menus/text_one_game", "text_one_game");
            mResources.AddTexture("Menus/text_two_game", "text_two_game");
            mResources.AddTexture("Menus/text_buy", "text_buy");
            mResources.AddTexture("Menus/text_options", "text_options");
            mResources.AddTexture("Menus/text_loading", "text_loading");
            mResources.AddTexture("Menus/text_press_a", "text_press_a");
            mResources.AddTexture("Menus/act_1-1", "menu_act_1-1");
            mResources.AddTexture("Menus/act_1-2", "menu_act_1-2");
            mResources.AddTexture("Menus/act_2-1", "menu_act_2-1");
            mResources.AddTexture("Menus/act_2-2", "menu_act_2-2");
            mResources.AddTexture("Menus/act_3-1", "menu_act_3-1");
            mResources.AddTexture("Menus/act_3-2", "menu_act_3-2");
            mResources.AddTexture("Menus/act_4-1", "menu_act_4-1");
            mResources.AddTexture("Menus/act_4-2", "menu_act_4-2");
            mResources.AddTexture("Menus/act_end", "menu_act_end");

            //  UI
            mResources.AddTexture("UI/tag_p1", "tag_p1");
            mResources.AddTexture("UI/tag_p2", "tag_p2");
            mResources.AddTexture("UI/flag", "flag");
            mResources.AddTexture("UI/barry_pose", "barry_pose");
            
            //  Parallax Textures, PARK
            mResources.AddTexture("Levels/Park/park_clouds", "park_clouds");
            // Every Park texture passes data set 1 except park_clouds on the line above, which
            // passes none.
            mResources.AddTexture("Levels/Park/park_foreground_tree", "park_foreground_tree", 1);
            mResources.AddTexture("Levels/Park/park_ground", "park_ground", 1);
            mResources.AddTexture("Levels/Park/park_skyline", "park_skyline", 1);
            mResources.AddTexture("Levels/Park/park_trees_1", "park_trees_1", 1);
            mResources.AddTexture("Levels/Park/park_trees_2", "park_trees_2", 1);
            mResources.AddTexture("Levels/Park/park_wall", "park_wall", 1);
            mResources.AddTexture("Levels/Park/park_post", "park_post", 1);
            mResources.AddTexture("Levels/Park/park_building", "park_building", 1);
            // The bus wheel image comes from the Animation folder but is still given data set 1
            // with the Park textures.
            mResources.AddTexture("Animation/Bus/Wheels/1", "bus_wheels", 1);
            // Adds 13 textures, i from 0 to 12: path "Levels/Park/Graffitti/0" as park_grafitti_0
            // up to ".../12" as park_grafitti_12. Numbers 13 to 16 are added further down with the
            // same key pattern, so the full set is 0 to 16.
            for (int i = 0; i < 13; i++) mResources.AddTexture("Levels/Park/Graffitti/" + i, "park_grafitti_" + i, 1);

            //  Parallax textures, TRAIN YARD
            mResources.AddTexture("Levels/Train/forest_trees_back", "forest_trees_back", 2);
            // Every Train yard texture passes data set 2. Several keys differ from their file
            // names, such as "Levels/Train/grass" stored as forest_grass and "sign" as train_sign.
            mResources.AddTexture("Levels/Train/forest_trees_front", "forest_trees_front", 2);
            mResources.AddTexture("Levels/Train/train_car_1", "train_car_1", 2);
            mResources.AddTexture("Levels/Train/train_car_2", "train_car_2", 2);
            mResources.AddTexture("Levels/Train/train_car_3", "train_car_3", 2);
            mResources.AddTexture("Levels/Train/train_car_4", "train_car_4", 2);
            mResources.AddTexture("Levels/Train/train_engine", "train_engine", 2);
            mResources.AddTexture("Levels/Train/grass", "forest_grass", 2);
            mResources.AddTexture("Levels/Train/tunnel_side", "tunnel_side", 2);
            mResources.AddTexture("Levels/Train/darkness", "darkness", 2);
            mResources.AddTexture("Levels/Train/sign", "train_sign", 2);
            mResources.AddTexture("Levels/Train/chain", "train_chain", 2);
            // Adds nine textures, train_grafitti_0 to train_grafitti_8, from paths ending 0 to 8,
            // all in data set 2.
            for (int i = 0; i < 9; i++) mResources.AddTexture("Levels/Train/Graffitti/" + i, "train_grafitti_" + i, 2);

            //  Parallax textures, UTAH
            mResources.AddTexture("Levels/Utah/clouds", "japan_clouds", 3);
            // Textures from the Levels/Utah folder pass data set 3. Their keys mix japan_ and
            // utah_ prefixes, so code that draws them must use these exact strings rather than the
            // folder name.
            mResources.AddTexture("Levels/Utah/grass_back", "japan_grass_back", 3);
            mResources.AddTexture("Levels/Utah/grass_front", "japan_grass_front", 3);
            mResources.AddTexture("Levels/Utah/mountains", "japan_mountains", 3);
            mResources.AddTexture("Levels/Utah/trees_back", "japan_trees_back", 3);
            mResources.AddTexture("Levels/Utah/trees_front", "japan_trees_front", 3);
            mResources.AddTexture("Levels/Utah/front_tree_1", "utah_foreground_tree_1", 3);
            mResources.AddTexture("Levels/Utah/front_tree_2", "utah_foreground_tree_2", 3);
            mResources.AddTexture("Levels/Utah/front_tree_3", "utah_foreground_tree_3", 3);
            mResources.AddTexture("Levels/Utah/barn", "utah_barn", 3);
            mResources.AddTexture("Levels/Utah/fence", "utah_fence", 3);

            //  Parallax textures, ALASKA
            mResources.AddTexture("Levels/Alaska/alaska_clouds", "alaska_clouds", 4);
            // Alaska textures pass data set 4.
            mResources.AddTexture("Levels/Alaska/alaska_mountains", "alaska_mountains", 4);
            mResources.AddTexture("Levels/Alaska/alaska_back", "alaska_back", 4);
            mResources.AddTexture("Levels/Alaska/alaska_front", "alaska_front", 4);
            mResources.AddTexture("Levels/Alaska/alaska_ice", "alaska_ice", 4);

            //  Particles
            mResources.AddTexture("Animation/Particles/bammo", "particle_text_1");
            // Particle textures pass no data set. The five comic-text images are keyed by number,
            // particle_text_1 to particle_text_5, in the order bammo, barf, bonk, boom, bop, and
            // those numbered keys are the ones handed to the particle manager at the end.
            mResources.AddTexture("Animation/Particles/barf", "particle_text_2");
            mResources.AddTexture("Animation/Particles/bonk", "particle_text_3");
            mResources.AddTexture("Animation/Particles/boom", "particle_text_4");
            mResources.AddTexture("Animation/Particles/bop", "particle_text_5");
            mResources.AddTexture("Animation/Particles/bubble_agent", "bubble_agent");
            mResources.AddTexture("Animation/Particles/bubble_game_show", "bubble_game_show");
            // Leaves and snowflakes are keyed from 0 while their files are numbered from 1: leaf_0
            // loads "Leaves/1c" and snowflake_0 loads "SnowFlakes/1".
            mResources.AddTexture("Animation/Particles/Leaves/1c", "leaf_0");
            mResources.AddTexture("Animation/Particles/Leaves/2c", "leaf_1");
            mResources.AddTexture("Animation/Particles/Leaves/3c", "leaf_2");
            mResources.AddTexture("Animation/Particles/Leaves/4c", "leaf_3");
            mResources.AddTexture("Animation/Particles/SnowFlakes/1", "snowflake_0");
            mResources.AddTexture("Animation/Particles/SnowFlakes/2", "snowflake_1");
            mResources.AddTexture("Animation/Particles/SnowFlakes/3", "snowflake_2");
            mResources.AddTexture("Animation/Particles/Balloons/balloon_red", "balloon_red");
            mResources.AddTexture("Animation/Particles/Balloons/balloon_green", "balloon_green");
            mResources.AddTexture("Animation/Particles/Balloons/balloon_blue", "balloon_blue");
            mResources.AddTexture("Animation/Particles/Blimp/blimp", "blimp");
            // acorn0 and acorn1 load the same paths, "Animation/Acorn/Normal/1" and
            // "Animation/Acorn/Collected/1", that the acorn and acorn_collected animations below
            // load as acorn_1 and acorn_collected_1. Each of these images is therefore registered
            // under two keys.
            mResources.AddTexture("Animation/Acorn/Normal/1", "acorn0");
            mResources.AddTexture("Animation/Acorn/Collected/1", "acorn1");

            //  Menu
            mResources.AddTexture("Menus/text_vote", "text_vote");
            // Menu text textures pass no data set, like the earlier menu block.
            mResources.AddTexture("Menus/text_fail", "text_fail");
            mResources.AddTexture("Menus/paused_return_text", "paused_return_text");
            mResources.AddTexture("Menus/paused_title_text", "paused_title_text");
            mResources.AddTexture("Menus/paused_text", "paused_text");
            // The end frame of the butt walk is added here as a plain texture, separate from the
            // 16-frame butt_walk animation below, whose keys are butt_walk_1 to butt_walk_16.
            mResources.AddTexture("Animation/ButtWalk/End/1", "butt_walk_end");
            // These billboards sit under the Menu heading but still pass data set 2 like the other
            // Levels/Train textures. Throughout the method the data set follows the level folder
            // of the path, not the comment heading.
            mResources.AddTexture("Levels/Train/billboard_1", "billboard_1", 2);
            mResources.AddTexture("Levels/Train/billboard_2", "billboard_2", 2);
            mResources.AddTexture("Levels/Train/billboard_3", "billboard_3", 2);
            mResources.AddTexture("Levels/Train/billboard_4", "billboard_4", 2);

            //  UI
            mResources.AddTexture("UI/text_combo", "text_combo");
            // UI textures pass no data set.
            mResources.AddTexture("UI/kick_icon", "kick_icon");
            mResources.AddTexture("UI/text_player_2_a", "text_player_2_a");
            mResources.AddTexture("UI/text_player_2_b", "text_player_2_b");

            //  More textures
            mResources.AddTexture("Levels/Shared/dusk_clouds", "dusk_clouds");
            mResources.AddTexture("Levels/Alaska/ice_matte", "ice_matte", 4);

            //  Washingon fun
            mResources.AddTexture("Levels/Washington/white_house", "dc_white_house", 5);
            // Washington textures pass data set 5, the highest level number used in this method.
            mResources.AddTexture("Levels/Washington/foliage_0", "dc_foliage_0", 5);
            mResources.AddTexture("Levels/Washington/foliage_1", "dc_foliage_1", 5);
            mResources.AddTexture("Levels/Washington/foliage_2", "dc_foliage_2", 5);

            //  MORE textures
            mResources.AddTexture("Menus/act_5", "menu_act_5");
            // These menu and UI textures pass no data set.
            mResources.AddTexture("Menus/text_exit", "text_exit");
            mResources.AddTexture("Menus/story_0", "menu_story_0");
            mResources.AddTexture("Menus/story_1", "menu_story_1");
            mResources.AddTexture("UI/text_hope", "text_hope");
            mResources.AddTexture("UI/text_flip", "text_flip");
            // Level textures added in this later block keep their folder's data set: the windmill
            // passes 3, and billboards 5 and 6 pass 2.
            mResources.AddTexture("Levels/Utah/windmill", "utah_windmill", 3);
            // Billboard keys run billboard_1 to billboard_6 across two blocks, with 1 to 4 added
            // in the earlier block.
            mResources.AddTexture("Levels/Train/billboard_5", "billboard_5", 2);
            mResources.AddTexture("Levels/Train/billboard_6", "billboard_6", 2);
            // The speech-bubble textures pass no data set and are never handed to the particle
            // manager below.
            mResources.AddTexture("Animation/Particles/bubble_nerd", "bubble_nerd");
            mResources.AddTexture("Menus/pc_controls", "menu_pc_controls");
            mResources.AddTexture("Animation/Particles/bubble_mormon", "bubble_mormon");
            mResources.AddTexture("Menus/empty_menu", "menu_empty");
            mResources.AddTexture("Menus/disclaimer", "menu_disclaimer");
            mResources.AddTexture("Menus/text_hard_mode", "text_hard_mode");
            mResources.AddTexture("Menus/text_game_over", "text_game_over");
            mResources.AddTexture("Menus/act_end_1", "menu_act_end_1");

            //  HALP textures
            mResources.AddTexture("Animation/Particles/bubble_npc_0", "bubble_npc_0");
            // The three NPC bubbles are keyed bubble_npc_0 to bubble_npc_2, matching their file
            // names.
            mResources.AddTexture("Animation/Particles/bubble_npc_1", "bubble_npc_1");
            mResources.AddTexture("Animation/Particles/bubble_npc_2", "bubble_npc_2");
            // Continues the Park graffiti numbering after the loop's 0 to 12. The int is
            // concatenated into both strings, so this loads ".../Graffitti/13" as
            // park_grafitti_13.
            mResources.AddTexture("Levels/Park/Graffitti/" + 13, "park_grafitti_" + 13, 1);
            mResources.AddTexture("Levels/Park/Graffitti/" + 14, "park_grafitti_" + 14, 1);
            mResources.AddTexture("Levels/Park/Graffitti/" + 15, "park_grafitti_" + 15, 1);
            mResources.AddTexture("Levels/Park/Graffitti/" + 16, "park_grafitti_" + 16, 1);

            //  SOUND EFFECTS
            AudioManager.AddSoundEffect("Sounds/Effects/ui_click", "ui_click", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/ui_snap", "ui_snap", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/ui_select", "ui_select", 1);
            // Keys do not always match file names: "bus2" is stored as bus, and "get_combo" below
            // is stored as combo_sound.
            AudioManager.AddSoundEffect("Sounds/Effects/bus2", "bus", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/enemy_hit", "enemy_hit", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/enemy_hit_hard", "enemy_hit_hard", 6);
            AudioManager.AddSoundEffect("Sounds/Effects/hard_kick", "hard_kick", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/helicopter", "helicopter", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/item_hit", "item_hit", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/light_punch", "light_punch", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/punch_alternate", "punch_alternate", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/robot_hit", "robot_hit", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/robot_punch", "robot_punch", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/super_punch", "super_punch", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/woosh1", "woosh1", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/woosh2", "woosh2", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/shoot1", "shoot1", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/spray", "spray", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/clang1", "clang1", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/clang2", "clang2", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/cat", "cat_sound", 4);
            // acorn_sound receives 10, the largest value in this list.
            AudioManager.AddSoundEffect("Sounds/Effects/acorn", "acorn_sound", 10);
            AudioManager.AddSoundEffect("Sounds/Effects/get_combo", "combo_sound", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/hit_shield", "hit_shield", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/doing", "doing", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/bus_crash", "bus_crash", 3);
            // Some sound keys, such as sword, helicopter, cow and train_sign, are the same strings
            // as animation or texture names elsewhere in this method, but they are passed through
            // separate calls.
            AudioManager.AddSoundEffect("Sounds/Effects/sword", "sword", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/energy_blast", "energy_blast", 3);
            AudioManager.AddSoundEffect("Sounds/Effects/energy_power", "energy_power", 3);
            AudioManager.AddSoundEffect("Sounds/Effects/build_up", "build_up", 3);
            AudioManager.AddSoundEffect("Sounds/Effects/barry_hurt", "barry_hurt", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/man_hurt", "man_hurt", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/soft_bomb", "soft_bomb", 6);
            AudioManager.AddSoundEffect("Sounds/Effects/robot_walk", "robot_walk", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/electric", "electric", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/train", "train", 1);
            AudioManager.AddSoundEffect("Sounds/Effects/train_sign", "train_sign", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/robot_jump", "robot_jump", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/robot_duck", "robot_duck", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/rocket", "rocket", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/burn", "burn", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/rifle", "rifle", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/bullet_thud", "bullet_thud", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/bark", "bark", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/growl", "growl", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/cow", "cow", 3);
            AudioManager.AddSoundEffect("Sounds/Effects/splatter", "splatter", 3);
            AudioManager.AddSoundEffect("Sounds/Effects/splatter2", "splatter2", 3);
            AudioManager.AddSoundEffect("Sounds/Effects/fart", "fart", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/ice", "ice", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/yum", "yum", 3);
            // The one voice clip comes from Sounds/Voices yet goes through the same AddSoundEffect
            // call as the effects.
            AudioManager.AddSoundEffect("Sounds/Voices/voice_iambarry", "voice_iambarry", 2);
            AudioManager.AddSoundEffect("Sounds/Effects/cannon", "cannon", 4);
            AudioManager.AddSoundEffect("Sounds/Effects/magic", "magic", 1);

            //  MUSIC TRACKS
            mResources.AddSoundEffect("Sounds/Music/1-Title_and_Menus", "music_track_0");
            // Music goes to mResources, not AudioManager, with keys music_track_0 to
            // music_track_12. Data sets come in pairs per level: 1 for tracks 1 and 2, 2 for
            // tracks 3 and 4, 3 for tracks 5 and 6, 4 for tracks 7 and 8, and 5 for track 11.
            mResources.AddSoundEffect("Sounds/Music/2-Barry_vs_Catladies", "music_track_1", 1);
            mResources.AddSoundEffect("Sounds/Music/3-More_Catladies_and_Agents", "music_track_2", 1);
            mResources.AddSoundEffect("Sounds/Music/4-The_Puretrain_Gold", "music_track_3", 2);
            mResources.AddSoundEffect("Sounds/Music/5-This_Train_is_a_Pain", "music_track_4", 2);
            mResources.AddSoundEffect("Sounds/Music/6-Utah", "music_track_5", 3);
            mResources.AddSoundEffect("Sounds/Music/7-A_Tank_Approaches", "music_track_6", 3);
            mResources.AddSoundEffect("Sounds/Music/8-A_Cold_Place", "music_track_7", 4);
            mResources.AddSoundEffect("Sounds/Music/9-The_Helicopter_and_the_Blizzard", "music_track_8", 4);
            // Tracks 0, 9 and 10 pass no data set, while track 12 passes 0 explicitly.
            mResources.AddSoundEffect("Sounds/Music/10-A_Boss_Approaches", "music_track_9");
            mResources.AddSoundEffect("Sounds/Music/11-The_Boss_is_About_to_Die", "music_track_10");
            mResources.AddSoundEffect("Sounds/Music/12-Washington_DC", "music_track_11", 5);
            mResources.AddSoundEffect("Sounds/Music/13-Win", "music_track_12", 0);

            // Each AddSong key is one added through mResources.AddSoundEffect just above, listed
            // in the same 0 to 12 order. Renaming a track key means changing it in both places.
            AudioManager.AddSong("music_track_0");
            AudioManager.AddSong("music_track_1");
            AudioManager.AddSong("music_track_2");
            AudioManager.AddSong("music_track_3");
            AudioManager.AddSong("music_track_4");
            AudioManager.AddSong("music_track_5");
            AudioManager.AddSong("music_track_6");
            AudioManager.AddSong("music_track_7");
            AudioManager.AddSong("music_track_8");
            AudioManager.AddSong("music_track_9");
            AudioManager.AddSong("music_track_10");
            AudioManager.AddSong("music_track_11");
            AudioManager.AddSong("music_track_12");

            //  ANIMATIONS
            //  Barry
            AddAnimation(mResources, 0.35f, new Vector2(0.5f, 0.46f), 10, "barry_run", "Animation/Barry/Run/");
            // Arguments are speed, origin, frame count, animation name and folder path, plus an
            // optional data set that defaults to 0 in the helper. The folder ends in "/", so frame
            // i loads "Animation/Barry/Run/" + i: here ten textures keyed barry_run_1 to
            // barry_run_10.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.46f), 6, "barry_idle", "Animation/Barry/Idle/");
            AddAnimation(mResources, 0.4f, new Vector2(0.25f, 0.46f), 5, "barry_jab", "Animation/Barry/Punch1/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.46f), 6, "barry_uppercut", "Animation/Barry/Punch2/");
            AddAnimation(mResources, 0.25f, new Vector2(0.5f, 0.46f), 13, "barry_headbutt", "Animation/Barry/Punch3/");
            AddAnimation(mResources, 0.27f, new Vector2(0.475f, 0.46f), 10, "barry_walk", "Animation/Barry/Walk/");
            AddAnimation(mResources, 0.27f, new Vector2(0.475f, 0.52f), 10, "barry_walkhold", "Animation/Barry/WalkHold/");
            // This five-argument overload adds no texture. It builds a one-frame animation from
            // "barry_walkhold_" + 1, i.e. barry_walkhold_1, a key that exists only because
            // barry_walkhold on the line above already registered frames 1 to 10.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.52f), "barry_walkhold_idle", "barry_walkhold_" + 1);
            //  Cat lady
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.42f), 8, "catlady_walk", "Animation/CatLady/Walk/", 1);
            AddAnimation(mResources, 0.3f, new Vector2(0.33f, 0.42f), 9, "catlady_attack", "Animation/CatLady/Attack/", 1);
            //  Trash bin
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.50f), 1, "trashbin", "Animation/Bin/", 1);
            //  Bus
            AddAnimation(mResources, 0.2f, new Vector2(0.51f, 0.55f), 1, "catladybus", "Animation/Bus/Body/", 1);

            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.48f), 1, "barry_jumpdown", "Animation/Barry/JumpDown/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.52f), 1, "barry_duck", "Animation/Barry/Duck/");
            AddAnimation(mResources, 0.4f, new Vector2(0.25f, 0.52f), 9, "barry_sweep", "Animation/Barry/Sweep/");
            AddAnimation(mResources, 0.3f, new Vector2(0.45f, 0.52f), 6, "barry_bash", "Animation/Barry/Bash/");
            // Reuses catlady_walk_1 from the eight-frame catlady_walk added above, so it must stay
            // after that call.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.42f), "catlady_idle", "catlady_walk_" + 1);
            // Cat lady, cat, trash bin, bus and bench animations pass data set 1, like the Park
            // textures.
            AddAnimation(mResources, 0.14f, new Vector2(0.42f, 0.42f), 8, "catlady_throw", "Animation/CatLady/Throw/", 1);
            //  Cat
            AddAnimation(mResources, 0.3f, new Vector2(0.33f, 0.42f), 8, "cat", "Animation/Cat/", 1);
            //  Agent
            AddAnimation(mResources, 0.2f, new Vector2(0.47f, 0.48f), 12, "agent_walk", "Animation/Agent/Walk/");
            // agent_idle reuses agent_walk_6, the sixth of the 12 frames added by agent_walk on
            // the line above.
            AddAnimation(mResources, 0.2f, new Vector2(0.47f, 0.48f), "agent_idle", "agent_walk_" + 6);
            //  Hit
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.42f), 1, "barry_hit", "Animation/Barry/Hit/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.42f), 1, "catlady_hit", "Animation/CatLady/Hit/", 1);
            // Not every origin lies between 0 and 1: catlady_dead uses y 0, and agent_dead and
            // mormon_dead further down use negative y values. Each origin is passed unchanged to
            // the Animation constructor.
            AddAnimation(mResources, 0.2f, new Vector2(0.3f, 0f), 4, "catlady_dead", "Animation/CatLady/Dead/", 1);
            AddAnimation(mResources, 0.35f, new Vector2(0.3f, 0.46f), 7, "barry_kick1", "Animation/Barry/Kick1/");
            AddAnimation(mResources, 0.26f, new Vector2(0.5f, 0.46f), 6, "barry_kick2", "Animation/Barry/Kick2/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 8, "barry_kick3", "Animation/Barry/Kick3/");
            AddAnimation(mResources, 0.32f, new Vector2(0.47f, 0.52f), 9, "agent_attack", "Animation/Agent/Attack/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.453f), 1, "agent_hit", "Animation/Agent/Hit/");
            AddAnimation(mResources, 0.2f, new Vector2(0.13f, -0.46f), 1, "agent_dead", "Animation/Agent/Dead/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.42f), 1, "agent_jumpup", "Animation/Agent/JumpUp/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.42f), 1, "agent_jumpdown", "Animation/Agent/JumpDown/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.48f), 1, "barry_jumpup", "Animation/Barry/JumpUp/");
            //  Bench
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.35f), 1, "bench", "Animation/Bench/", 1);

            // Splashes
            AddAnimation(mResources, 0.2f, new Vector2(0.95f, 0.5f), 10, "blood_splash_0", "Animation/Particles/Blood_0/");
            // The two splash origins sit near opposite edges, with x 0.95 for blood and 0.05 for
            // dust.
            AddAnimation(mResources, 0.2f, new Vector2(0.05f, 0.5f), 12, "dust_splash_0", "Animation/Particles/Dust_0/");

            // Power stuffies
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.4f), 2, "barry_charge", "Animation/Barry/Charge/");
            AddAnimation(mResources, 0.25f, new Vector2(0.5f, 0.6f), 7, "barry_flipkick", "Animation/Barry/FlipKick/");
            AddAnimation(mResources, 0.16f, new Vector2(0.45f, 0.57f), 5, "barry_megapunch", "Animation/Barry/MegaPunch/");
            // Flying kick
            AddAnimation(mResources, 0.3f, new Vector2(0.23f, 0.67f), 1.15f, 7, "barry_flyingkick", "Animation/Barry/FlyingKick/");

            // Blargghhh
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "chicken_bucket", "Animation/Particles/Chicken_Bucket/Normal/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "chicken_piece", "Animation/Particles/Chicken_Piece/Normal/");

            // NERDS ASKplosions
            AddAnimation(mResources, 0.17f, new Vector2(0.38f, 0.64f), 6, "nerd_attack", "Animation/Nerd/Attack/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.48f, 0.5f), 4, "nerd_stand", "Animation/Nerd/Stand/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.52f, 0.54f), 9, "nerd_walk", "Animation/Nerd/Walk/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.6f), 1, "nerd_jump_up", "Animation/Nerd/JumpUp/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.6f), 1, "nerd_jump_down", "Animation/Nerd/JumpDown/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.3f, 0.67f), 1, "nerd_hit", "Animation/Nerd/Hit/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.1f, 0.53f), 1, "nerd_dead", "Animation/Nerd/Dead/", 2);

            //  Hill-hiz boiz
            AddAnimation(mResources, 0.1f, new Vector2(0.5f, 0.455f), 10, "hillary_hadoken", "Animation/Hillary/Hadoken/", 1);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.455f), 1, "hillary_hit", "Animation/Hillary/Hit/", 1);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "hillary_jump_up", "Animation/Hillary/JumpUp/", 1);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "hillary_jump_down", "Animation/Hillary/JumpDown/", 1);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.47f), 2, "hillary_punch", "Animation/Hillary/Punch/", 1);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.4f), 1.3f, 1, "hillary_stand", "Animation/Hillary/Stand/", 1);
            AddAnimation(mResources, 0.2f, new Vector2(0.47f, 0.5f), 1.2f, 12, "hillary_walk", "Animation/Hillary/Walk/", 1);

            //  Johnny Walkerbot
            AddAnimation(mResources, 0.2f, new Vector2(0.63f, 0.6f), 11, "mccain_attack", "Animation/McCain/Attack/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.55f), 2, "mccain_hit", "Animation/McCain/Hit/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.62f), 9, "mccain_idle", "Animation/McCain/Idle/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "mccain_jump_up", "Animation/McCain/JumpUp/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "mccain_jump_down", "Animation/McCain/JumpDown/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.68f, 0.52f), 9, "mccain_walk", "Animation/McCain/Walk/", 4);

            //  Models "F" never down
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.4f), 6, "wolf_attack", "Animation/Wolf/Attack/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.4f), 1, "wolf_dead", "Animation/Wolf/Dead/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.4f), 1, "wolf_hit", "Animation/Wolf/Hit/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.4f), 1, "wolf_stand", "Animation/Wolf/Stand/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.439f, 0.4f), 9, "wolf_walk", "Animation/Wolf/Walk/", 4);

            // Mormon animations pass data set 3, the Utah level number.
            AddAnimation(mResources, 0.3f, new Vector2(0.33f, 0.72f), 10, "mormon_attack", "Animation/Mormon/Attack/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.55f), 1, "mormon_stand", "Animation/Mormon/Stand/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.415f), 6, "mormon_walk", "Animation/Mormon/Walk/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.55f), 1, "mormon_jump_up", "Animation/Mormon/JumpUp/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.55f), 1, "mormon_jump_down", "Animation/Mormon/JumpDown/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.45f, 0.4f), 1, "mormon_hit", "Animation/Mormon/Hit/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, -0.75f), 1, "mormon_dead", "Animation/Mormon/Dead/", 3);

            //  Particles!
            AddAnimation(mResources, 0.2f, new Vector2(0.8f, 0.5f), 1.5f, 6, "power_punch", "Animation/Particles/PowerPunch/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 6, "charge", "Animation/Particles/Charge/");

            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 4, "spark", "Animation/Particles/Spark/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 4, "dash", "Animation/Particles/Dash/");

            //  Test level-specific bits
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "portapotty", "Animation/PortaPotty/", 3);
            // The portapotty, rusted car and tree stump pass data set 3. power passes 0
            // explicitly, which gives the same value as leaving it out.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.28f), 1, "rustedcar", "Animation/RustedCar/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.22f), 1, "treestump", "Animation/TreeStump/", 3);
            AddAnimation(mResources, 0.4f, new Vector2(0.5f, 0.5f), 13, "power", "Animation/Particles/Power/", 0);

            //  Gipper
            AddAnimation(mResources, 0.1f, new Vector2(0.33f, 0.55f), 8, "gipper_walk", "Animation/Gipper/Walk/", 0);
            AddAnimation(mResources, 0.1f, new Vector2(0.5f, 0.57f), 1, "gipper_idle", "Animation/Gipper/Idle/", 0);
            AddAnimation(mResources, 0.1f, new Vector2(0.54f, 0.6f), 1, "gipper_jump", "Animation/Gipper/Jump/", 0);
            AddAnimation(mResources, 0.1f, new Vector2(0.38f, 0.6475f), 7, "gipper_attack", "Animation/Gipper/Attack/");
            AddAnimation(mResources, 0.1f, new Vector2(0.54f, 0.6f), 3, "gipper_attack_2", "Animation/Gipper/Attack2/");

            // Each explosion registers 19 textures, from explosion_1 to explosion_19 and likewise
            // for the blue and human variants, all in data set 0.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 19, "explosion", "Animation/Particles/Explosion/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 19, "explosion_blue", "Animation/Particles/Explosion_Blue/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 19, "explosion_human", "Animation/Particles/Explosion_Human/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 6, "revwright_fly", "Animation/RevWright/Fly/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 7, "sword", "Animation/Sword/");
            AddAnimation(mResources, 0.2f, new Vector2(0.001f, 0.5f), 8, "blood_splash_1", "Animation/Particles/Blood_1/");
            AddAnimation(mResources, 0.2f, new Vector2(0.245f, 0.58f), 9, "agent_shoot", "Animation/Agent/Shoot/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 4, "bullet", "Animation/Particles/Bullet/");
            AddAnimation(mResources, 0.2f, new Vector2(0.8f, 0.5f), 1.5f, 6, "fire_ball", "Animation/Particles/FireBall/");

            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 7, "ron_crouch", "Animation/Ron/Crouch/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "ron_jump", "Animation/Ron/Jump/", 2);
            // Uses the mirror helper: ron_kick plays frames 1 to 9 and then 8 back down to 1, 17
            // frames in all, while registering only nine textures.
            AddAnimationMirror(mResources, 0.2f, new Vector2(0.4f, 0.615f), 9, "ron_kick", "Animation/Ron/Kick/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.71f, 0.365f), 6, "ron_shoot", "Animation/Ron/Shoot/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 12, "ron_walk", "Animation/Ron/Walk/", 2);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "ron_idle", "Animation/Ron/Idle/", 2);
            // The Ron animations around this call pass data set 2, and the nuke passes 0.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "nuke", "Animation/Nuke/", 0);
            // Romney and the missile pass data set 3. The wolf jump, helicopter, Palin, crosshair
            // and truck below pass 4.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 5, "romney_attack", "Animation/Romney/Attack/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 5, "romney_idle", "Animation/Romney/Idle/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.25f, 0.5f), 6, "missile", "Animation/Missile/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.439f, 0.4f), 1, "wolf_jump", "Animation/Wolf/Jump/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 2, "helicopter", "Animation/Helicopter/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "palin_idle", "Animation/Palin/Idle/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 8, "palin_shoot", "Animation/Palin/Shoot/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "crosshair", "Animation/Crosshair/", 4);
            // These frames load the same files already keyed acorn0 and acorn1, this time as
            // acorn_1 and acorn_collected_1 in data set 0.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "acorn", "Animation/Acorn/Normal/", 0);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "acorn_collected", "Animation/Acorn/Collected/", 0);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "crate", "Animation/Crate/", 0);
            // The collected variants pass no data set and get 0, the same result as crate's
            // explicit 0 above.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "chicken_bucket_collected", "Animation/Particles/Chicken_Bucket/Collected/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "chicken_piece_collected", "Animation/Particles/Chicken_Piece/Collected/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "barn", "Animation/Barn/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 16, "butt_walk", "Animation/ButtWalk/");
            AddAnimation(mResources, 0.2f, new Vector2(0.7f, 0.5f), 4, "big_bullet", "Animation/BigBullet/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 2, "acorn_particle", "Animation/Acorn/Particle/");
            AddAnimation(mResources, 0.05f, new Vector2(0.5f, 0.5f), 5, "cow", "Animation/Cow/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 4, "truck", "Animation/Truck/", 4);
            // The Alaska item folders end in "/", so each one loads, for example,
            // "Levels/Alaska/item_0/1" as alaska_item_0_1 in data set 4.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "alaska_item_0", "Levels/Alaska/item_0/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "alaska_item_1", "Levels/Alaska/item_1/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "alaska_item_2", "Levels/Alaska/item_2/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "alaska_item_3", "Levels/Alaska/item_3/", 4);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "alaska_item_4", "Levels/Alaska/item_4/", 4);
            // The Bush animations, shoe, laser and shoe sign pass data set 5, while rush in
            // between passes none.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 17, "bush_1_walk", "Animation/BushForm1/Walk/", 5);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "bush_2_fly", "Animation/BushForm2/Fly/", 5);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "bush_2_hit", "Animation/BushForm2/Hit/", 5);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "bush_2_attack", "Animation/BushForm2/Attack/", 5);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 4, "rush", "Animation/Rush/");
            // The scale overload again: 2.12f is the scale and 1 the frame count.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 2.12f, 1, "shoe", "Animation/Shoe/", 5);
            AddAnimation(mResources, 0.2f, new Vector2(0.9f, 0.05f), 2, "laser", "Animation/BushForm2/Laser/", 5);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1.4f, 6, "npc0", "Animation/Npcs/Npc0/");
            // npc1 and npc2 share the scale 1.9499999f and ten frames each, with keys npc1_1 to
            // npc1_10 and npc2_1 to npc2_10.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1.9499999f, 10, "npc1", "Animation/Npcs/Npc1/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1.9499999f, 10, "npc2", "Animation/Npcs/Npc2/");
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "sign_hope", "Animation/Sign/Hope/", 3);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1, "sign_shoe", "Animation/Sign/Shoe/", 5);
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.5f), 1.75f, 8, "michelle_walk", "Animation/Michelle/Walk/");
            // The name barry_pose matches the UI texture key added earlier, but this animation's
            // only frame texture is barry_pose_1, so the two texture keys stay distinct.
            AddAnimation(mResources, 0.2f, new Vector2(0.5f, 0.46f), 1, "barry_pose", "Animation/Barry/Pose/");

            // Runs once every texture, effect, font, music track and animation has been added
            // through mResources. The particle registrations that follow come after it and name
            // keys added above.
            mResources.AssignResources();

            //  Set textures for the particle library
            mParticleManager.AddTexture("particle_text_1", mResources);
            mParticleManager.AddTexture("particle_text_2", mResources);
            mParticleManager.AddTexture("particle_text_3", mResources);
            mParticleManager.AddTexture("particle_text_4", mResources);
            mParticleManager.AddTexture("particle_text_5", mResources);
            mParticleManager.AddTexture("leaf_0", mResources);
            mParticleManager.AddTexture("leaf_1", mResources);
            mParticleManager.AddTexture("leaf_2", mResources);
            mParticleManager.AddTexture("leaf_3", mResources);
            mParticleManager.AddTexture("snowflake_0", mResources);
            mParticleManager.AddTexture("snowflake_1", mResources);
            mParticleManager.AddTexture("snowflake_2", mResources);
            mParticleManager.AddTexture("balloon_red", mResources);
            // Animation keys here are animation names such as blood_splash_0, not frame keys such
            // as blood_splash_0_1. Ten animations are passed in all.
            mParticleManager.AddAnimation("blood_splash_0", mResources);
            mParticleManager.AddAnimation("dust_splash_0", mResources);
            mParticleManager.AddAnimation("charge", mResources);
            mParticleManager.AddAnimation("spark", mResources);
            mParticleManager.AddAnimation("dash", mResources);
            mParticleManager.AddAnimation("blood_splash_1", mResources);
            mParticleManager.AddAnimation("explosion", mResources);
            mParticleManager.AddAnimation("explosion_blue", mResources);
            mParticleManager.AddAnimation("explosion_human", mResources);
            mParticleManager.AddAnimation("acorn_particle", mResources);
            // balloon_blue and balloon_green are handed over after the animations, while
            // balloon_red comes with the other textures. Together they make up all three balloon
            // keys.
            mParticleManager.AddTexture("balloon_blue", mResources);
            mParticleManager.AddTexture("balloon_green", mResources);
        }

        //  Tedious animation loading helper methods
        private static void AddAnimation(ResourceLibrary mResources, float mSpeed, Microsoft.Xna.Framework.Vector2 mOrigin, int mNumFrames, string mName, string mPath, int mDataSet = 0)
        {
            // Builds the Animation from speed and origin alone. The scale overload below runs the
            // same loop and also passes a scale to the constructor.
            Animation mNewAnim = new Animation(mSpeed, mOrigin);

            // The animation is registered under mName before any frame is appended. Its frame keys
            // are then derived from that same name, so name "x" gets frames "x_1", "x_2" and so
            // on.
            mResources.AddAnimation(mName, mNewAnim);

            // Counts from 1 to mNumFrames inclusive. A count of 0 or less skips the loop and
            // leaves an animation with no frames.
            for (int i = 1; i <= mNumFrames; i++)
            {
                // For mName "barry_run", mPath "Animation/Barry/Run/" and i = 3, this adds path
                // "Animation/Barry/Run/3" under key "barry_run_3" with mDataSet.
                mResources.AddTexture(mPath + i, mName + "_" + i, mDataSet);
                // The frame is appended by the key just added, so frames and textures stay one for
                // one and in ascending order.
                mNewAnim.AddFrame(mName + "_" + i);
            }
        }

        /// <summary>
        /// Same as the plain overload, except the frames are then appended again in reverse order
        /// without repeating the last one, so playback runs forward and back.
        /// </summary>
        private static void AddAnimationMirror(ResourceLibrary mResources, float mSpeed, Microsoft.Xna.Framework.Vector2 mOrigin, int mNumFrames, string mName, string mPath, int mDataSet = 0)
        {
            Animation mNewAnim = new Animation(mSpeed, mOrigin);

            mResources.AddAnimation(mName, mNewAnim);

            // The first pass matches the plain overload: one texture and one frame per number from
            // 1 to mNumFrames.
            for (int i = 1; i <= mNumFrames; i++)
            {
                mResources.AddTexture(mPath + i, mName + "_" + i, mDataSet);
                mNewAnim.AddFrame(mName + "_" + i);
            }

            // Starts one below the last frame so it is not shown twice in a row. For mNumFrames 9,
            // j runs 8 down to 1, ending on frame 1. For mNumFrames 1, j starts at 0 and the loop
            // does not run.
            for (int j = mNumFrames -1; j >= 1; j--)
            {
                // Only frame keys are appended here, and no texture is added again; the reversed
                // half reuses textures registered in the first loop.
                mNewAnim.AddFrame(mName + "_" + j);
            }
        }

        /// <summary>
        /// Has the same body as the first overload apart from mScale. Putting the float before the
        /// int frame count lets a call such as (…, 1.15f, 7, "barry_flyingkick", …) pick this
        /// overload over the plain one.
        /// </summary>
        private static void AddAnimation(ResourceLibrary mResources, float mSpeed, Microsoft.Xna.Framework.Vector2 mOrigin, float mScale, int mNumFrames, string mName, string mPath, int mDataSet = 0)
        {
            // mScale is the only value that differs from the plain overload, and it goes straight
            // to the Animation constructor.
            Animation mNewAnim = new Animation(mSpeed, mOrigin, mScale);

            mResources.AddAnimation(mName, mNewAnim);

            // Frame numbering and key format are the same as in the other helpers, e.g.
            // fire_ball_1 to fire_ball_6 for a count of 6.
            for (int i = 1; i <= mNumFrames; i++)
            {
                mResources.AddTexture(mPath + i, mName + "_" + i, mDataSet);
                mNewAnim.AddFrame(mName + "_" + i);
            }
        }


        //  To make my code look more elegant, add single image (animation) from the spritesheet
        private static void AddAnimation(ResourceLibrary mResources, float mSpeed, Microsoft.Xna.Framework.Vector2 mOrigin, string mName, string mExistingFrame)
        {
            // Takes no frame count and no data set. It makes a one-frame Animation around a key
            // that must already exist.
            Animation mNewAnim = new Animation(mSpeed, mOrigin);

            // Registered under mName, e.g. agent_idle, while its single frame keeps the other
            // animation's key, e.g. agent_walk_6.
            mResources.AddAnimation(mName, mNewAnim);

            // No texture is added here, so mExistingFrame must be a frame key created earlier by
            // another helper call, such as barry_walkhold_1. Calls to this overload must therefore
            // follow the animation that produced that frame.
            mNewAnim.AddFrame(mExistingFrame);
        }
    }
}
