/*
 * Holds the player's stats and actions: health and dreams are clamped counters, health changes
 * trigger a healing effect or a low-health sound, and Shoot launches a fireball along the facing
 * read from the animator.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[System.Serializable]
public class Hero : MonoBehaviour {
    public string hero_name;
    public int[] coords;
    public int health;
    public int health_max;
    public int dreams;
    public int score;
    public Animator animator;
    public GameObject fx_heal;
    public GameObject fx_fireball;
    public AudioClip sound_lowhealth;
    protected int shooting_force;
	
    public Hero() {}

	
    public void Start() {
        hero_name = "Amagi";
        health = 3;
        health_max = 4;
        dreams = 0;
        score = 0;
        animator = (Animator) GetComponent("Animator");
        animator.speed = 0.3f;
        shooting_force = 500;
    }

    public void SetCoords(int[] new_coords) {
        coords = new_coords;
    }

    /// <summary>
    /// Dreams never drop below zero; the checked sum throws on integer overflow.
    /// </summary>
    public void ChangeDreams(int n) {
        dreams = Mathf.Max(0, checked(dreams + n));
    }

    /// <summary>
    /// Returns whether the hero is still alive; e.g. health 3 with n = -1 gives 2, which plays the
    /// low-health clip and returns true.
    /// </summary>
    public bool ChangeHealth(int n) {
        int health_before = health;
        health = Mathf.Min(health_max, Mathf.Max(0, checked(health + n)));
        if (health > health_before) {
            GameObject.Instantiate(fx_heal, transform.position, transform.rotation);
            audio.Play();
        }
        else {
            if (health < 3) {
                audio.PlayOneShot(sound_lowhealth, 1f);
            }
        }
        return health > 0;
    }

    public void Shoot() {
        // The animator's "direction" parameter picks the push: 0 right, 1 up, 2 left, 3 down; any
        // other value leaves a zero force.
        int direction = animator.GetInteger("direction");
        Vector2 shot_force = new Vector2();
        if (direction == 0) {
            shot_force = new Vector2(shooting_force, 0f);
        }
        else {
            if (direction == 1) {
                shot_force = new Vector2(0f, shooting_force);
            }
        }
        if (direction == 2) {
            shot_force = new Vector2(-shooting_force, 0f);
        }
        else {
            if (direction == 3) {
                shot_force = new Vector2(0f, -shooting_force);
            }
        }
        // The fireball prefab must carry a Rigidbody2D, since the force is applied to it.
        GameObject fireball = (GameObject) GameObject.Instantiate(fx_fireball, transform.position, transform.rotation);
        fireball.rigidbody2D.AddForce(shot_force);
    }
    public void Die() {
        GameObject.Destroy(gameObject);
    }
	
	public void Update() {}

    public int[] GetHealth() {
        return new int[] { health, health_max };
    }
}
