/*
 * Shows a full-version window that closes on a click or after visibleTimer seconds, then opens the
 * end-game window.
 */
using System;
using UnityEngine;
using Core;

class Window_FullVersion : BaseWindow {

    public float visibleTimer = 10;
    private float _visibleTimer = -1;

    public override void onShow(params System.Object[] args) {

        base.onShow(args);
        
        // The countdown restarts on every show; at zero, _onUpdate closes the window as if it were
        // clicked.
        _visibleTimer = visibleTimer;

		GoogleAnalytics.LogScreen("FullVersion"); 
	}

    private void onWindow_Click() {

			_close();
    }

    public override void onCreate() {
        base.onCreate();
	}

    public override void onHide(Action executeOnHide) {
        GameManager.S.prefabs.stopMusic();
        base.onHide(executeOnHide);
    }

    /// <summary>
    /// The EndGame window is pushed only once this one is popped.
    /// </summary>
    private void _close() {
		windowManager.popWindow(this, delegate {
			windowManager.pushWindow(Core.WindowManager.Window.EndGame);
		});
    }

    protected override void _onUpdate(float dt) {
        if(_visibleTimer > 0) {
            _visibleTimer -= dt;
            if(_visibleTimer <= 0) {
                _visibleTimer = -1;

                onWindow_Click();
            }
        }
    }
}
