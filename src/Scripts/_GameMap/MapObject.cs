using UnityEngine;


namespace GameMaps {
    public class MapObject {
        public MapObjectInfo MetricaInfo;
        public const float realToMinimapCoeff = 2.5f;
        public AnimationIcon animationIcon;
        public int Priority;

        public MapObject(MapObjectInfo obj) {
            SetObject(obj);
        }


        public MapObject() {
            animationIcon = new AnimationIcon();
        }

        public void RemoveObject() {
            if (animationIcon == null) {
                return;
            }
            if (animationIcon.MapIcon != null) {
                Object.Destroy(animationIcon.MapIcon.GO);
            }
            if (animationIcon.MiniMapIcon != null) {
                Object.Destroy(animationIcon.MiniMapIcon.GO);
            }
        }

        public void SetObject(MapObjectInfo obj) {
            MetricaInfo = obj;

            animationIcon = new AnimationIcon(obj);
        }

        public void Show(bool rly) {
            // Checks the minimap object's active state too, so icons are re-synced even if their
            // objects were toggled elsewhere while the flag stayed unchanged.
            if ((MetricaInfo.isVisible != rly) || (
                  animationIcon.MiniMapIcon.GO.activeSelf != rly)) {

                animationIcon.MapIcon.GO.SetActive(rly);
                animationIcon.MiniMapIcon.GO.SetActive(rly);

                MetricaInfo.isVisible = rly;
            }
        }

        public void Reposition() {
            // Scale is left alone during an animation so the map scale does not overwrite the
            // animated scale.
            if (animationIcon.MapIcon.isScaleable && !animationIcon.activeAnimation) {
                animationIcon.MapIcon.Trans.localScale = GameMaps.BigMapControl.I.mapScaleFactor * animationIcon.MapIcon.baseScale;
            }

            //изменим положение глоб.иконки, координату высоты задаём фиксированной.
            animationIcon.MapIcon.Trans.position = new Vector3(MetricaInfo.Pos.x, 275, MetricaInfo.Pos.z);
            //отметим положения сз. объекта относительно объекта центра мини-карты
            //1. строим позиц. вектор от центра миник. в эту точку
            Vector3 vectorMini = MetricaInfo.Pos - CurrentPlayer.CurrentObjectPlayerControl.position;
            //2. конвертируем в плоскость x-y
            vectorMini.y = vectorMini.z;
            // Depth is zeroed because the minimap icon is placed in the flat local plane of its
            // parent.
            vectorMini.z = 0f;
            //3. масштабируем коэфф-том трансф. -> пиксели
            vectorMini *= realToMinimapCoeff;

            //4. извлекаем модуль, ограничим его максим. знач.-м, подгоняем вектор под новую длину.
            float r = vectorMini.magnitude;
            // Keeps icons on the minimap edge: a 60-unit offset becomes 150 after scaling and is
            // clamped to 100.
            if (r > 100f) {
                vectorMini = vectorMini.normalized *100f;
                r = 100f;
            }
            //5. находим угол
            float phi;
            // A zero-length vector would divide by zero in Acos.
            if (r < float.Epsilon) {
                phi = 0;
            }else {
                // Acos only covers 0 to PI; negative y is mirrored into PI to 2PI.
                phi = (vectorMini.y < 0) ? (Mathf.PI * 2 - Mathf.Acos(vectorMini.x / r)) : (Mathf.Acos(vectorMini.x / r));
            }
            //5*. миника крутится с кам., т.е. надо подсчитывать угол поворота кам, и смещать точки на него.
            phi += Mathf.PI * FreeLookCam.I.camTrans.eulerAngles.y / 180;
            //6. ставим перемещение по х-y-координатам в миник. (по окружности)
            vectorMini.x = r * Mathf.Cos(phi);
            vectorMini.y = r * Mathf.Sin(phi);
            vectorMini.z = 0;
            animationIcon.MiniMapIcon.Trans.localPosition = vectorMini;
        }

    }
}
