using UnityEngine;

public static class GameObjectEx
{
    // true, если объекта нет или он уже уничтожен
    public static bool IsDestroyed(this GameObject go)
    {
        return go == null;
    }
}
