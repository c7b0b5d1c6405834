namespace GameData
{
    /// <summary>
    /// pistol, rifle and machinegun index Player's per-weapon arrays and are saved as int.
    /// none = a level unlocks nothing; all = any weapon (Loc3Crock).
    /// </summary>
    enum Weapon
    {
        pistol = 0,
        rifle = 1,
        machinegun = 2,
        none,
        all,
    }
}
