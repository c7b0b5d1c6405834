using UnityEngine;

namespace AI
{
    // The place an actor lives in: window, door, path or spawner.
    interface IAIWorld
    {
        // Null: a path move never ends.
        Spline Path { get; }
        // Actor scale from x at the path start to y at its end.
        Vector2 PathScale { get; }
        // Both end with actor.worldAnimFinished(world_open / world_close).
        void openWindow();
        void closeWindow(bool autoclose);
        void onActorDead();
        bool isSignalReady();
        void applyFade(float k);
        void sendEvent(string e);
    }
}
