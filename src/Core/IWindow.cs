using System;

namespace Core
{
    /// <summary>
    /// A window of WindowManager's stack.
    /// </summary>
    interface IWindow
    {
        void setManager(WindowManager manager);
        void onCreate();
        void onShow(params object[] args);
        /// <summary>
        /// Calls executeOnHide exactly once, when the window is hidden.
        /// </summary>
        void onHide(Action executeOnHide);
        /// <summary>
        /// True = the back press was handled.
        /// </summary>
        bool onBackButton();
    }
}
