/*
 * Keeps a health bar prefab instance in the scene. Every 10 seconds FindObjects spawns a fresh one
 * when no EnemyHealthController instance is registered, or when every tracked instance has been
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthBarOnScene : MonoBehaviour {
    public GameObject HealthBarPrefab;    
    public List<GameObject> prefabsOnScene;
    public static HealthBarOnScene Instance;

    void Awake() {
        Instance = this;
    }

    void Start() {
        prefabsOnScene = new List<GameObject>();

        InvokeRepeating("FindObjects", 0f, 10f);
    }

    private void FindObjects() {

        if (EnemyHealthController.Instance == null) {

            prefabsOnScene.Clear();

            GameObject go = Instantiate<GameObject>(HealthBarPrefab);
            prefabsOnScene.Add(go);
        }

        else {
            bool valid = false;
            // Destroyed Unity objects compare equal to null, so valid stays false only when the
            // list is empty or every tracked copy is gone.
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
