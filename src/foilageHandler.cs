/*
 * Hides this renderer when the player from worldControl is 100 units or more away. It checks every
 * 0.3 s, starting after 1 s, rather than every frame.
 */
using UnityEngine;

public class foilageHandler : MonoBehaviour {

    Transform target;
    Renderer rnd;

    void Start() {
        target = worldControl.wc.playerTransform;
        rnd = GetComponent<Renderer>();
        InvokeRepeating("optimizedUpdate", 1f, 0.3f);
    }

    void optimizedUpdate() {
        if (Vector3.Distance(transform.position, target.position) < 100) {
            rnd.enabled = true;
        }
        else {
            rnd.enabled = false;
        }
    }
}
