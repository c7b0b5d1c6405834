using System;

namespace Core
{
    // A window of WindowManager's stack.
    interface IWindow
    {
        void setManager(WindowManager manager);
        void onCreate();
        void onShow(params object[] args);
        // Calls executeOnHide exactly once, when the window is hidden.
        void onHide(Action executeOnHide);
        // True = the back press was handled.
        bool onBackButton();
    }
}
