/// <summary>
/// A house element that gives out its models by category and id and turns a model status into
/// display text.
/// </summary>
public interface IHouseElement
{
	bool IsAvailable {get;}
	HouseElementType GetHouseType();
	IHouseModel GetHouseModel(int category, int id);
	string StatusMessage(StatusModelHouse status);
}
