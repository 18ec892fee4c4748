using UnityEngine;

// Attack button: fist icon for bare hands, shot icon for a gun
public class ButtonAttack : MonoBehaviour
{
    public UIPointerDownUpElements Button;
    public Sprite HandsSprite, ShootSprite;

    public void SetHands()
    {
        Button.SetTriggerSprite(0, HandsSprite);
    }

    public void SetShoot()
    {
        Button.SetTriggerSprite(0, ShootSprite);
    }
}
