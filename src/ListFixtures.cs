using UnityEngine;

[System.Serializable]
public class ListFixtures : MonoBehaviour 
{
	
	/// <summary>
	/// Three labels assigned in the inspector; nothing here fills them yet.
	/// </summary>
	public UILabel noLabel;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	
	// Use this for initialization
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
}
