/// <summary>
/// A selectable house model that reports its StatusModelHouse and whether it is used.
/// </summary>
public interface IHouseModel
{
	Model GetModel {get;}
	bool CanSelect(bool state);
	bool Select(bool state);
	StatusModelHouse GetStatus();
	bool IsUsed();
}
