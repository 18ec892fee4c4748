using UnityEngine;

namespace GameMaps {
    //The big map: its UI shown or hidden; icons are scaled by mapScaleFactor.
    public class BigMapControl : MonoBehaviour {
        public static BigMapControl I;
        public GameObject UIElement;
        public float mapScaleFactor = 1f;

        void Awake() {
            // The last Awake wins. SpriteAnimationPlayer reads mapScaleFactor through this
            // instance.
            I = this;
        }

        public void Show(bool state) {
            UIElement.SetActive(state);
            enabled = state;
        }
    }
}
