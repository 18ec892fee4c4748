/*
 * Tracks which entry in Shops is the current shop and computes car positions around its
 * CarGeneratePoint. Selecting a shop clears the previous one and resets the bought-car counter. It
 * then takes the first entry whose EnterToShop matches, either by Equals or by ID.
 */
using UnityEngine;

public class CarShopManager : MonoBehaviour
{
    public static CarShopManager Instance { get; private set; }

    public CarShopCoordinates[] Shops;

    CarShopCoordinates currentShop;

    int boughtedCars = 0;


    void Awake()
    {
        Instance = this;
    }

    #region car shop functions

    public void SetCurrentShop(MapInteractiveObject shop)
    {
        SetEmptyShop();
        boughtedCars = 0;

        foreach (CarShopCoordinates cs in Shops)
            if (cs.EnterToShop.Equals(shop))
            {
                currentShop = cs;
                break;
            }
    }

    public void SetCurrentShop(int id)
    {
        SetEmptyShop();
        boughtedCars = 0;

        foreach (CarShopCoordinates cs in Shops)
            if (cs.EnterToShop.ID == id)
            {
                currentShop = cs;
                break;
            }
    }

    /// <summary>
    /// When nothing matches, currentShop keeps these cleared fields.
    /// </summary>
    void SetEmptyShop()
    {
        currentShop.EnterToShop = null;
        currentShop.CarGeneratePoint = null;
    }

    public GameObject CreateCar(CarsKinds kind, Vector3 pos, Quaternion quad)
    {
        return null;
    }


    public void BuyCarInShop(CarsKinds kind)
    {
    }

    Vector3 ReturnRandomVectorXZ(float min, float max)
    {
        // Reversed bounds are swapped and equal bounds are widened by 0.1 each way, so min = max =
        // 2 samples 1.9 to 2.1 on X and on Z separately.
        if (min > max)
        {
            float temp = min;
            min = max;
            max = temp;
        }
        else if (min == max)
        {
            min -= 0.1F;
            max += 0.1F;
        }
        return currentShop.CarGeneratePoint.position +
                              new Vector3
                              (Random.Range(min, max), 0F,
                              Random.Range(min, max));
    }

    /// <summary>
    /// Lays cars out by cars % 3 with integer division: cars 0, 1, 2 and 3 give offsets (0,0,0),
    /// (4,0,0), (4,0,8) and (0,0,8).
    /// </summary>
    Vector3 SetCarPosition(int cars)
    {
        Vector3 s = currentShop.CarGeneratePoint.position;

        switch (cars % 3)
        {
            default: s += new Vector3(0F, 0F, 8F * (cars / 3)); break;
            case 1: s += new Vector3(4F, 0F, 0F); break;
            case 2: s += new Vector3(4F, 0F, 8F * ((cars / 3) + 1)); break;
        }

        return s;
    }
    #endregion

    #region include car pool
    public ModelsContainer CarsContainer;
    #endregion
}
