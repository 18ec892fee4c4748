/*
 * Plain data for hallway dialogs: a clip with its play time and a pause flag, and a pair of text
 * and audio record arrays. Constructors without a time use the clip's length.
 */
using UnityEngine;

public struct RecordDialogAudio
{
	public AudioClip   audio;
	public float       time;
	public bool isNotPausing;

	public RecordDialogAudio( AudioClip au ,  bool pau = false)
	{
		audio = au; 
		time  = au.length;
		isNotPausing = pau;
	}
	public RecordDialogAudio( AudioClip au , float ti ,  bool pau = false)
	{
		audio = au; 
		time  = ti;
		isNotPausing = pau;
	}
	public RecordDialogAudio( string au ,  bool pau = false)
	{
		// Resources.Load returns null when nothing matches the path, and the cast gives null for a
		// non-clip asset; reading length then throws.
		audio = (Resources.Load(au)) as AudioClip; 
		time  = audio.length;
		isNotPausing = pau;
	}
	public RecordDialogAudio( string au , float ti ,  bool pau = false)
	{
		audio = (Resources.Load(au)) as AudioClip; 
		time  = ti;
		isNotPausing = pau;
	}
}

public struct DialogData
{
	public DialogViewer.RecordDialog[] text;
	public RecordDialogAudio           [] audio;

	public DialogData(DialogViewer.RecordDialog[] te , RecordDialogAudio[] au)
	{
		text = te;
		audio = au;
	}
}
