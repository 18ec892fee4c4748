// index of ImageViewer.Places
public enum ImageViewerPlace
{
	/// <summary>
	/// Adding a member needs a Places element at the same index.
	/// </summary>
	BeforeGamePanel = 0
}
