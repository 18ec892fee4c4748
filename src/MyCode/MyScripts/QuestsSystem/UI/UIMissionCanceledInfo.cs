/// <summary>
/// Result panel for a canceled mission; all its behaviour comes from PanelElementUI.
/// </summary>
public sealed class UIMissionCanceledInfo : PanelElementUI
{
}
