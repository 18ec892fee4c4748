// Правило перехода между маршрутами (LaneController.LaneToLane.rule).
public enum Rule {
}
