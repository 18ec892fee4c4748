/*
 * Static relay from HUD button presses to subscribers: each OnClick method raises its event only
 * when it has handlers, and SetDefault drops every subscriber.
 */
using System;

// Нажатия кнопок HUD для управления персонажем.
public static class UserInterfaceCallback
{
    public static event Action ClickJump, ClickCrouch;

    public static void OnClickJump()
    {
        if (ClickJump != null)
            ClickJump();
    }

    public static void OnClickCrouch()
    {
        if (ClickCrouch != null)
            ClickCrouch();
    }

    public static void SetDefault()
    {
        ClickJump = null;
        ClickCrouch = null;
    }
}
