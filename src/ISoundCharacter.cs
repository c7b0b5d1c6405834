/// <summary>
/// A character whose shots (and laughs) make sounds: Actor, PlayerHero.
/// </summary>
interface ISoundCharacter
{
    void playShootSound();
    void setBigLaughNext(bool v);
}
