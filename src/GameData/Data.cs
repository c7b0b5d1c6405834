using System;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace GameData
{
    // Game database: the level table, read from Resources/data/levels.json
    // ({"levels": [ {LevelData fields}, ... ]}, GameModeData as objects, Vector2 ranges as [min, max]).
    class Data
    {
        public static Data S { get; set; }

        public LevelData[] levels;

        public Data()
        {
            TextAsset asset = Resources.Load("data/levels") as TextAsset;
            if (asset == null)
                throw new Exception("Cannot load data/levels");

            using (JsonDocument doc = JsonDocument.Parse(asset.text))
            {
                JsonElement list = doc.RootElement.GetProperty("levels");
                levels = new LevelData[list.GetArrayLength()];
                for (int i = 0; i < levels.Length; i++)
                {
                    LevelData l = (LevelData)_read(list[i], typeof(LevelData));
                    // Weapon names must parse and both modes must exist: the game reads them unchecked.
                    if (l.location == null || l.normalMode == null || l.heroMode == null
                        || l.WeaponType > Weapon.machinegun || l.WeaponUnlockType == Weapon.all)
                        throw new Exception("Bad level data at index " + i);
                    levels[i] = l;
                }
            }
        }

        static object _read(JsonElement e, Type type)
        {
            if (type == typeof(string))
                return e.GetString();
            if (type == typeof(int))
                return e.GetInt32();
            if (type == typeof(float))
                return e.GetSingle();
            if (type == typeof(Vector2))
                return new Vector2(e[0].GetSingle(), e[1].GetSingle());

            object o = Activator.CreateInstance(type);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = type.GetField(p.Name);
                if (f == null)
                    throw new Exception("Unknown level data field: " + p.Name);
                f.SetValue(o, _read(p.Value, f.FieldType));
            }
            return o;
        }
    }
}
