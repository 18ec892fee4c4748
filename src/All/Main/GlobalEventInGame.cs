using System;

// Глобальные события игры: смерть и возрождение игрока. Никогда не null.
public static class GlobalEventInGame
{
    public static Action PlayerIsDeath = delegate { };
    public static Action PlayerRespawn = delegate { };

    public static void SetDefault()
    {
        PlayerIsDeath = delegate { };
        PlayerRespawn = delegate { };
    }
}
