// IDs of the buttons of UIPanelChooseWeaponInGame.ButtonsChooseWeapon
public enum ChooseWeaponButtonsInGameUI
{
    Left,
    Right,
    Weap
}
