/*
 * Holds icon textures for English and for other languages, and checks the system language in
 * Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using SystemLanguage = UnityEngine.SystemLanguage;

public class ChangeIconOnStart : MonoBehaviour
{
    public Texture2D [] iconsEn;
    public Texture2D [] iconsWorld;

    void Awake ()
    {
        if (Application.systemLanguage == SystemLanguage.English)
        {

        }
    }
}
