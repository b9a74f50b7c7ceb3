/*
 * A colour button that passes its Id to gameUI.AddToSequence when clicked.
 */
using UnityEngine;

public class Sequence : MonoBehaviour {

    public enum Id { Yellow, Red, Blue, Green, Count }
	
    public Id seqID;
    
    public Id SeqID
    {
        get { return seqID; }
        set { seqID = value; }
    }
    

    public void OnClick()
    {
        GameLogic.Instance.gameUI.AddToSequence(seqID);
    }

}
