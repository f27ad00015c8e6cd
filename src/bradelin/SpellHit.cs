/*
 * Makes a projectile deal 3 damage, credited to the hero, to any object tagged "Foe" it touches,
 * then removes itself; other triggers leave it intact.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[System.Serializable]
public class SpellHit : MonoBehaviour {
    public SpellHit() {
    }

    public void Start() {
    }

    public void Update() {
    }

    public void OnTriggerEnter2D(Collider2D other) {
    Debug.Log("Hit!");
        if (other.tag == "Foe") {
            Creature script = other.gameObject.GetComponent("Creature") as Creature;
            script.ChangeHealth(-3, true);

            GameObject.Destroy(gameObject);
        }
    }
}
