using System;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Base of the Window_* classes. A window counts as shown from the frame after onShow; while
    /// shown, _onUpdate runs on real time, so windows run while the game is paused.
    /// </summary>
    abstract class BaseWindow : MonoBehaviour, IWindow
    {
        /// <summary>
        /// Pictures of the current weapon, indexed by GameData.Weapon.
        /// </summary>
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
            // A window with music of its own starts it here.
            _playWindowMusic();
        }

        public virtual void onHide(Action executeOnHide)
        {
            windowVisible = false;
            _showPending = false;
            if (OnBeforeSetVisible != null)
                OnBeforeSetVisible(false);
            gameObject.SetActive(false);
            if (OnAfterSetVisible != null)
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
            for (int i = 0; i < weaponViews.Length; i++)
                weaponViews[i].SetActive(i == index);
        }

        /// <summary>
        /// Social rate button (sent by tk2dUIItem): no store or network here, the press is only reported.
        /// </summary>
        protected void btSocial_rate_Click()
        {
            if (OnSocialButtonPress != null)
                OnSocialButtonPress();
        }

        /// <summary>
        /// Protected so that the engine finds it on every subclass.
        /// </summary>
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
