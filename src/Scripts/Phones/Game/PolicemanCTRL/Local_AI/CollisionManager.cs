using UnityEngine;

// Что делать актеру, в которого что-то врезалось.
public static class CollisionManager
{
    // Скорость машины, начиная с которой она сбивает актера.
    private const float MinHitSpeed = 5f;
    // Урон за единицу скорости удара.
    private const float DamagePerSpeed = 4f;

    public static void CollisionEnterCharacter(CharAbout character, Collision coll)
    {
        // Only living characters hit by a rigidbody carrying VehicleInfo are affected.
        if (!character.LifeControl.isLived || coll.rigidbody == null || coll.rigidbody.GetComponent<VehicleInfo>() == null)
            return;
        float speed = coll.rigidbody.velocity.magnitude;
        if (speed < MinHitSpeed)
            return;
        // Сбит машиной: урон по здоровью, при жизни - падает и встает.
        character.LifeControl.TakeDamage((int)(speed * DamagePerSpeed), true, coll.rigidbody.gameObject);
        if (character.LifeControl.isLived)
            character.Character.FallBackAndGetUp();
    }
}
