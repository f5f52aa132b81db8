/*
 * Runs a treasure box whose only feature is the open-box button. Selecting it plays a box sound.
 */
using UnityEngine;

public class TreasureBox : BuildingObject
{
	protected override void Start()
	{
		base.Start();
		
		_Features = new FeatureButton[]{FeatureButton._OpenBoxButton};
	}

	public override void Select()
	{
		base.Select ();
		
		AudioClip audioclip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", "Box1");
		// The clip plays through the AudioSource attached to the option manager's object, and the
		// sound is skipped if either the source or the clip is missing.
		AudioSource audioSource = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;

		if (audioSource != null && audioclip != null) {
			audioSource.clip = audioclip;
			audioSource.Play ();
			Debug.Log ("1");
		}
	}
}
