/*
 * Tracks a foe's grid position and clamped health; when health reaches zero it spawns a death or
 * vanish effect, credits its dreams to the hero on the object named "Fox" if the hero caused it,
 * and destroys itself.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[System.Serializable]
public class Creature : MonoBehaviour {
	public string creature_name = "Foe";
	public int[] coords;
	public int health;
	public int health_max;
	public int dreams;
	protected Hero hero;
	public Animator animator;
	public GameObject fx_die;
	public GameObject fx_silent_vanish;
	
	/// <summary>
	/// Overwrites any inspector values with fixed defaults; the hero lookup throws if no "Fox"
	/// object with a Hero component exists.
	/// </summary>
	public void Awake() {
		coords = new int[] { 10, 10 };
		health = 3;
		health_max = 4;
		dreams = 1;
		animator = (Animator) GetComponent("Animator");
		animator.speed = 0.3f;
		hero = (Hero) GameObject.Find("Fox").GetComponent("Hero");
	}

	public void SetCoords(int[] new_coords) {
		coords = new_coords;
	}
	
	public void Update() {}
	
	
    public bool ChangeHealth(int n, bool caused_by_hero) {
        int health_before = health;
        // Clamped to 0..health_max; e.g. health 3 with n = -3 gives 0 and triggers Die, while n =
        // +5 gives 4 and returns true.
        health = Mathf.Min(health_max, Mathf.Max(0, checked(health + n)));
        if (health > health_before) {
            return true;
        }
        if (health == 0) {
            Die(caused_by_hero);
            return false;
        }
        return false;
    }

    public void Die(bool slain_by_hero) {
        if (slain_by_hero) {
            GameObject.Instantiate(fx_die, transform.position, transform.rotation);
        }
        else {
            GameObject.Instantiate(fx_silent_vanish, transform.position, transform.rotation);
        }
        if (slain_by_hero) {
            hero.ChangeDreams(dreams);
        }
        GameObject.Destroy(gameObject);
    }

    public int[] GetHealth() {
        return new int[] { health, health_max };
    }
}
