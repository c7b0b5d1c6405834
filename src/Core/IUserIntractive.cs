using UnityEngine;

namespace Core
{
    // Takes a shot or tap that GameInput's hit test found on this object's collider.
    interface IUserIntractive
    {
        void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj);
    }
}
