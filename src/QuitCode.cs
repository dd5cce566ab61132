using UnityEngine;
using System.Diagnostics;

public class QuitCode : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	void OnApplicationQuit () {
		if (!Application.isEditor){
			// Outside the editor the process is killed after quit.
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}
	}

}
