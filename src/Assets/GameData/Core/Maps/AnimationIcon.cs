/*
 * Builds a linked pair of icons for one map object: a world map sprite under the map icon root and
 * a minimap UI icon under the minimap root. The constructor creates both from prefabs, then
 * applies the info's sprite, priority and pulsing flag in that order, so later setters always
 * touch both icons together. The activeAnimation flag is raised by pulsing setup or a flash
 * request and is never cleared in this class.
 */
using UnityEngine;
namespace GameMaps
{
	public class AnimationIcon
	{
		private bool _activeAnimation = false;
		public bool  activeAnimation{ get { return _activeAnimation;} }
		public const float DefaultTimeFlashAnim = 3f;
		public MapIcon MapIcon;
		public MiniMapIcon MiniMapIcon;
		/// <summary>
		/// Leaves both icons null, so every setter, PlayAnim and StopAnim throw until MapIcon and
		/// MiniMapIcon are assigned.
		/// </summary>
		public AnimationIcon(){}
		public AnimationIcon(MapObjectInfo inf)
		{
			MapIcon = MonoBehaviour.Instantiate<GameObject>(PrefabsData.Get("IconMap")).GetComponent<MapIcon>();
			MapIcon.Trans.parent = MapObjectsControl.MapIconsRoot;
			MapIcon.Trans.localRotation = TransEx.RotZero;
			MapIcon.isScaleable = inf.isMapScaleable;

			MiniMapIcon = MonoBehaviour.Instantiate<GameObject>(PrefabsData.Get("IconMiniMap")).GetComponent<MiniMapIcon>();
			MiniMapIcon.transform.SetParent(MapObjectsControl.MinimapIconsRoot);
			// SetParent keeps world position by default, which can alter local scale under a
			// scaled root; this resets the minimap icon to unit scale.
			MiniMapIcon.transform.localScale = TransEx.V3One;

			SetSprite(inf.Sprite);
			SetPriority(inf.Priority);
			SetAnimations(inf.isPulsing);
		}

//--------------------------------------------------------------------------------------
		static Quaternion rotIcon = Quaternion.Euler(90, 0,0);
		public void SetSprite(Sprite sprite )
		{
			if(!sprite)return;
			// Sizes the map icon independently of the sprite's size: extents are half-sizes, so
			// extents*4 is twice the width, e.g. extents.x 0.5 gives 39.2/2 = 19.6; a null sprite
			// has already returned with the old sprite and scale kept.
			Vector3 tempScale = Vector3.one * 39.2f;
			tempScale.x /= (sprite.bounds.extents.x * 4.0f);
			tempScale.y /= (sprite.bounds.extents.y * 4.0f);
			MapIcon.Trans.localScale = tempScale;
			MapIcon.Trans.rotation = rotIcon;
			MapIcon.baseScale = tempScale;
			MapIcon.Icon.sprite = sprite;
			MiniMapIcon.Icon.sprite = sprite;
		}

		public void SetPriority( int priority )
		{
			MapIcon.Icon.sortingOrder = priority;
			// Minimap order comes from sibling position, where later siblings draw on top, while
			// the map sprite uses sortingOrder.
			MiniMapIcon.Trans.SetSiblingIndex(priority);
		}

		public void SetAnimations(bool isPulse= false )
		{
			if(isPulse)
			{
				_activeAnimation = true;
				MapIcon.AnimControl.TA = SpriteAnimationPlayer.TypeAnimation.ShrinkEnlarge ;
				MapIcon.AnimControl.Loop = true;
				MapIcon.AnimControl.PlayOnEnable = true;
			
				MiniMapIcon.AnimControl.TA = AnimationsInCanvas.TypeAnimation.ShrinkEnlarge;
			}
			// Runs whether or not isPulse is set: without pulsing only the minimap's loop settings
			// change, the map icon keeps its setup, and both still start playing.
			MiniMapIcon.AnimControl.Loop = true;
			MiniMapIcon.AnimControl.PlayOnEnable = true;
			
			PlayAnim();
		}

		public void PlayAnim()
		{
			MapIcon.AnimControl.PlayAnim();
			MiniMapIcon.AnimControl.PlayAnim();
		}

		public void StopAnim()
		{
			MapIcon.AnimControl.StopAnim();
			MiniMapIcon.AnimControl.StopAnim();
		}

		public void FlashAnimationActive(float time , bool force)
		{
			// A running animation ignores the request unless force is set.
			if(_activeAnimation && !force)return;
			_activeAnimation = true;
		}
		public void FlashAnimationActive(bool force){ FlashAnimationActive( DefaultTimeFlashAnim , force);}
	}

}
