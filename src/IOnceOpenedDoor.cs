/// <summary>
/// A door that stays open once opened (AmbarDoor); SpawnThiefPlace waits for it.
/// </summary>
interface IOnceOpenedDoor
{
    bool IsOpened { get; }
}
