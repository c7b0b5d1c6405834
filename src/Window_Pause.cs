/*
 * Pauses game time and shows the screen fader while open. Closing through continue pops the window
 * and unpauses once the pop finishes. Menu and restart instead mark the game as terminating and
 * switch to Init or LoadingGame after the pop. The fader is hidden by appending to the hide
 * callback.
 */
using UnityEngine;

class Window_Pause: Core.BaseWindow
{
    tk2dSprite _pFader;

    public override void onShow(params object[] args)
    {
        ttCore.GameTime.gamePaused = true;
        
        base.onShow(args);
        if (ScreenFader.S != null)
            ScreenFader.S.setVisible(true);

        _updateWeaponView();
        
        GoogleAnalytics.LogScreen("Pause");
    }

    public override void onHide(System.Action executeOnHide)
    {
        // Chained onto the caller's callback so the fader is hidden together with whatever the
        // caller runs on hide.
        executeOnHide += () =>
        {
            if (ScreenFader.S != null)
                ScreenFader.S.setVisible(false);
        };
        
        base.onHide(executeOnHide);
    }
    
    void btMenu_Click()
    {
        // Clicks are ignored unless windowVisible is set.
        if (!windowVisible)
            return;

        ttCore.GameTime.gameTerminating = true;
        windowManager.popWindow(this, () => GameManager.S.switchState(GameManager.State.Init));
    }

    void btRestart_Click()
    {
        if (!windowVisible)
            return;

        ttCore.GameTime.gameTerminating = true;
        windowManager.popWindow(this, () => GameManager.S.switchState(GameManager.State.LoadingGame));
    }

    void btContinue_Click()
    {
        if (!windowVisible)
            return;

        // Game time stays paused until the pop completes.
        windowManager.popWindow(this, () => ttCore.GameTime.gamePaused = false);
    }
}
