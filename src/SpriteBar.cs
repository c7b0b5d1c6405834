/*
 * Shows one heart sprite per player hit point in a row. It rebuilds the row whenever the count
 * changes, taking hit points from Level.S, or the default lives when there is no level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class SpriteBar : MonoBehaviour {

    public GameObject heartPrefab;
    public float spacing = 10f;

    private List<GameObject> _hearts = new List<GameObject>();

	void Start () {
        if(!Application.isPlaying)
            return;
        _updateView();
	}
	
	void Update () {
        if(_hearts.Count != _getHitPoints()) {
            _updateView();
        }
	}

    private int _getHitPoints() {
        return Level.S == null ? Core.GameConstants.G_PLAYER_LIVES : Level.S.hitPoints;
    }

    private void _updateView() {

        int hitPoints = _getHitPoints();

        while (_hearts.Count < hitPoints) {
            GameObject heart = this.instantiateChild(heartPrefab);
            _hearts.Add(heart);
        }
        // Extra hearts are removed from the end.
        while (_hearts.Count > hitPoints) {
            GameObject heart = _hearts[_hearts.Count - 1];
            _hearts.RemoveAt(_hearts.Count - 1);
            Destroy(heart);
        }

        // Hearts sit left to right: widths of 20 with spacing 10 give x = 0, 30, 60.
        float posX = 0;
        foreach (var obj in _hearts) {
            tk2dBaseSprite sprite = obj.GetComponent<tk2dBaseSprite>();
            obj.transform.setX(posX);
            posX += sprite.GetBounds().size.x + spacing;
        }
    }
}
