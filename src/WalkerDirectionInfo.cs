// Положение ходячего на маршруте
public struct WalkerDirectionInfo
{
    public LaneController lane;      //текущий маршрут
    public int curPoint;             //текущая точка маршрута
    public bool inverseDirection;    //true = обход от конца к началу
}
