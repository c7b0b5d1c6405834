/*
 * Hooks a pooled object gets before being locked and before being unlocked.
 */
namespace ttCore {
    interface IPoolObject {
        void onBeforeLock ();
        void onBeforeUnlock ();
    }
}
