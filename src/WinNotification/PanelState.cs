//Animation state of an AboutPanN notification panel.
public enum PanelState
{
    WAIT,
    MOVE_APPEREANCE,
    SQUEEZE,
    WIDENING,
    VIEWED,
    MOVE_HIDING
}
