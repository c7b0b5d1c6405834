/*
 * Builds the level table from a JSON text asset: the constructor walks the levels array and turns
 * each entry into a LevelData through _read, which fills fields by reflection and recurses into
 * nested objects. The constructor leaves S unset.
 */
using System;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace GameData
{
    /// <summary>
    /// Game database: the level table, read from Resources/data/levels.json
    /// ({"levels": [ {LevelData fields}, ... ]}, GameModeData as objects, Vector2 ranges as [min, max]).
    /// </summary>
    class Data
    {
        public static Data S { get; set; }

        public LevelData[] levels;

        public Data()
        {
            TextAsset asset = (TextAsset)Resources.Load("data/levels");
            using (JsonDocument doc = JsonDocument.Parse(asset.text))
            {
                JsonElement list = doc.RootElement.GetProperty("levels");
                levels = new LevelData[list.GetArrayLength()];
                for (int i = 0; i < levels.Length; i++)
                    levels[i] = (LevelData)_read(list[i], typeof(LevelData));
            }
        }

        /// <summary>
        /// Any type other than string, int, float or Vector2 needs a parameterless constructor, and
        /// each JSON property must name a public field, else GetField returns null and SetValue
        /// throws.
        /// </summary>
        static object _read(JsonElement e, Type type)
        {
            if (type == typeof(string))
                return e.GetString();
            if (type == typeof(int))
                return e.GetInt32();
            if (type == typeof(float))
                return e.GetSingle();
            // [0.5, 2] gives (0.5, 2); any later elements are ignored.
            if (type == typeof(Vector2))
                return new Vector2(e[0].GetSingle(), e[1].GetSingle());

            object o = Activator.CreateInstance(type);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = type.GetField(p.Name);
                f.SetValue(o, _read(p.Value, f.FieldType));
            }
            return o;
        }
    }
}
