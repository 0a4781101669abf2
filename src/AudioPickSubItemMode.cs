using UnityEngine;

/// <summary>
/// Determines the way representing AudioItems are picking SubItems for playing.
/// </summary>
public enum AudioPickSubItemMode
{
	/// <summary>
	/// Unity serializes enum fields by integer value, so inserting or reordering members changes
	/// which mode saved assets select.
	/// </summary>
	Disabled,

	/// <summary>
	/// Selects random SubItem for each play request
	/// </summary>
	Random,

	/// <summary>
	/// Selects random SubItem for each play request but won't play same SubItem twice
	/// </summary>
	RandomNotSameTwice,

	/// <summary>
	/// Starts with the first SubItem and plays next SubItem from SubItems list for each play request 
	/// (starts with one after started)
	/// </summary>
	Sequence,

	/// <summary>
	/// Starts with random SubItem and plays next SubItem from SubItems list for each play request 
	/// (starts with one after started)
	/// </summary>
	SequenceWithRandomStart,

	/// <summary>
	/// Plays all SubItems simultaneously
	/// </summary>
	AllSimultaneously,

	/// <summary>
	/// Plays two SubItems simultaneously
	/// </summary>
	TwoSimultaneously,

	/// <summary>
	/// Plays only using AudioSubItems with "Start" and "Loop" types. 
	/// "Loop" AudioSubItem plays only when full "loop" cycle finished during current play "phase"(until StopSound call). 
	/// Not picked AudioSubItems are skipped. If "End" AudioSubItem exist and is picked, "Start" AudioSubItem will be picked on next play call, 
	/// if "End" AudioSubItem do not exist, "Start" AudioSubItem will be picked anyway, "loop" AudioSubItem will be ignored.
	/// </summary>
	StartLoopSequenceWithFirst,
	
	/// <summary>
	/// Plays two SubItems simultaneously at random but won't play same two SubItems twice
	/// </summary>
	RandomNotSameTwiceOddsEvens
}
