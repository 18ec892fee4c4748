/*
 * Holds a minimap icon's UI references; MapObject.Reposition sets its RectTransform's local
 * position.
 */
using UnityEngine;

namespace GameMaps
{
    public class MiniMapIcon :MonoBehaviour 
    {
        public GameObject GO;
        public RectTransform Trans;
        public UnityEngine.UI.Image Icon;
        public AnimationsInCanvas AnimControl;
    }
}
