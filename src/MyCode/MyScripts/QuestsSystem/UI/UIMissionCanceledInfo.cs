public sealed class UIMissionCanceledInfo : IPanelElementUI
{
}
