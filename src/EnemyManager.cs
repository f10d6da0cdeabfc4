/*
 * Tracks an enemy's health; each hit puts the sibling EnemyController into its hit state, restarts
 * a one-second coroutine that returns it to idle, and removes the object at zero health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour {
    [SerializeField] private int health = 3;

    private EnemyController thisController;

    public float hitTimer = 0f;

    // Start is called before the first frame update
    void Start() {
        thisController = GetComponent<EnemyController>();
    }

    // Update is called once per frame
    void Update() {
    }

    IEnumerator knockbackTimer() {
        while (hitTimer < 1f) {
            hitTimer += Time.deltaTime;
            yield return null;
        }
        if (hitTimer >= 1f) {
            hitTimer = 0f;
            thisController.setStateisIdle();
            yield break;
        }
    }

    public void getHit(Vector2 dir) {
        --health;
        thisController.setStateisHit(dir);
        // Stopping by name first means a repeated hit restarts the one-second window rather than
        // running two timers.
        StopCoroutine("knockbackTimer");
        hitTimer = 0f;
        StartCoroutine("knockbackTimer");
        // With the default of 3, the third hit destroys the object.
        if (health == 0) {
            Destroy(gameObject);
        }
    }
}
