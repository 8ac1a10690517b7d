using UnityEngine;
using System.Collections;

public enum FadeState { IN, OUT }

/// <summary>
/// Fades the full-screen panel on this object in (to black) or out over the given time; at the end,
/// when asked to, it tells the target OnFadeIn or OnFadeOut.
/// </summary>
[System.Serializable]
public class ScreenFade : MonoBehaviour {
	
	public virtual IEnumerator Fade(FadeState state, float time, bool notify, GameObject target) {
		UIPanel panel = (UIPanel)GetComponent(typeof(UIPanel));
		float i = 0;
		float rate = 1.0f/time;
		while (i < 1.0f) {
			i += rate*Time.deltaTime;
			if(state == FadeState.IN)
				panel.alpha = Mathf.Lerp(0,1,i);
			else
				panel.alpha = Mathf.Lerp(1,0,i);
			yield return null;
		}
		if(notify && target != null)
			target.SendMessage(state == FadeState.IN ? "OnFadeIn" : "OnFadeOut", SendMessageOptions.DontRequireReceiver);
	}
}
