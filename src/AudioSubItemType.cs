using UnityEngine;

/// <summary>
/// It determines whether AudioSubItem is clip that needs to be played or another AudioItem.
/// </summary>
public enum AudioSubItemType
{
	/// <summary>
	/// Regular AudioClip.
	/// </summary>
	Clip,
	
	/// <summary>
	/// Another AudioItem that needed to be played.
	/// </summary>
	Item
}
