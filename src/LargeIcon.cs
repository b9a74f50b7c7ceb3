/*
 * A component whose only data is one Monster.Id, set per instance.
 */
using UnityEngine;

public class LargeIcon : MonoBehaviour 
{
	public Monster.Id iconId;
	
}
