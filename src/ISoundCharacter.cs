// A character whose shots (and laughs) make sounds: Actor, PlayerHero.
interface ISoundCharacter
{
    void playShootSound();
    void setBigLaughNext(bool v);
}
