// Stand-in for NGUI, the UI kit: the widgets keep their values and nothing is drawn; only the members
// the scripts call.
using UnityEngine;
using AnimationOrTween;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
}

public class UIGrid : MonoBehaviour { }

public class UIPopupList : MonoBehaviour
{
	public string selection;
}

public class UIInput : MonoBehaviour
{
	public string text = "";
	public Color activeColor = Color.black;
	public bool selected;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

/// <summary>Fades the panel on its object from one alpha to another over its duration.</summary>
public class TweenAlpha : MonoBehaviour
{
	public float from = 1, to = 0, duration = 1;
	float factor = 1;
	bool forward = true;

	public void Play(bool forward)
	{
		this.forward = forward;
		factor = 0;
	}

	void Update()
	{
		if (factor >= 1)
			return;
		factor = Mathf.Min(1, factor + Time.deltaTime / duration);
		GetComponent<UIPanel>().alpha = forward ? Mathf.Lerp(from, to, factor) : Mathf.Lerp(to, from, factor);
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}
}

/// <summary>Plays a clip of an animation; forward shows its object, reverse hides it.</summary>
public class ActiveAnimation
{
	public static void Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		anim.gameObject.SetActive(playDirection != Direction.Reverse);
		anim.Play(clipName);
	}
}

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Forward = 1 }
	public enum EnableCondition { DoNothing }
	public enum DisableCondition { DoNotDisable }
}
