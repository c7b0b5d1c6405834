/*
 * Announces a newly unlocked weapon: the shotgun picture when the current weapon is the pistol,
 * the machinegun picture otherwise. The weapon picture rotates and scales in, and when its scale
 * ends the shine appears with a second sound. Clicks are ignored until visibleTimeout seconds have
 * passed; after that a click pops the window and opens EndGame.
 */
using UnityEngine;

class Window_UnlockWeapon: Core.BaseWindow
{
    public tk2dSprite imgWeapon;
    public tk2dSprite imgShine;

    public AudioClip sShow;
    public AudioClip sGet;
    
    public float visibleTimeout = 3;
    /// <summary>
    /// Positive while counting down, -1 once clicks are accepted.
    /// </summary>
    float _visibleTimeout = -1;
    
    public override void onShow(params object[] args)
    {
        base.onShow(args);

        imgShine.setVisible(false);

        var w = GameManager.S.player.currentWeapon;

        _visibleTimeout = visibleTimeout;
        
        if (w == GameData.Weapon.pistol)
        {
            imgWeapon.SetSprite("you_got_a_shotgun");
        }
        else
        {
            imgWeapon.SetSprite("you_got_a_machinegun");
        }

        imgWeapon.GetExistingComponent<ttRotate>().play();
        imgWeapon.GetExistingComponent<ttScale>().IsEnabled = true;
        
        GameManager.S.prefabs.playOneShot(sShow, true);
        
        GoogleAnalytics.LogScreen("UnlockWeapon");
    }

    void onWindow_Click()
    {
        // Only the expired value -1 allows closing, e.g. with visibleTimeout 3 clicks in the first
        // 3 seconds do nothing.
        if (_visibleTimeout < 0)
        {
            _close();
        }
    }

    public override void onCreate()
    {
        base.onCreate();
        
        // Hooked in onCreate, so the handler is not added again on each onShow.
        imgWeapon.GetExistingComponent<ttScale>().OnEnd += r =>
        {
            imgShine.GetExistingComponent<ttRotate>().play();
            imgShine.GetExistingComponent<ttScale>().IsEnabled = true;
            imgShine.setVisible(true);
            
            GameManager.S.prefabs.playOneShot(sGet, true);
        };
    }

    public override void onHide(System.Action executeOnHide)
    {
        base.onHide(executeOnHide);
    }

    void _close()
    {
        windowManager.popWindow(this, () => windowManager.pushWindow(Core.WindowManager.Window.EndGame));
    }
    
    protected override void _onUpdate(float dt)
    {
        if (_visibleTimeout > 0)
        {
            _visibleTimeout -= dt;
            if (_visibleTimeout <= 0)
            {
                // Set to -1 so both the countdown and the click check see it as expired.
                _visibleTimeout = -1;
            }
        }
    }
}
