/*
 * Stores a category ID and wires the category button's click only when that ID is zero or more.
 */
using UnityEngine;
using UnityEngine.UI;


public class CategoryContainer : MonoBehaviour
{
    public Button CategoryButton;
    public GameObject LockObject;
    public Text CategoryNameText;
    public RectTransform selfRect;

    int categoryID = -1;

    public void SetCategoryNumber(int catID)
    {
        categoryID = catID;

        // Listeners are cleared first, so repeated calls leave at most one handler.
        CategoryButton.onClick.RemoveAllListeners();

        if (categoryID >= 0) CategoryButton.onClick.AddListener(ButtonClick);
    }

    void ButtonClick()
    {
        
    }
}
