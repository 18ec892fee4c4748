/*
 * Shows the police star level as a row of images lit from the left, and redraws it once at start
 * and again each time PoliceController.Instance raises ChangeStars.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopStarsPan : MonoBehaviour
{
    [HeaderAttribute("UI: ")]
    [HideInInspector]
    public Image[] StarsImages;
    public Sprite StarOn;
    public Sprite StarOff;
    int lenghtIt;

    void Awake()
    {
        lenghtIt = StarsImages.Length;
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        if (PoliceController.Instance != null)
        {
            CheckStars(PoliceController.Instance.Stars);
            PoliceController.Instance.ChangeStars += new System.Action<int>(CheckStars);
        }
    }

    /// <summary>
    /// With 2 stars and 5 images, images 0 and 1 get StarOn and images 2 to 4 get StarOff.
    /// </summary>
    void CheckStars(int stars)
    {
        for (int i = 0; i < stars; i++)
        {
            StarsImages[i].sprite = StarOn;
        }
        for (int i = stars; i < lenghtIt; i++)
        {
            StarsImages[i].sprite = StarOff;
        }
    }
}
