/*
 * Plain data for one level and its two game modes, filled in from outside; weapon names are stored
 * as strings and turned into Weapon values on demand.
 */
using System;
using UnityEngine;
using Core;

namespace GameData
{
    class LevelData
    {
        public string location;
        public string weapon;
        public string uiImage;
        public int heroDefenceHP;
        public float npcLadyProbability;
        public float npcApacheProbability;
        public float scoreMultiply = 1.0f;

        public string weaponUnlock;
        public int totalBanditCount;

        /// <summary>
        /// Enum.Parse runs on every read and throws if the string is null or names no Weapon
        /// member.
        /// </summary>
        public Weapon WeaponType { get { return (Weapon)Enum.Parse(typeof(Weapon), weapon); } }
        public Weapon WeaponUnlockType { get { return (Weapon)Enum.Parse(typeof(Weapon), weaponUnlock); } }

        public GameModeData normalMode;
        public GameModeData heroMode;

    }

    class GameModeData 
    {
        public int maxBanditCount;
        public float banditAccuracy;

        public Vector2 banditSpawnTime = Vector2.zero;
        public Vector2 banditWaitTime = Vector2.zero;
        public Vector2 banditHideTime = Vector2.zero;
    }
}
