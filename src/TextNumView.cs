/*
 * Draws an integer as a row of digit sprites, with optional heading and ending sprites, and reuses
 * hidden sprites from a pool. Setting Value or Visible redraws through _updateView, which places
 * sprites right to left from x = 0 and then shifts them for the chosen alignment. Digit sprite
 * names are read from the prefab on first use, so Value can be set before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class TextNumView : MonoBehaviour {
    public enum Align {
        right,
        left,
        center,
    }

    public int  initialValue;

    private int _value;

    public GameObject   numberPrefab;
    public string       headingName;
    public string       endingName;

    private float _itemSizeX;

    /// <summary>
    /// Sprite names for digits 0 to 9; null until _init runs.
    /// </summary>
    private string[] 	_names;
    public Align    textAlign;
    public float    spacingX = 1;

    private const int HEADING_NAME  = 10;
    private const int ENDING_NAME   = 11;

    private List<tk2dSprite> _visible = new List<tk2dSprite>();
    private List<tk2dSprite> _invisible = new List<tk2dSprite>();

    public bool Visible {
        get { return _visibleFlag; }
        set {
            if(_visibleFlag != value) {
                _visibleFlag = value;  
                _updateView();
            }
        }
    }

    private bool _visibleFlag = true;

    void Start () {
        if(!Application.isPlaying)
            return;
        _init();
    }

    private bool _init() {
        if (_names != null) {
            return false;
        }
        tk2dSprite sprite 	= numberPrefab.GetComponent<tk2dSprite>();
        Bounds bounds 		= sprite.GetBounds();
		_itemSizeX 			= bounds.size.x;

		string spriteName = numberPrefab.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
		// Keeps the prefix up to and including the first underscore: "num_5" gives "num_", so the
		// digits map to "num_0" through "num_9".
		string splitter = spriteName.Substring(0, spriteName.IndexOf('_') + 1);

		_names = new String[HEADING_NAME];
		for (int i = 0; i <= 9; i++) {
			_names[i] = splitter + i;
		}
        _setValue(initialValue);
        return true;
    }

    public int Value {
        get { return _value; }
        set {
            // _setValue keeps initialValue equal to _value, so an unchanged value is skipped.
            if(value != _value || value != initialValue) {
                _setValue(value);
            }
        }
    }

    private void _setValue(int value) {
        initialValue = _value = value;
        _init();
        _updateView();
    }

    private void _updateView() {
        foreach (var item in _visible) {
			item.setVisible(false);
		}

        _invisible.AddRange(_visible);
        _visible.Clear();

        if(!_visibleFlag)
            return;

        float posX = 0;

        if(!String.IsNullOrEmpty(endingName)) {
            _addDigit(ENDING_NAME, ref posX);
        }

        // Zero and negative values draw a single 0.
        if (_value <= 0) {
            _addDigit(0, ref posX);
        } else {
		    // The least significant digit comes first, and each digit sits one step further left.
		    for (int rest = _value; rest > 0; rest /= 10) {
                _addDigit(rest % 10, ref posX);
            }
        }

        if(!String.IsNullOrEmpty(headingName)) {
            _addDigit(HEADING_NAME, ref posX);
        }

        int d = _numDigits(_value);

        // Width from the rightmost to the leftmost sprite: for 123 with size 10 and spacing 1,
        // positions 0, -11 and -22 give dPos 22, and left alignment shifts them to 22, 11 and 0.
        float dPos = (d - 1) * (_itemSizeX + spacingX);
        
        float dX = 0;
        switch (textAlign) {
            case Align.left:
                dX = dPos;
                break;
            case Align.right:
                dX = 0;
                break;
            case Align.center:
                dX = dPos / 2;
                break;
        }
        if(dX != 0) {
            foreach (tk2dSprite item in _visible) {
                item.transform.setX( item.transform.localPosition.x + dX);
            }
        }
    }

    private void _addDigit(int number, ref float posX) {
        tk2dSprite item = null;
        // Reuses the last pooled sprite before instantiating a new child.
        if(_invisible.Count > 0) {
            item = _invisible[_invisible.Count - 1];
            item.setVisible(true);
            _invisible.RemoveAt(_invisible.Count - 1);
        } else {
            var go = Instantiate(numberPrefab) as GameObject;
            gameObject.addChildResetPRS(go);
            item = go.GetComponent<tk2dSprite>();
        }
        if (number == HEADING_NAME) {
            item.SetSprite(headingName);
        } else
        if (number == ENDING_NAME) {
            item.SetSprite(endingName);
        } else {
            item.SetSprite(_names[number]);
        }
        _visible.Add(item);
        item.transform.setX(posX);
        posX -= (_itemSizeX + spacingX);
    }

    /// <summary>
    /// Counts the sprites drawn, heading and ending included, matching the digit loop for positive
    /// values.
    /// </summary>
    private int _numDigits(int v) {
        return (v <= 0 ? 1 : Mathf.FloorToInt(Mathf.Log10(System.Math.Abs(v)) + 1)) +
                (String.IsNullOrEmpty(headingName) ? 0 : 1) +
                (String.IsNullOrEmpty(endingName) ? 0 : 1);
    }
}
