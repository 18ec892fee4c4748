using UnityEngine;

public class WrapuiScrN : MonoBehaviour
{
    private const int CATEGORIES_VISIBLE = 5;
}
