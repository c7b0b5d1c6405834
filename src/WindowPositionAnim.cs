/*
 * Relays an animation-completed call to the OnAnimCompleted listener, if one is set.
 */
using UnityEngine;
using System;

class WindowPositionAnim : MonoBehaviour {

    public float positionK;

    public System.Action OnAnimCompleted;

    public void onAnimCompleted() {
        if (OnAnimCompleted != null) {
            OnAnimCompleted();
        }
    }


}
