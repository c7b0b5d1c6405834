/*
 * Lets the player browse levels with left and right buttons, using the player's nextLevel as the
 * cursor; it wraps around at both ends and starts at the first level on each show.
 * _updateLevelView refreshes the image, number, lock icon and start button, and sets the player's
 * current weapon to that level's weapon. An index at or past numLevels switches to a full-version
 * screen with the machinegun and the shop button.
 */
using UnityEngine;

using Core;

class Window_SelectLevel: Core.BaseWindow
{
    public TextNumView txtLevel;
    public tk2dSprite imgLevel;
    public tk2dSprite imgLock;

    public GameObject btStart;
    public GameObject btShop;
    
    public tk2dSprite imgFullVersion;

	void _updateLevelView()
    {
        var levels = GameData.Data.S.levels;
        int level = GameManager.S.player.nextLevel;
        // True when the cursor is at or beyond the last level index.
        bool endOfLevels = level >= GameData.Player.numLevels;
        
        if (endOfLevels)
        {
            txtLevel.setVisible(false);
            imgLevel.setVisible(false);
            imgLock.setVisible(false);
            
            imgFullVersion.gameObject.SetActive(true);
            
            GameManager.S.player.currentWeapon = GameData.Weapon.machinegun;
            
            btStart.setVisible(false);
            if (btShop != null)
            {
                btShop.setVisible(true);
            }
            
            _hideWeaponView();
        }
        else
        {
            txtLevel.setVisible(true);
            imgLevel.setVisible(true);
            
            if (imgFullVersion != null)
            {
                imgFullVersion.gameObject.SetActive(false);
            }
            
            imgLevel.SetSprite(levels[level].uiImage);
            txtLevel.Value = level + 1;
            
            bool hasLevel = GameManager.S.player.hasLevel(level);
            
            // The lock icon is shown only for levels the player does not have.
            imgLock.GetComponent<MeshRenderer>().enabled = !hasLevel;
            
            // Locked levels hide the start button, and btSelect_Click checks the same condition.
            btStart.setVisible(hasLevel);
            if (btShop != null)
            {
                btShop.setVisible(false);
            }
            
            GameManager.S.player.currentWeapon = levels[level].WeaponType;
            _updateWeaponView();
        }
	}
	
	public override void onShow(params object[] args)
	{
		base.onShow(args);
		
        // Every show resets the cursor to the first level.
        GameManager.S.player.nextLevel = 0;
	    _updateLevelView();
        
        GoogleAnalytics.LogScreen("SelectLevel");
	}

    void btSelect_Click()
	{
        int level = GameManager.S.player.nextLevel;
        
		if (!GameManager.S.player.hasLevel(level))
			return;

            windowManager.popWindow(this, () =>
            {
                GameManager.S.switchState(GameManager.State.LoadingGame);
            });
	}
	
	void btBack_Click()
	{
		windowManager.popWindow(this, () => windowManager.pushWindow(WindowManager.Window.MainMenu));
	}

	void btLeft_Click()
	{
        GameManager.S.player.nextLevel--;
        if (GameManager.S.player.nextLevel < 0)
        {
            // Wraps backward, e.g. with 10 levels, left from 0 goes to 9.
            GameManager.S.player.nextLevel = GameData.Player.numLevels-1;
        }
        _updateLevelView();
	}
	
	void btRight_Click()
	{
        GameManager.S.player.nextLevel++;
        if (GameManager.S.player.nextLevel >= GameData.Player.numLevels)
        {
            // Wraps forward, e.g. with 10 levels, right from 9 goes to 0.
            GameManager.S.player.nextLevel = 0;
        }
        _updateLevelView();
	}
	
	protected override bool _playWindowMusic()
	{
		GameManager.S.prefabs.playMusic(GameManager.S.prefabs.mMainMenu);
		return true;
	}
}
