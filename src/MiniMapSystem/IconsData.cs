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
            int num = 0;

            switch (ID)
            {
                case "MissionKillHuman":
                    num = 0;
                    break;
                case "MissionCarSteal":
                    num = 1;
                    break;
            }
            return I.Icons[num];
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
