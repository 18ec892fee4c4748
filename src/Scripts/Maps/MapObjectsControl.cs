/*
 * Keeps map and minimap icons in step with the player. Objects join through Registry as MapObject
 * entries, and every LateUpdate shows each icon by squared distance, repositions visible ones and
 * turns both player arrows. The first instance becomes the static I, later duplicates remove
 * themselves, and the root accessors return null until an instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameMaps
{
    public class MapObjectsControl : MonoBehaviour
    {
        public Transform mapIconsRoot;
        public RectTransform minimapIconsRoot;
        public Transform playerMinimapArrow;
        public Transform playerMapArrow;

        public MapObject PlayerObject;

        public static MapObjectsControl I;

        static Vector3 tempV3;

        List<MapObject> ListMapObjects = new List<MapObject>();
        /// <summary>
        /// Captured in Start and multiplied by the map scale factor each frame; stays at one until
        /// Start has run.
        /// </summary>
        private static Vector3 playerMapArrowStartScale = Vector3.one;

        public static Transform MapIconsRoot
        {
            get { return I == null ? null : I.mapIconsRoot; }
        }

        public static RectTransform MinimapIconsRoot
        {
            get { return I == null ? null : I.minimapIconsRoot; }
        }

        /// <summary>
        /// Активация / Дизактивация
        /// </summary>
        public void Active(bool state)
        {
            enabled = state;
        }

        public void Registry(MapObjectInfo obj)
        {
            ListMapObjects.Add(new MapObject(obj));
        }

        public void RemoveObject(MapObjectInfo obj)
        {
            // Matches by GameObject and removes only the first entry if an object was registered
            // twice.
            MapObject mo = ListMapObjects.Find(x => x.MetricaInfo.gameObject == obj.gameObject);
            if (mo != null)
            {
                int index = ListMapObjects.IndexOf(mo);
                if(index>-1)
                {
                    ListMapObjects.RemoveAt(index);
                }
                mo.RemoveObject();
            }
        }

        /// <summary>
        /// Requires CurrentPlayer.CurrentObjectPlayerControl to be set, since its position is read
        /// without a null check.
        /// </summary>
        void ManualUpdate()
        {
            //текущие координаты объекта игрока
            Vector3 curPos = CurrentPlayer.CurrentObjectPlayerControl.position;

            MapObject mo;
            
            for (int i = ListMapObjects.Count - 1; i >= 0; i--)
            {
                mo = ListMapObjects[i];
                if (!mo.MetricaInfo.isAlwaysVisible)
                {
                    // Example: offset (30, 0, 40) gives CurDist 2500. With MaxDist 60 (3600) the
                    // icon shows, and with MaxDist 40 (1600) it hides.
                    var offset = mo.MetricaInfo.Pos;
                    offset.x -= curPos.x;
                    offset.y -= curPos.y;
                    offset.z -= curPos.z;
                    mo.MetricaInfo.CurDist = offset.x * offset.x + offset.y * offset.y + offset.z * offset.z; //отменяем Sqrt для оптимизации производительности, т.к. Sqrt тяжелая и ресурсо-затратная операция

                    //активация иконки объекта
                    mo.Show(mo.MetricaInfo.CurDist < mo.MetricaInfo.MaxDist * mo.MetricaInfo.MaxDist);
                }

                //обновление позиций и поворотов иконок
                if (mo.MetricaInfo.isVisible)
                {
                    mo.Reposition();
                }
            }

            tempV3 = CurrentPlayer.CurrentObjectPlayerControl.position;
            // Keeps the arrow's own height and takes only the player's x and z.
            tempV3.y = playerMapArrow.position.y;
            I.playerMapArrow.position = tempV3;

            // The minimap arrow turns by camera yaw minus player yaw; e.g. camera 90 and player 30
            // give 60 degrees about z.
            I.playerMinimapArrow.localRotation =
                    Quaternion.Euler(
                        0,
                        0,
                        CameraSwitcher.Instance.MainCamera.camTrans.eulerAngles.y - CurrentPlayer.CurrentObjectPlayerControl.rotation.eulerAngles.y);

            // The big-map arrow lies flat at 90 on x and turns opposite to the player's yaw.
            I.playerMapArrow.localRotation =
                    Quaternion.Euler(
                        90,
                        0,
                        -CurrentPlayer.CurrentObjectPlayerControl.rotation.eulerAngles.y);

            I.playerMapArrow.localScale = BigMapControl.I.mapScaleFactor * playerMapArrowStartScale;
        }
        
        void Awake()
        {
            if (I == null)
            {
                I = this;
            }
            else
            {
                // A second instance is reported, and only this component is removed, not its
                // GameObject.
                EditorDebugError.DublicateScript(
                    GetType(),
                    I.gameObject,
                    gameObject);

                Destroy(this);
                return;
            }
        }

        void Start()
        {
            playerMapArrowStartScale = playerMapArrow.localScale;
        }

        /// <summary>
        /// Runs after every Update of the frame, so it reads the player position as left by them.
        /// </summary>
        void LateUpdate()
        {
            ManualUpdate();
        }
    }
}
