/*
 * Plays a slideshow of story sprites, the ending set when opened during PlayGame and the intro set
 * otherwise. Each frame advances on a click or after frameTimer seconds, and _nextFrame always
 * points one past the frame on screen. Advancing past the last frame closes the window, going to
 * Credits after the ending or loading the game after the intro.
 */
using UnityEngine;

class Window_Story: Core.BaseWindow
{
    public float frameTimer = 10;
    /// <summary>
    /// Countdown for the current frame; -1 means idle.
    /// </summary>
    float _frameTimer = -1;
    
    public tk2dSprite imgStory;
    public AudioClip sClick;
    
    bool _fromGame;
    
    string[] _story;
    int _nextFrame;
    
    private static string[] startingStory = {
        "intro_01",
        "intro_02",
        "intro_03",
        "intro_04",
        "intro_05",
        "intro_06"
    };

    private static string[] endingStory = {
        "final_01",
        "final_02",
        "final_03",
        "final_04"
    };
    
    public override void onShow(params object[] args)
    {
        base.onShow(args);
        GameManager.S.prefabs.playMusic(GameManager.S.prefabs.mMainMenu);
        
        _fromGame = GameManager.S.CurrentState == GameManager.State.PlayGame;
        
        _story = _fromGame ? endingStory : startingStory;
        _setNextFrame();
        
        GoogleAnalytics.LogScreen("Story");
    }
    
    void onWindow_Click()
    {
        GameManager.S.prefabs.playOneShot(sClick);
        
        // Because _nextFrame already points past the shown frame, the click after the sixth intro
        // frame (index 6 of 6) closes.
        if (_nextFrame >= _story.Length)
        {
            _close();
        }
        else
        {
            _setNextFrame();
        }
    }

    void onContinue_Click()
    {
        _close();
    }
    
    public override void onCreate()
    {
        base.onCreate();
    }

    public override void onHide(System.Action executeOnHide)
    {
        // Stops the music that onShow started.
        GameManager.S.prefabs.stopMusic();
        base.onHide(executeOnHide);
    }

    void _setNextFrame()
    {
        imgStory.SetSprite(_story[_nextFrame]);
        _frameTimer = frameTimer;
        ++_nextFrame;
    }

    void _close()
    {
        if (_fromGame)
        {
            windowManager.popWindow(this, () => windowManager.pushWindow(Core.WindowManager.Window.Credits));
        }
        else
        {
            windowManager.popWindow(this, () => GameManager.S.switchState(GameManager.State.LoadingGame));
        }
    }
    
    protected override void _onUpdate(float dt)
    {
        if (_frameTimer > 0)
        {
            _frameTimer -= dt;
            if (_frameTimer <= 0)
            {
                _frameTimer = -1;
                // The timeout reuses the click path, so it also plays the click sound and may
                // close the window.
                onWindow_Click();
            }
        }
    }
}
