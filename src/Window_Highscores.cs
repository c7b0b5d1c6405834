/*
 * Shows the player's total score and, when the secrets view is assigned, a whole-number percentage
 * from calculateJokePercent; the menu button pops this window and then opens the main menu.
 */
using UnityEngine;
using Core;

class Window_Highscores: Core.BaseWindow
{
    public TextNumView txtScores;
    public TextNumView txtSecrets;

    public override void onShow(params object[] args)
    {
        base.onShow(args);
        if (txtSecrets != null)
        {
            // The fraction is scaled to percent and rounded up, e.g. 0.423 gives 43.
            txtSecrets.Value = Mathf.CeilToInt(GameManager.S.player.calculateJokePercent()*100);
        }
        txtScores.Value = GameManager.S.player.scoreCount;
        
        GoogleAnalytics.LogScreen("HighScores");
    }

    void btMenu_Click()
    {
        windowManager.popWindow(this, () => windowManager.pushWindow(WindowManager.Window.MainMenu));
    }

    protected override bool _playWindowMusic()
    {
        GameManager.S.prefabs.playMusic(GameManager.S.prefabs.mMainMenu);
        return true;
    }
}
