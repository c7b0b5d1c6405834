using UnityEngine;

namespace Core
{
    /// <summary>
    /// Takes a shot or tap that GameInput's hit test found on this object's collider.
    /// </summary>
    interface IUserIntractive
    {
        void onHitTest(Vector3 point, GameData.Weapon weapon, GameObject obj);
    }
}
