[System.Serializable]
public class Conversation {
	//Conversation object with two lines
	
	public int startingSpeaker;
	public UnityEngine.GameObject person1;
	public UnityEngine.GameObject person2;
	public string[] speech1;//beginning of convo, eg."Hello there..."
	public string[] speech2;//response, eg. "Head down that path."
	}
