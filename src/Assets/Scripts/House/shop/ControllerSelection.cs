/*
 * Looks up a model by category ID and model ID across the serialized categories. It remembers the
 * last hit so that repeated requests for the same item skip the search.
 */
using UnityEngine;

public abstract class ControllerSelection<T, T2> : MonoBehaviour, ISelectionCategoryItems
    where T : TemplateCategory<T2>
    where T2 : Model
{
    [SerializeField]
    protected System.Collections.Generic.List<T> categories;
    protected T2 cacheModel;
    protected int cacheCategory;

    public Model GetItem(int category, int id)
    {
        return SelectItem(category, id);
    }

    public virtual T2 SelectItem(int category, int id)
    {
        // The scan runs from the end, and only the last category with a matching ID is searched;
        // if that category lacks the model ID the result is null and earlier categories are not
        // tried.
        if (cacheModel != null && cacheCategory == category && cacheModel.ID == id) return cacheModel;
        for (int i = categories.Count - 1; i >= 0; i--)
        {
            if (categories[i].ID == category)
            {
                T tmp = categories[i];
                for (int j = tmp.Models.Count - 1; j >= 0; j--)
                {
                    if (tmp.Models[j].ID == id)
                    {
                        cacheModel = tmp.Models[j];
                        cacheCategory = category;
                        return cacheModel;
                    }
                }
                break;
            }
        }

        return null;
    }

    public abstract DataCategory[] GetCategories();
}
