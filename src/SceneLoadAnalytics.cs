using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadAnalytics : MonoBehaviour
{
    /// <summary>
    /// Асинхронная сцена
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static AsyncOperation SceneLoadAsync(int num)
    {
        return SceneManager.LoadSceneAsync(num);
    }
    /// <summary>
    /// Одна секунда и сцена запустилась
    /// </summary>
    /// <param name="num"></param>
    public static void SceneLoad(int num)
    {
        // Loads by build index, replacing the open scenes.
        SceneManager.LoadScene(num);
    }
    private void Awake()
    {
        // Survives scene loads, so Start and its load of scene 1 run only once.
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// тестики для сцены
    /// </summary>
    private void Start()
    {
        SceneLoad(1);
    }
}
