/// <summary>
/// Gives the categories and looks up one Model by category and id.
/// </summary>
public interface ISelectionCategoryItems
{
    DataCategory[] GetCategories();
    Model GetItem(int category, int id);
}
