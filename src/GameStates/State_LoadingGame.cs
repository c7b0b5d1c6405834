/*
 * Shows the Loading window, then on the first update loads the scene named by the chosen level's
 * location asynchronously. Once loading is done, it frees unused assets and switches to play;
 * State_PlayGame removes the Loading window.
 */
using UnityEngine;
using GameStates;
using Core;

namespace GameStates
{
    class State_LoadingGame : GameState
    {
        protected override void onActivate()
        {
            _loaded = false;
            _operation = null;
            
            windowManager.pushWindow(WindowManager.Window.Loading );
        }

        protected override void onDeactivate()
        {
        }


        protected override void onUpdate(float dt)
        {
            if (_loaded)
                return;


            if (_operation == null)
            {
                GameManager.S.sfxManager.clear(); 

                int currentLevel = GameManager.S.player.nextLevel;
                GameData.LevelData[] levels = GameData.Data.S.levels;
                // The weapon comes from the level data, so openJoke during play credits jokes to
                // this level's weapon.
                GameManager.S.player.currentWeapon = levels[currentLevel].WeaponType;
                string location = levels[currentLevel].location;

                Debug.Log("Loading level: " + location);
                _operation = Application.LoadLevelAsync(location);
            }
            else if (_operation.isDone)
            {
                // Checked from the next frame on, since the else skips it on the frame the load
                // starts.
                Debug.Log("Level Loaded");
                Resources.UnloadUnusedAssets();
                _operation = null;

                _loaded = true;

                GameManager.S.switchState(GameManager.State.PlayGame);
            }


        }


        private AsyncOperation _operation = null;
        private bool _loaded = false;
    }
}
