/*
 * Holds a map icon's scene references; MapObject.Reposition multiplies baseScale by the map scale
 * factor when isScaleable is true.
 */
using UnityEngine;

namespace GameMaps {
    public class MapIcon : MonoBehaviour{
        public GameObject GO;
        public Transform Trans;
        public SpriteRenderer Icon;
        public SpriteAnimationPlayer AnimControl;
        public bool isScaleable = true;
        public Vector3 baseScale = TransEx.V3One;
    }
}
