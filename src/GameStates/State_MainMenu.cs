/*
 * Main menu state. It unpauses audio, starts menu music, then either continues the game directly
 * when GlobalSettings asks for it or shows the MainMenu window. Leaving stops the music and closes
 * every window.
 */
using UnityEngine;
using GameStates;
using Core;

namespace GameStates
{
    class State_MainMenu : GameState
    {

        protected override void onActivate()
        {
            AudioListener.pause = false;

            GameManager.S.prefabs.playMusic(GameManager.S.prefabs.mMainMenu);

            if (GlobalSettings.S.needAutoContinue )
            {
                Window_MainMenu.continueGame();
            }
            else
            {
                windowManager.pushWindow(WindowManager.Window.MainMenu);
            }
        }

        protected override void onDeactivate()
        {
            GameManager.S.prefabs.stopMusic();

            windowManager.popAllWindows();
        }


        protected override void onUpdate(float dt)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (_isExiting == false && windowManager.TopWindowId == WindowManager.Window.MainMenu)
                {
                    var w = windowManager.GetTopWindow();
                    // Quits only if the top window does not handle Back; _isExiting ignores later
                    // presses while the window plays its hide and then calls Application.Quit.
                    if (w.onBackButton() == false)
                    {
                        _isExiting = true;

                        windowManager.GetTopWindowAs<BaseWindow>().onHide(delegate()
                        {
                            Debug.Log("Quit");
                            Application.Quit();
                        });
                    }
                }
            }
        }

        bool _isExiting = false;
    }
}
