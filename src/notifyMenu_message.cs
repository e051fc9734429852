/*
 * Shows a text popup; SetMessage writes the string and commits it, and disabling drops the
 * closeMenu listener.
 */
using UnityEngine;

public class notifyMenu_message : base_messenger 
{
	
	[SerializeField]
	protected tk2dTextMesh messageTextMesh;
	
	/// <summary>
	/// Sets the message
	/// </summary>
	
	public void SetMessage(string message)
	{
		messageTextMesh.text = message;
		messageTextMesh.Commit();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	void OnDisable()
	{
		Messenger.CoRemoveListener("closeMenu", closeMenu);
	}
}
