// Stand-in for the Flurry analytics SDK's manager on the FlurryManager prefab: like the SDK's object it
// keeps itself across levels; nothing is reported anywhere.
using UnityEngine;

public class FlurryManager : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
