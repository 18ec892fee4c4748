/*
 * Serves sprites from the Icons array through static lookups, which return null until an instance
 * has run Awake.
 */
using UnityEngine;

public class IconsData : MonoBehaviour
{
    public Sprite[] Icons;

    private static IconsData I;

    void Awake()
    {
        I = this;
    }

    public static Sprite GetSpriteIconFormString(string ID)
    {
        if (I != null)
        {
            int index = 0;

            // "MissionKillHuman" maps to 0 and "MissionCarSteal" to 1, and any other ID falls back
            // to index 0.
            switch (ID)
            {
                case "MissionKillHuman":
                    index = 0;
                    break;
                case "MissionCarSteal":
                    index = 1;
                    break;
            }
            return I.Icons[index];
        }
        else 
        {
            return null;
        }
    }

    public static Sprite GetSpriteIconFormID(int ID)
    {
        if (I != null)
        {
            return I.Icons[ID];
        }
        else
        {
            return null;
        }
    }

}
