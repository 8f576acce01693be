using UnityEngine;

public class StringDataScript : MonoBehaviour {

    //그리드 안에 string들을 참조하여 
    // dictionary형식으로 key:상수, val:실제문장 변환
    public string key;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
