using UnityEngine;

namespace AI
{
    /// <summary>
    /// The place an actor lives in: window, door, path or spawner.
    /// </summary>
    interface IAIWorld
    {
        /// <summary>
        /// Null: a path move never ends.
        /// </summary>
        Spline Path { get; }
        /// <summary>
        /// Actor scale from x at the path start to y at its end.
        /// </summary>
        Vector2 PathScale { get; }
        /// <summary>
        /// Both end with actor.worldAnimFinished(world_open / world_close).
        /// </summary>
        void openWindow();
        void closeWindow(bool autoclose);
        void onActorDead();
        bool isSignalReady();
        void applyFade(float k);
        void sendEvent(string e);
    }
}
