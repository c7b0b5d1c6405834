using UnityEngine;

class GameStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // The start scene begins the state machine at Init. This relies on GameManager.S having
        // been set in Awake.
        GameManager.S.switchState(GameManager.State.Init);
	}
}
