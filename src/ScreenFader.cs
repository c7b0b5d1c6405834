/*
 * Registers itself as the static S instance and starts hidden.
 */
using UnityEngine;

class ScreenFader : MonoBehaviour {
    public static ScreenFader S = null;

	void Start () {
        S = this;
        this.setVisible(false);
	}

    void OnDestroy() {
        S = null;
    }
}
