// A door that stays open once opened (AmbarDoor); SpawnThiefPlace waits for it.
interface IOnceOpenedDoor
{
    bool IsOpened { get; }
}
