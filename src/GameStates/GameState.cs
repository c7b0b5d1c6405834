/*
 * Base for the game's states: activate, deactivate and update forward to the abstract hooks, and
 * the constructor takes the window manager from GameManager.S, which must already exist.
 */
using GameStates;
using Core;

namespace GameStates
{
    abstract class GameState
    {
        public GameState()
        {
            windowManager = GameManager.S.windowManager;
        }

        public void activate()
        {
            onActivate();
        }

        public void deactivate()
        {
            onDeactivate();
        }

        public void update(float dt)
        {
            onUpdate(dt);
        }

        protected abstract void onActivate();
        protected abstract void onDeactivate();
        protected abstract void onUpdate(float dt);
        
        protected WindowManager windowManager;

    }
}
