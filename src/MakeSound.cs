/*
 * MakeFootStep plays the left footstep clip for 1 and the right clip for any other value, but only
 * while the player is walking.
 */
using UnityEngine;

public class MakeSound : MonoBehaviour 
{

	public void MakeFootStep(int i) 
	{
		if(GameLogic.Instance.player.PlayerState == Player.State.Walking)
		{
			if(i == 1)
			{
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.FootStepLeft);
			}
			else
			{
				GameLogic.Instance.audioMng.Play(AudioMng.Clip.FootStepRight);
			}
		}
	}
}
