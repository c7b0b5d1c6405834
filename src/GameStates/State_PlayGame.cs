/*
 * Gameplay state. On entry it removes the Loading window, shows the game window unless testing
 * without GUI, records the level start and resets the time flags. Each update watches Escape for
 * pausing. Once Level.S reaches endGame, it stores the level's results one time and opens the
 * window that comes next.
 */
using UnityEngine;
using GameStates;
using Core;
using GameData;

namespace GameStates
{
    class State_PlayGame : GameState
    {
        

        protected override void onActivate()
        {
            // The Loading window is also popped when createdFromStart is set, as happens at the
            // end of every level below.
            if (GameManager.S.createdFromStart || windowManager.TopWindowId == WindowManager.Window.Loading )
            {
                windowManager.popWindow(WindowManager.Window.Loading);
            }

            if (Level.S.testNoGUI == false)
            {
                windowManager.pushWindow(WindowManager.Window.Game);
            }

            GameManager.S.player.startCurrentLevel();

            _gameEnded = false;
            ttCore.GameTime.gameTerminating = false;
            ttCore.GameTime.gamePaused = false;
            ttCore.GameTime.setTimeScale(1.0f);
        }

        protected override void onDeactivate()
        {
            windowManager.popWindow(WindowManager.Window.Game);
            Core.GameInput.S.Enabled = false;
        }

        protected override void onUpdate(float dt)
        {
            // Process input
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // No pause once the level has ended, and not while another window is on top.
                if (windowManager.TopWindowId == WindowManager.Window.Game && Level.S.LevelState != Level.State.endGame)
                {
                    windowManager.pushWindow(WindowManager.Window.Pause);
                }
            }

            // _gameEnded makes the end-of-level work run only once, even though Level.S stays in
            // endGame.
            if (_gameEnded == false )
            {
                if (Level.S.LevelState == Level.State.endGame)
                {
                    Level.S.playerHero.disableFire(true);

                    ttCore.GameTime.setTimeScale(1.0f);
                    _gameEnded = true;
                    ttCore.GameTime.gamePaused = true;
                    ttCore.GameTime.gameTerminating = true;

                    // Jokes and score are merged and saved before completeCurrentLevel, which
                    // saves again after unlocking the level.
                    GameManager.S.player.openJokes(Level.S.openedJokes);
                    GameManager.S.player.scoreCount += Level.S.scoreCount;
                    GameManager.S.player.save();

                    if (Level.S.IsWin)
                    {
                       GameManager.S.player.completeCurrentLevel();
                    }

                    Level.S.tutorial.onLevelCompleted(); 

                    GameManager.S.createdFromStart = true;

                    // A won level that unlocks a weapon shows the unlock window instead of EndGame
                    // or Story.
                    if (Level.S.IsWin && Level.S.Data.WeaponUnlockType != Weapon.none )
                    {
                        Debug.Log("PLAYER: unlock weapon: " + Level.S.Data.WeaponUnlockType);
                        GameManager.S.player.enableWeapon(Level.S.Data.WeaponUnlockType);
                        
                        windowManager.pushWindow(WindowManager.Window.UnlockWeapon);
                    }
                    else
                    {
                        if (Level.S.IsWin)
                        {
                            // Only a win on the last level in the table leads to Story; with 20
                            // levels, that is currentLevel 19.
                            if (Level.S.currentLevel < GameData.Data.S.levels.Length - 1)
                            {
                                windowManager.pushWindow(WindowManager.Window.EndGame);

                            }
                            else
                            {
                                windowManager.pushWindow(WindowManager.Window.Story);
                            }
                        }
                        else
                        {
                            // A loss always ends at EndGame.
                            windowManager.pushWindow(WindowManager.Window.EndGame);
                        }
                    }
           
                }
            }
        }

        bool _gameEnded = false;
        
    }
}
