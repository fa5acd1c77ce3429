/*
 * Keeps its GameObject alive across scene loads from Awake on.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	void Awake(){

		DontDestroyOnLoad (gameObject);
	}

}
