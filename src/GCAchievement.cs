/*
 * Holds a string identifier and a float value, both set by the constructor.
 */
using UnityEngine;
public class GCAchievement 
{
	public string ID;
	public float fValue;
	
	public GCAchievement(string id, float value)
	{
		ID = id;
		fValue = value;
	}

}
