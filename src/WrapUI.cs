/*
 * Holds only a private constant of 5 named CATEGORIES_VISIBLE.
 */
using UnityEngine;

public class WrapUI : MonoBehaviour
{
    private const int CATEGORIES_VISIBLE = 5;
}
