using System.Collections.Generic;
using UnityEngine;

public class HBonScN : MonoBehaviour {
    public GameObject HealthBarPrefab;    
    public List<GameObject> prefabsOnScene;
    public static HBonScN Instance;

    void Awake() {
        Instance = this;
    }

    void Start() {
        prefabsOnScene = new List<GameObject>();

        InvokeRepeating("FindObjects", 0f, 10f);
    }

    private void FindObjects() {

        if (EnemyHealCtrlN.Instance == null) {

            prefabsOnScene.Clear();

            GameObject go = Instantiate<GameObject>(HealthBarPrefab);
            prefabsOnScene.Add(go);
        }

        else {
            bool valid = false;
            foreach (GameObject item in prefabsOnScene) {

                if (item != null) {
                    valid = true;
                    break;
                }
            } 

            if (!valid) {

                prefabsOnScene.Clear();

                GameObject go = Instantiate<GameObject>(HealthBarPrefab);
                prefabsOnScene.Add(go);
            }
        }
    }

}
