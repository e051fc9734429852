/*
 * Extends the message popup with a monster name and a monster model, which is spawned from a
 * prefab, parented under a placeholder and moved, with its whole hierarchy, onto layer 15.
 */
using UnityEngine;

public class notifyMenu_monsterBook : notifyMenu_message 
{
	

	[SerializeField]
	tk2dTextMesh mNameTxt;
	[SerializeField]
	GameObject monterPlace;

	/// <summary>
	/// Sets the message note menu
	/// </summary>
	/// 
	public void SetMessageMob(string message,string mName,GameObject monsterPrefab)
	{
		
		messageTextMesh.text = message;
		// maxChars is set to the text length so the full message fits.
		messageTextMesh.maxChars = message.Length;
		messageTextMesh.Commit();
		mNameTxt.text = mName;
		mNameTxt.maxChars = mName.Length;
		mNameTxt.Commit();
		GameObject go = Instantiate(monsterPrefab,new Vector3(0,0,0), Quaternion.identity) as GameObject;
		go.transform.parent = monterPlace.transform;
	
		go.transform.localPosition = new Vector3(0,0,0);
		changeLayer(go,15);
		
	}

	/// <summary>
	/// Sets the object's layer, then recurses into every child so that all descendants end up on
	/// the same layer.
	/// </summary>
	void changeLayer(GameObject g, int layerVal)
	{
		g.layer = layerVal;
		foreach (Transform child in g.transform) 
		{
			child.gameObject.layer = layerVal;
			changeLayer(child.gameObject, layerVal);
		}
	}

}
