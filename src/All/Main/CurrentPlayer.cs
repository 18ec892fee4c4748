using System;
using UnityEngine;

// Быстрый доступ к игроку.
public static class CurrentPlayer
{
    static Transform currentObject;

    // true - управление игроком включено, false - выключено (сцены, миссии, машина)
    public static Action<bool> Active;

    public static CharAbout Info
    {
        // Null while there is no PlayerController.
        get { return PlayerController.I != null ? PlayerController.I.PlayerTarget : null; }
    }

    // Тело игрока или машина, которой он управляет
    public static Transform CurrentObjectPlayerControl
    {
        get
        {
            // An assigned vehicle takes precedence; assigning null falls back to the player's
            // body.
            if (currentObject != null)
                return currentObject;
            return Info != null ? Info.TF : null;
        }
        set { currentObject = value; }
    }
}
