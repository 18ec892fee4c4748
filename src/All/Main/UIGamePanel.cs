/*
 * Wires the HUD buttons when Init is called. Attack presses and releases are passed on as
 * ClickButtonAttack(down), the minimap click as ClickButtonMiniMap, and jump and crouch go
 * straight to UserInterfaceCallback. Init needs the button fields set first, and each further call
 * adds every handler again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Игровой HUD: кнопки атаки, миникарты, прыжка и приседания.
public class UIGamePanel : MonoBehaviour
{
    public static UIGamePanel I;

    [Serializable]
    public class PointerButton
    {
        public UIPointerDownUpElements Button;
    }

    public PointerButton AttackButton;
    public Button MiniMapButton, JumpButton, CrouchButton, CarButton;

    public event Action<bool> ClickButtonAttack;
    public event Action ClickButtonMiniMap;

    void Awake()
    {
        I = this;
    }

    public void Init()
    {
        AttackButton.Button.Callback += OnAttack;
        MiniMapButton.onClick.AddListener(OnMiniMap);
        JumpButton.onClick.AddListener(UserInterfaceCallback.OnClickJump);
        CrouchButton.onClick.AddListener(UserInterfaceCallback.OnClickCrouch);
    }

    void OnAttack(int id, bool down)
    {
        if (ClickButtonAttack != null)
            ClickButtonAttack(down);
    }

    void OnMiniMap()
    {
        if (ClickButtonMiniMap != null)
            ClickButtonMiniMap();
    }
}
