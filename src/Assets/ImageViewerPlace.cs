// index of ImgViewScr.Places
public enum ImageViewerPlace
{
	BeforeGamePanel = 0
}
