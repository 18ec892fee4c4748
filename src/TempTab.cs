/*
 * On each enable, shows a random one to three of its elements, gives any Text among them a random
 * "+N" label, and spreads them over a span 10% wider than the container.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempTab : MonoBehaviour
{
    public RectTransform Container;
    public RectTransform[] TabElements;
    
    void Awake()
    {
        
    }

    void OnEnable()
    {
        SetTabulation(Random.Range(1, 4));
    }

    private void SetTabulation(int nums)
    {
        if (nums > TabElements.Length) nums = TabElements.Length;

        for (int i = 0; i < TabElements.Length; i++)
        {
            TabElements[i].gameObject.SetActive(i < nums);
        }

        float __width = Container.rect.width * 1.1f;

        float part = __width / (nums + 1);


        // The start shifts left by a tenth of the width; for a 200-wide container and two
        // elements, part is 220 / 3 ≈ 73.3, so the first element sits at -20 + 73.3 plus a third
        // of its own width.
        float startPosX = Container.rect.width - __width;

        for (int i = 0; i < nums; i++)
        {
            if (TabElements[i].GetComponent<Text>() != null)
            {
                TabElements[i].GetComponent<Text>().text = "+" + Random.Range(1, 10000);
            }
            TabElements[i].anchoredPosition = new Vector2(startPosX + part * (i + 1) + TabElements[i].rect.width / 3, 0f);
        }
    }


}
