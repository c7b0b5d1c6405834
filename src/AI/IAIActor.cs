/*
 * Lets an AI controller read and set the driven character's animation state, hit animation,
 * visibility, mirroring, scale and a flag, read its velocity and transform, and ask it to play
 * clips, jump or report its death.
 */
using UnityEngine;

namespace AI
{
    /// <summary>
    /// The actor an AIController drives (Actor).
    /// </summary>
    interface IAIActor
    {
        Actor.Anim State { get; set; }
        bool EnableHitAnimation { get; set; }
        bool ActorVisible { get; set; }
        bool MirrorX { get; set; }
        float Velocity { get; }
        Transform Transform { get; }
        float Scale { get; set; }
        bool AiFlag { get; set; }
        bool IsCheerRequired { get; }
        void play(Actor.Anim name, bool force = false, int frame = -1, float timeLimit = -1);
        void jumpUp(bool isAppear);
        void jumpFly(bool isAppear);
        void jumpStop();
        bool isJumping();
        void onActorDead();
    }
}
