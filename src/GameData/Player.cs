/*
 * Holds the player's saved progress: unlocked levels, owned weapons, jokes opened per weapon plus
 * extra jokes, tutorial stages, score and the level to play next. Most methods that change
 * progress call save() at once, which writes the whole state to a binary file under
 * Application.persistentDataPath. loadOrCreate reads the file back in the same field order and
 * falls back to a fresh game on any error. _resetNewGame sets the defaults for both a new game and
 * the base before loading, and nextLevel with campaignMode picks the level State_LoadingGame
 * opens.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using GameData;
using Core;

namespace GameData
{
    class Player
    {
        /// <summary>
        /// Values are tutorial slots grouped per level, with unused numbers between groups. They
        /// index _tutorialStages, so a stage is stored only if it is below __COUNT.
        /// </summary>
        public enum TutorialStage
        {
            // lv 1
            lv1_firstBandit = 0,
            lv1_tutReload = 1,
            lv1_sitDown = 2,

            // lv 2
            lv2_apacheAppear = 5,
            lv2_ladyAppear = 6,
            lv2_bird = 7,
            lv2_ambar = 8,
            lv2_alcohol = 9,
            lv2_water = 10,

            // lv 3
            lv3_cart = 12,
            lv3_clocks = 13,

            // lv 5
            lv5_gogo = 15,
            lv5_candles = 16,
            lv5_crocodile = 17,

            // lv 7
            lv7_wanted = 20,
            lv7_tnt = 21,
            lv7_cactus = 22,
            lv7_apache = 23,
            
            // lv 9
            lv9_killBandits = 25,

            // lv 17
            lv17_killBandits = 30,
            lv17_showFlag = 31,

            lvNone_hitPoints1 = 40,
            lvNone_hitPoints2 = 41,

            __COUNT = 50,
            NONE = 51,
        }

        
        /// <summary>
        /// Maps a stage to a level number by value range: 0–4 give 0, 5–11 give 1, 12–14 give 2,
        /// 15–19 give 4, 20–24 give 6, 25–29 give 8, 30–34 give 16, and 35 or more give -1. For
        /// example, lv5_candles (16) returns 4 and lvNone_hitPoints1 (40) returns -1.
        /// </summary>
        public static int getStageLevel(TutorialStage stage)
        {
            int t = (int)stage;
            if (t < (int)TutorialStage.lv2_apacheAppear) return 0;
            if (t < (int)TutorialStage.lv3_cart) return 1;
            if (t < (int)TutorialStage.lv5_gogo) return 2;
            if (t < (int)TutorialStage.lv7_wanted) return 4;
            if (t < (int)TutorialStage.lv9_killBandits) return 6;
            if (t < (int)TutorialStage.lv17_killBandits) return 8;
            if (t < 35) return 16;
            return -1;
        }

        
        public TutorialStage nextStage
        {
            get
            {
                // Walks the slots in numeric order and skips numbers the enum leaves out (3, 4, 11
                // and so on), so it returns the earliest defined stage not yet done; NONE means
                // every defined stage below __COUNT is complete.
                for (int i = 0; i < _tutorialStages.Length; ++i)
                {
                    if ( Enum.IsDefined(typeof(TutorialStage), i) == true )
                    { 
                        if (!_tutorialStages[i])
                            return (TutorialStage)i;
                    }
                }

                return TutorialStage.NONE;
            }
        }

        public void completeStage(int stage)
        {
            if (Enum.IsDefined(typeof(TutorialStage), stage) == true)
            {
                completeStage((TutorialStage)stage);
            }
        }

        public void completeStage(TutorialStage stage)
        {
            // Saves only on the first completion; repeated calls change nothing.
            if (!_tutorialStages[(int)stage])
            { 
                _tutorialStages[(int)stage] = true;
                Debug.Log("completeStage OK : " + stage);
                save();
            }
        }

        public bool isCompleted(TutorialStage stage)
        {
            return _tutorialStages[(int)stage];
        }

        public bool tutorialEnabled = true;

        /// <summary>
        /// Files written with a version below MIN_VERSION are rejected on load; save always writes
        /// VERSION.
        /// </summary>
        const int VERSION = 7;
        const int MIN_VERSION = 7;
        /// <summary>
        /// Written as the last int of the file and checked on load, so a file whose fields were
        /// read out of step fails.
        /// </summary>
        const int CHECK_SIGNATURE = 2113990382;

        bool[] _hasLevel;
        bool[] _hasWeapon;
        bool[] _tutorialStages;

        /// <summary>
        /// One list per weapon slot 0 to 2, indexed by (int)Weapon; extra jokes are kept separately
        /// and count whatever the weapon.
        /// </summary>
        List<GameConstants.JokeName>[] _openedJokes;
        List<GameConstants.JokeName> _extraJokes;

        const string FILE_NAME = "player.info";

        string _fileLocation;

        /// <summary>
        /// nextLevel is the level to load. nextCampaignLevel tracks campaign progress and is the
        /// only one of the two that is saved, so loading sets both to it; campaignMode is not
        /// saved.
        /// </summary>
        public int nextCampaignLevel;
        public bool isNewGame;

        public Weapon currentWeapon;

        public int scoreCount;

        public int nextLevel;
        public bool campaignMode;

        public Player()
        {
            Debug.Log("Application.persistentDataPath : " + Application.persistentDataPath);
            _fileLocation = Application.persistentDataPath + "/";

            // Sized from the level table in Data.S, which must be loaded before a Player is built.
            _hasLevel = new bool[numLevels];
            

            _hasWeapon = new bool[3];

            _openedJokes = new List<GameConstants.JokeName>[3];
            _extraJokes = new List<GameConstants.JokeName>();
            
            // Creates the joke lists and tutorial array, so every accessor works even before
            // loadOrCreate.
            _resetNewGame();
        }

        public List<GameConstants.JokeName> openedJokes(Weapon w)
        {
            // Returns the stored list itself, so a caller that adds to it changes the player's
            // state.
            return _openedJokes[(int)w];
        }

        public float calculateJokePercent()
        {
            // 48 pistol and rifle jokes make 60%; each of the four extra jokes adds 10%, so 24
            // jokes plus two extras give 30+20 = 50%, 0.5. Summed in percents (steps of 1.25, which
            // floats hold exactly), so an exact percent times 100 is not rounded up to the next one.
            float pistolRifleJokePercent = (openedJokes(Weapon.pistol).Count + openedJokes(Weapon.rifle).Count) * 60 / 48.0f;

            // Membership is tested with IndexOf, and openJoke keeps each extra joke only once, so
            // each adds at most 10.
            return (pistolRifleJokePercent +
                (_extraJokes.IndexOf(GameConstants.JokeName.mg_level17) >= 0 ? 10.0f : 0.0f) +
                (_extraJokes.IndexOf(GameConstants.JokeName.mg_level18) >= 0 ? 10.0f : 0.0f) +
                (_extraJokes.IndexOf(GameConstants.JokeName.mg_level19) >= 0 ? 10.0f : 0.0f) +
                (_extraJokes.IndexOf(GameConstants.JokeName.mg_level20) >= 0 ? 10.0f : 0.0f)) * 0.01f;
        }

        public bool hasWeapon(Weapon w)
        {
            return _hasWeapon[(int)w];
        }

        public void enableWeapon(Weapon w)
        {
            // Buying the machine gun also grants pistol and rifle and is recorded in
            // GlobalSettings; _resetNewGame reads that flag, so a new game keeps the machine gun.
            _hasWeapon[(int)w] = true;
            if (w == Weapon.machinegun)
            {
                GlobalSettings.S.machinegunBought = true;
                
                _hasWeapon[(int)Weapon.pistol] = true;
                _hasWeapon[(int)Weapon.rifle] = true;
            }
            save();
        }

        public void openJoke(GameConstants.JokeName joke)
        {
            // Relies on enum order: every value from mg_level17 on counts as an extra joke.
            bool extraJoke = joke >= GameConstants.JokeName.mg_level17;
            if (extraJoke)
            {
                if (_extraJokes.IndexOf(joke) < 0)
                {
                    Debug.Log("extra joke OPENED " + joke);
                    _extraJokes.Add(joke);
                }
            }
            else
            {
                // Regular jokes go to the current weapon's list and are dropped when the machine
                // gun is in use. Nothing is saved here; callers save afterwards.
                if (currentWeapon == Weapon.machinegun) return;
                Debug.Log(currentWeapon + ": joke check " + joke);
                List<GameConstants.JokeName> jokes = _openedJokes[(int)currentWeapon];
                if (jokes.IndexOf(joke) < 0)
                {
                    Debug.Log(currentWeapon + ": joke OPENED " + joke);
                    jokes.Add(joke);
                }
            }
            
        }

        public void openJokes(List<GameConstants.JokeName> jokes)
        {
            // With the machine gun, the whole list is skipped, extra jokes included.
            if (currentWeapon == Weapon.machinegun) return;

            foreach(GameConstants.JokeName jn in jokes)
            {
                openJoke(jn);
            }
        }

        public bool hasLevel(int i)
        {
            return _hasLevel[i];
        }

        public static int numLevels { get { return Data.S.levels.Length; } }

        public void newGame()
        {
            Debug.Log("Player: newGame");
            _resetNewGame();
            save();
        }

        void _resetNewGame()
        {
            tutorialEnabled = true;
            _hasWeapon[(int)Weapon.pistol] = true;
            _hasWeapon[(int)Weapon.rifle] = false;
            _hasWeapon[(int)Weapon.machinegun] = GlobalSettings.S.machinegunBought; 

            _openedJokes[(int)Weapon.pistol] = new List<GameConstants.JokeName>();
            _openedJokes[(int)Weapon.rifle] = new List<GameConstants.JokeName>();
            _openedJokes[(int)Weapon.machinegun] = new List<GameConstants.JokeName>();
            _extraJokes = new List<GameConstants.JokeName>();
      
            for (int i = 0; i < numLevels; ++i) _hasLevel[i] = false;

            nextCampaignLevel = 0;
            nextLevel = 0;
            isNewGame = true;
            scoreCount = 0;

            currentWeapon = Weapon.pistol;


            // Level 0 is always open in a fresh game, and the tutorial array is replaced with
            // __COUNT (50) slots, all false.
            _hasLevel[0] = true;
            _tutorialStages = new bool[(int)TutorialStage.__COUNT];
        }

        public void startCurrentLevel()
        {
           Debug.Log("Player: startCurrentLevel: campaignMode=" + campaignMode);
            if (campaignMode)
            {
                isNewGame = false;
                save();
            }
        }

        public void completeCurrentLevel()
        {
            Debug.Log("Player: completeCurrentLevel: campaignMode=" + campaignMode + " nextLevel=" + nextLevel);
            _hasLevel[nextLevel] = true;
            isNewGame = false;

            // For nextLevel 16 and up, the matching extra joke opens: nextLevel 18 gives the joke
            // two steps after mg_level17 in enum order.
            if (nextLevel >= 16) // open weapon level
            {
                int mainIndex = nextLevel - 16;
                openJoke(GameConstants.JokeName.mg_level17 + mainIndex);
            }

            save();
        }

        public bool switchNextLevel()
        {
            Debug.Log("Player: switchNextLevel: campaignMode=" + campaignMode + " nextLevel=" + nextLevel);
            if (campaignMode)
            {
                // At the last level nothing changes and false is returned; with 20 levels, index
                // 19 cannot advance.
                if (nextCampaignLevel + 1 >= numLevels)
                    return false; 

                ++nextCampaignLevel;
                nextLevel = nextCampaignLevel;
            }
            else
            {
                if (nextLevel + 1 >= numLevels)
                    return false; 

                ++nextLevel;
                // Moving in free play onto a level not yet unlocked switches to campaign mode from
                // that level on.
                if (!hasLevel(nextLevel))
                {
                    campaignMode = true;
                    nextCampaignLevel = nextLevel;
                }
            }

            // Whichever branch ran, the new level is unlocked and saved.
            _hasLevel[nextLevel] = true;
            Debug.Log("Player: switchNextLevel AFTER: campaignMode=" + campaignMode + " nextLevel=" + nextLevel);
            save();
            return true;
        }

        public void save()
        {
            Debug.Log("Player: save: " + _fileLocation + FILE_NAME);

            // File.Create overwrites any existing file, and disposing the BinaryWriter also closes
            // fs.
            FileStream fs = File.Create(_fileLocation + FILE_NAME);
            using (BinaryWriter bw = new BinaryWriter(fs))
            {
                // Field order here must match loadOrCreate exactly. The order is: version,
                // isNewGame, nextCampaignLevel, level count and flags, current weapon, weapon
                // count and flags, and three joke lists, each as a count then ints. Then come
                // extra jokes, score, 50 tutorial flags, tutorialEnabled and the signature.
                bw.Write(VERSION);

                bw.Write(isNewGame);
                bw.Write(nextCampaignLevel);

                bw.Write(numLevels);
                for (int i = 0; i < numLevels; ++i)
                {
                    bw.Write(_hasLevel[i]);
                }

                bw.Write((int)currentWeapon);
                bw.Write(3);
                for (int i = 0; i < 3; ++i)
                {
                    bw.Write(_hasWeapon[i]);
                }

                // save jokes
                for (int i = 0; i < 3; ++i)
                {
                    bw.Write(_openedJokes[i].Count);
                    foreach (GameConstants.JokeName jn in _openedJokes[i])
                    {
                        bw.Write((int)jn);
                    }
                }

                bw.Write(_extraJokes.Count);
                foreach (GameConstants.JokeName jn in _extraJokes)
                {
                    bw.Write((int)jn);
                }

                bw.Write(scoreCount);

                for (int i = 0; i < (int)TutorialStage.__COUNT; ++i)
                {
                    bw.Write(_tutorialStages[i]);
                }

                bw.Write(tutorialEnabled);

                bw.Write(CHECK_SIGNATURE);
            }
        }

        public void loadOrCreate()
        {
            Debug.Log("Player: loadOrCreate: " + _fileLocation + FILE_NAME);
            
            try
            {
                // Resetting first makes the joke lists exist so they can be cleared and filled,
                // and gives the arrays their full sizes.
                _resetNewGame();

                var fs = File.OpenRead(_fileLocation + FILE_NAME);
                using (BinaryReader br = new BinaryReader(fs))
                {
                    int version = br.ReadInt32();
                    if (version < MIN_VERSION)
                        throw new System.Exception("Version too small!");

                    isNewGame = br.ReadBoolean();
                    nextLevel = nextCampaignLevel = br.ReadInt32();
                    // This local count from the file hides the static numLevels; a file listing
                    // more levels than the table throws on the array and falls back to a new game.
                    int numLevels = br.ReadInt32();
                    for (int i = 0; i < numLevels; ++i)
                    {
                        _hasLevel[i] = br.ReadBoolean();
                    }

                    currentWeapon = (Weapon)br.ReadInt32();
                    // The stored weapon count also sets how many joke lists follow.
                    int numWeapons = br.ReadInt32();
                    for (int i = 0; i < numWeapons; ++i)
                    {
                        _hasWeapon[i] = br.ReadBoolean();
                    }

                    for (int w = 0; w < numWeapons; w++)
                    {
                        int numJokes = br.ReadInt32();
                        _openedJokes[w].Clear();
                        for (int i = 0; i < numJokes; ++i)
                        {
                            int joke = br.ReadInt32();
                            _openedJokes[w].Add((GameConstants.JokeName)joke);
                        }
                    }

                    int numExtraJokes = br.ReadInt32();
                    _extraJokes.Clear();
                    for (int i = 0; i < numExtraJokes; ++i)
                    {
                        int joke = br.ReadInt32();
                        _extraJokes.Add((GameConstants.JokeName)joke);
                    }

                    scoreCount = br.ReadInt32();

                    for (int i = 0; i < (int)TutorialStage.__COUNT; ++i)
                    {
                        _tutorialStages[i] = br.ReadBoolean();
                    }
                    tutorialEnabled = br.ReadBoolean();

                    int signature = br.ReadInt32();
                    if (signature != CHECK_SIGNATURE) throw new System.Exception("EOF signature error");

                    Debug.Log("nextCampaignLevel=" + nextCampaignLevel + " isNewGame=" + isNewGame + " tutorialEnabled=" + tutorialEnabled);

                }
            }
            catch (System.Exception e)
            {
                Debug.Log("Player not loaded!");
                Debug.LogException(e);

                // Any failure (missing file, short read, old version, bad signature) discards
                // whatever was partly read.
                _resetNewGame();

            }

            // The purchase flag lives outside the save file, so it is applied again after a load
            // and after a reset.
            if (GlobalSettings.S.machinegunBought)
            {
                enableWeapon(Weapon.machinegun);
            }

            // Rewrites the file after either a load or a reset, which creates it on first run.
            save();

        }

    }
}
