/*
 * On enable, swaps the sprite for screens wider than 3:2.
 */
using UnityEngine;

[System.Serializable]
public class HDSpriteReplacer : MonoBehaviour 
{
	public UISprite mySprite;
	public string replaceSpriteName;
	public virtual void OnEnable() {
		float deviceRatio = (float)Screen.currentResolution.width / Screen.currentResolution.height;
		// A 1920x1080 screen gives 1.78, so the sprite swaps; exactly 3:2 does not.
		if (deviceRatio > 1.5f)
			mySprite.spriteName = replaceSpriteName;
	}
}
