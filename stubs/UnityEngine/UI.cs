// Stand-in for Unity's uGUI (UnityEngine.UI, UnityEngine.EventSystems): plain value holders, no layout, drawing or input.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDestroy() { }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public Vector2 delta { get; set; }
		public Vector2 scrollDelta { get; set; }
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float matchWidthOrHeight { get; set; }
	}

	public abstract class Graphic : UIBehaviour
	{
		/// <summary>
		/// Does nothing here, unlike Unity, where it marks the graphic's layout, vertices and
		/// material for rebuild.
		/// </summary>
		public virtual void SetAllDirty() { }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation,
		}

		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
		public SpriteState spriteState { get; set; }
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
	}

	public class Slider : Selectable
	{
	}

	public class Scrollbar : Selectable
	{
		public float value { get; set; }
		public float size { get; set; } = 0.2f;
	}
}
