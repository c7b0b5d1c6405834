using System;
using UnityEngine;

namespace Core
{
    // Base of the Window_* classes. A window shows at once and counts as shown from its next frame
    // (after the subclass's onShow has run); it hides at once. While shown, its own Update drives
    // _onUpdate with real time, so windows run while the game is paused.
    abstract class BaseWindow : MonoBehaviour, IWindow
    {
        // Optional pictures of the current weapon, indexed by GameData.Weapon (pistol, rifle, machinegun).
        public GameObject[] weaponViews;

        public Action<bool> OnBeforeSetVisible;
        public Action<bool> OnAfterSetVisible;
        public Action OnSocialButtonPress;

        protected WindowManager windowManager;
        protected bool windowVisible { get; private set; }

        bool _showPending;

        public void setManager(WindowManager manager)
        {
            windowManager = manager;
        }

        public virtual void onCreate()
        {
        }

        public virtual void onShow(params object[] args)
        {
            gameObject.SetActive(true);
            _showPending = true;
            if (OnBeforeSetVisible != null)
                OnBeforeSetVisible(true);
            // A window with music of its own starts it here; false leaves the current music playing.
            _playWindowMusic();
        }

        public virtual void onHide(Action executeOnHide)
        {
            bool wasShown = windowVisible || _showPending;
            windowVisible = false;
            _showPending = false;
            if (wasShown && OnBeforeSetVisible != null)
                OnBeforeSetVisible(false);
            gameObject.SetActive(false);
            if (wasShown && OnAfterSetVisible != null)
                OnAfterSetVisible(false);
            if (executeOnHide != null)
                executeOnHide();
        }

        public virtual bool onBackButton()
        {
            return false;
        }

        protected virtual void _onUpdate(float dt)
        {
        }

        protected virtual bool _playWindowMusic()
        {
            return false;
        }

        protected void _updateWeaponView()
        {
            _setWeaponView((int)GameManager.S.player.currentWeapon);
        }

        protected void _hideWeaponView()
        {
            _setWeaponView(-1);
        }

        void _setWeaponView(int index)
        {
            if (weaponViews == null)
                return;
            for (int i = 0; i < weaponViews.Length; i++)
            {
                if (weaponViews[i] != null)
                    weaponViews[i].SetActive(i == index);
            }
        }

        // Social buttons (sent by tk2dUIItem). There is no store or network here: the press is only reported.
        protected void btSocial_rate_Click()
        {
            Debug.Log("Rate: no store page on this platform");
            _socialButtonPressed();
        }

        protected void btSocial_share_Click()
        {
            Debug.Log("Share: no social network on this platform");
            _socialButtonPressed();
        }

        void _socialButtonPressed()
        {
            if (OnSocialButtonPress != null)
                OnSocialButtonPress();
        }

        // Protected so that the engine finds it on every subclass.
        protected void Update()
        {
            if (_showPending)
            {
                _showPending = false;
                windowVisible = true;
                if (OnAfterSetVisible != null)
                    OnAfterSetVisible(true);
            }
            if (windowVisible)
                _onUpdate(Time.deltaTime);
        }
    }
}
