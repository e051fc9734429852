/*
 * Adds a picture to the message dialog: the text is set and committed, then the sprite switches
 * collection and selects the named frame.
 */
using UnityEngine;

public class motifyMenu_messageSprite : notifyMenu_message {
	[SerializeField]
	private tk2dSprite mSprite;

	public void SetMessageSprite(string message, tk2dSpriteCollectionData spriteData, string spriteID){
		messageTextMesh.text = message;
		messageTextMesh.Commit();
		mSprite.SwitchCollectionAndSprite(spriteData, 0);
		mSprite.spriteId = mSprite.GetSpriteIdByName(spriteID);
	}
}
