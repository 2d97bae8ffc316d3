using UnityEngine;

/// <summary>
/// The game's numbered sound effects. Play picks clip whichSound and plays it through the brain of
/// the scene (MotherBrain in a match, MenuBrain in the menus), which owns the speakers and volumes.
/// </summary>
[System.Serializable]
public class SoundMachine : MonoBehaviour
{
	public AudioClip[] 	clips;
	public MotherBrain 	motherBrain;
	public MenuBrain 	menuBrain;

	public virtual void Awake()
	{
		motherBrain = (MotherBrain)FindObjectOfType(typeof(MotherBrain));
		menuBrain = (MenuBrain)FindObjectOfType(typeof(MenuBrain));
	}

	/// <summary>
	/// Sound numbers come from code and data; -1 (no sound) plays nothing.
	/// </summary>
	public virtual void Play(int whichSound)
	{
		if (whichSound < 0)
			return;
		if (motherBrain)
			motherBrain.PlaySound(clips[whichSound], 1, 1);
		else
			menuBrain.PlaySound(clips[whichSound], 1, 1);
	}
}
