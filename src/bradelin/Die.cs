/*
 * Removes its own GameObject three seconds after Start runs.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[System.Serializable]
public class Die : MonoBehaviour {
	
    public void Start() {
        GameObject.Destroy(gameObject, 3f);
    }
	
	
	public void Update() {}
	
}
