/*
 * Plain data holders: one wraps a single Model, the other an array of DataCategory entries.
 */
using UnityEngine;

public class UIDataItemsWindow{
	public Model Item;
}
public class UIDataCategoriesWindow
{
	public DataCategory[] Categories;
}
