using UnityEngine;

namespace GameMaps {
    public class MpIcN : MonoBehaviour{
        public GameObject GO;
        public Transform Trans;
        public SpriteRenderer Icon;
        public SprtAnimPlayN AnimControl;
        public bool isScaleable = true;
        public Vector3 baseScale = TransEx.V3One;
    }
}
