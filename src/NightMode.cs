/*
 * Turns a tinted color-correction component on for night and off for day; it starts disabled.
 */
using UnityEngine;

class NightMode : MonoBehaviour
{
	ttColorCorrectionTinted _colorCorrection;
	
	void Awake()
	{  
		_colorCorrection = GetComponent<ttColorCorrectionTinted>();
		_colorCorrection.enabled = false;	
	}
	
	public void setNight()
	{
		_colorCorrection.enabled = true;
	}
	
	public void setDay()
	{
		_colorCorrection.enabled = false;
	}
}
