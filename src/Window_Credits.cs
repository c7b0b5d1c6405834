/*
 * Plays credits music and scrolls the credits text. When the scroll ends, it shows the end-game
 * text if the window was opened during play, otherwise it closes. Closing from play returns the
 * game to Init; otherwise it reopens the main menu.
 */
using System;
using UnityEngine;
using Core;

class Window_Credits : BaseWindow {

    public CreditsText  txtCredits;
    public GameObject   txtEndGame;

    private bool        _fromGame;

    public override void onShow(params System.Object[] args) {
        GameManager.S.prefabs.playMusic(GameManager.S.prefabs.mCredits);
        AudioListener.pause = false;
        if (Level.S != null) {
            Level.S.applySoundSettings(true);
        } 

        base.onShow(args);

        txtEndGame.setVisible(false);
        _fromGame = GameManager.S.CurrentState == GameManager.State.PlayGame; 
        // Outside play the end-game text is dropped, so the end of the scroll closes the window.
        if(!_fromGame) 
            this.txtEndGame = null;

        txtCredits.play();

        GoogleAnalytics.LogScreen("Credits"); 
    }

    /// <summary>
    /// While the credits text is still set, a click calls play again; after the scroll ends
    /// txtCredits is null and a click closes.
    /// </summary>
    private void onWindow_Click() {
        if(this.txtCredits != null) {
            txtCredits.play();
        } else {
            _close();
        }
    }

    public override void onCreate() {
        base.onCreate();

        txtCredits.OnScrollEnd += delegate {
            txtCredits.setVisible(false);
            txtCredits = null;
            if(this.txtEndGame != null) {
                this.txtEndGame.setVisible(true);
            } else {
                _close();
            }
        };
    }

    public override void onHide(Action executeOnHide) {
        GameManager.S.prefabs.stopMusic();
        base.onHide(executeOnHide);
    }

    private void _close() {
        if(_fromGame) {
            windowManager.popWindow(this, delegate {
                GameManager.S.switchState(GameManager.State.Init);
            });
        } else {
            windowManager.popWindow(this, delegate {
                windowManager.pushWindow (Core.WindowManager.Window.MainMenu);
            });
        }
    }
}
