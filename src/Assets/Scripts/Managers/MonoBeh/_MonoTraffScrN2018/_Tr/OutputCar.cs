public struct OutputCar
{
}
