//Animation state of the sliding notification panel (NotificationPanel).
public enum PanelState
{
    WAIT,
    MOVE_APPEREANCE,
    SQUEEZE,
    WIDENING,
    VIEWED,
    MOVE_HIDING
}
