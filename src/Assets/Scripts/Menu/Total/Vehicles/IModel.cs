//Common type of the menu item models (CarModel2, ClothModel2, WeaponModel2).
public interface IModel {
}
