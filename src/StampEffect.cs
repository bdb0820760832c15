/*
 * Eases this object's local scale toward one every frame, settling any starting scale to normal
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive {
    public class StampEffect : MonoBehaviour {
        public float speed = 5.0f;

        void Update() {
            // Each frame closes a deltaTime*speed share of the remaining gap, e.g. 0.02*5 = 10%.
            this.transform.localScale = Vector2.Lerp(this.transform.localScale, new Vector2(1.0f, 1.0f), Time.deltaTime * speed);
        }
    }
}
