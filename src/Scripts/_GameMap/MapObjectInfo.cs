using UnityEngine;

namespace GameMaps {
    public class MapObjectInfo : MonoBehaviour {
        public enum ObjectType {
            Other,
            Gunshop,
            Hospital,
            Z,
            X,
            ProfitBuilding,
            MissionTarget
        }
        //Статические и динамические данные об объекте
        //тип объекта: магазин, больница и т.п.
        private ObjectType _type;

        //позиция и векторная коорд. объекта
        public Vector3 Pos;
        //используем векторную коорд. при необходимости
        public Vector3 Dir;
        public float MaxDist = 25;
        public float CurDist;
        public int ID;
        public int Priority;
        [HideInInspector]
        public bool isVisible = false;//если 'true', то статус обновляется, если 'false', то объекта- нету
        [HideInInspector]
        public bool isAlwaysVisible = false;//система будет инфу о объекте обновлять и помещать на карту всегда
        public bool isMapScaleable;
        public bool isPulsing;
        public Sprite Sprite;
        private bool isRegistered;
        public ObjectType type {
            get { return _type; }
            set {
                _type = value;
                switch (value) {
                    case ObjectType.Gunshop: {
                            break;
                        }
                }
            }
        }

        void Awake() {
            // A negative or infinite MaxDist means always visible. This is decided once in Awake,
            // so later changes to MaxDist have no effect here.
            isAlwaysVisible = (MaxDist == float.PositiveInfinity || MaxDist < 0);
        }

        /// <summary>
        /// Registration happens on the first Update after each enable. OnDisable clears the flag,
        /// so re-enabling registers again.
        /// </summary>
        void Update() {
            if (!isRegistered) {
                if (isAlwaysVisible) {
                    isVisible = true;
                }
                isRegistered = true;
                MapObjectsControl.I.Registry(this);
            }
            Pos = transform.position;
            // Dir holds Euler angles in degrees, not a direction vector.
            Dir = transform.rotation.eulerAngles;
        }

        void OnDisable() {
            MapObjectsControl.I.RemoveObject(this);
            isRegistered = false;
        }
    }
}
