/*
 * Startup state. On its first update it clears sound effects, caches UI effects and starts loading
 * the mainMenu scene asynchronously. It then polls until loading is done, loads localized prefabs,
 * frees unused assets, clears the pause and terminating flags and switches to the main menu.
 */
using UnityEngine;
using GameStates;

namespace GameStates
{
    class State_Init : GameState
    {
        protected override void onActivate()
        {
            _loaded = false;
        }

        protected override void onDeactivate()
        {
        }


        protected override void onUpdate(float dt) 
        {
            if (_loaded)
                return;
            

                // There is no else here, so completion is checked on the same frame the load
                // starts.
                if (_operation == null)
            {
                GameManager.S.sfxManager.clear();
                GameManager.S.prefabs.cacheUiFx(GameManager.S.sfxManager);
                _operation = Application.LoadLevelAsync( "mainMenu" );
            }

            if (_operation.isDone)
            {
                GameManager.S.prefabs.loadLocalized(false);
                Resources.UnloadUnusedAssets();
                _operation = null;

                _loaded = true;

                ttCore.GameTime.gameTerminating = false;
                ttCore.GameTime.gamePaused = false;
                GameManager.S.switchState(GameManager.State.MainMenu);
            }
        }

        private AsyncOperation _operation = null;
        private bool _loaded = false;
    }
}
