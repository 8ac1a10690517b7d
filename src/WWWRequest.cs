using UnityEngine;
using System.Collections;

/// <summary>
/// Made once by the menu from its prefab and kept across levels. Request waits on a WWW and tells the
/// listeners of the static events how it went.
/// </summary>
[System.Serializable]
public class WWWRequest : MonoBehaviour {
	
	public static WWWRequest instance;
	public static event System.Action<string> onRequestSuccess;
	public static event System.Action onRequestFail;
	
	public virtual void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public virtual IEnumerator Request(string url) {
		WWW w = new WWW(url);
		yield return w;
		
		if(w.error == null) {
			if(onRequestSuccess != null)
				onRequestSuccess(w.text);
		}
		else if(onRequestFail != null) {
			onRequestFail();
		}
	}
}
