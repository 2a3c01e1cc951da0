/*
 * Holds a 2D element's position, size and pivot, and derives its screen-space box edges from them,
 * adding each ancestor's left and top through the parent chain. Setting size, width, height or
 * pivot reruns CalculateOffset, so offset always matches the current pivot and size. Contains and
 * Overlaps compare those edges. The input helpers read the mouse directly. The empty virtual
 * lifecycle methods are for subclasses to override.
 */
namespace Airport2015
{
	public class B2Base2D : UnityEngine.MonoBehaviour
	{
		public UnityEngine.Vector2 position;
		public float rotation;

		/// <summary>
		/// Written only through the size setter, and width and height also go through it, so every
		/// change recomputes offset.
		/// </summary>
		private UnityEngine.Vector2 _size;

		/// <summary>
		/// Shift from the pivot point to the box's top-left corner. CalculateOffset derives it from
		/// pivot and size.
		/// </summary>
		protected UnityEngine.Vector2 offset;

		public int depth;

		protected float _alpha;
		protected bool _visible;

		public bool active;

		public int fingerId;
		public InputPhase inputPhase;
		public UnityEngine.Vector3 lastInputPosition;

		public float x { get { return position.x; } set { position.x = value; } }
		public float y { get { return position.y; } set { position.y = value; } }

		public UnityEngine.Vector2 size { get { return _size; } set { _size = value; CalculateOffset(); } }
		public float width { get { return size.x; } set { size = new UnityEngine.Vector2(value, size.y); } }
		public float height { get { return size.y; } set { size = new UnityEngine.Vector2(size.x, value); } }

		private UnityEngine.SpriteAlignment _pivot;

		public virtual float alpha { get { return _alpha; } set { _alpha = value; } }
		public virtual bool visible { get { return _visible; } set { _visible = value; } }

		public Airport2015.Gameplay.World world;
		public B2Base2D parent;

		#region Visible/Activate
		public virtual bool isVisible
		{
			get
			{
				return visible;
			}
		}
		public virtual bool isActive
		{
			get
			{
				return active;
			}
		}
		#endregion

		#region INPUT
		public UnityEngine.Vector3 GetInputPosition(bool invert)
		{
			UnityEngine.Vector3 position = UnityEngine.Input.mousePosition;
			// With invert, y is counted down from the screen top instead of up from the bottom;
			// e.g. on a 600-pixel-high screen, mouse y 100 becomes 500.
			position.y = (invert) ? UnityEngine.Screen.height - position.y : position.y;

			return position;
		}

		public bool IsInputOnDown(int button)
		{
			bool result = UnityEngine.Input.GetMouseButtonDown(button);

			return result;
		}
		
		public bool IsInputOnUp(int button)
		{
			bool result = UnityEngine.Input.GetMouseButtonUp(button);
			
			return result;
		}
		#endregion

		#region Get Box (or Circle)
		/// <summary>
		/// Uses half the width only and ignores height, so a circle test on a non-square box takes
		/// its width.
		/// </summary>
		public float radius
		{
			get
			{
				return width / 2;
			}
		}

		public UnityEngine.Vector2 center
		{
			get
			{
				return new UnityEngine.Vector2(
					(this.left + this.right) / 2,
					(this.top + this.bottom) / 2
				);
			}
		}

		/// <summary>
		/// Adds the parent's left, which adds its own parent's left, so the result sums offsets up
		/// to the root; y grows downward here, since bottom is top plus height.
		/// </summary>
		public float left
		{
			get
			{
				float parentLeft = (this.parent == null) ? 0 : this.parent.left;
				return parentLeft + (this.x + this.offset.x);
			}
		}

		public float top
		{
			get
			{
				float parentTop = (this.parent == null) ? 0 : this.parent.top;
				return parentTop + (this.y + this.offset.y);
			}
		}

		public float right
		{
			get
			{
				// Starts from the parent's left and top, not its right and bottom, so this box
				// spans exactly width and height from its own left and top.
				float parentLeft = (this.parent == null) ? 0 : this.parent.left;
				return parentLeft + (this.x + this.width + this.offset.x);
			}
		}

		public float bottom
		{
			get
			{
				float parentTop = (this.parent == null) ? 0 : this.parent.top;
				return parentTop + (this.y + this.height + this.offset.y);
			}
		}
		#endregion

		#region Relationship Check
		/// <summary>
		/// True when the other box lies wholly inside this one; shared edges still count as inside
		/// because only strict comparisons reject.
		/// </summary>
		public bool Contains(B2Base2D _other)
		{
			if (this.left > _other.left) {
				return false;
			}
			
			if (this.right < _other.right) {
				return false;
			}
			
			if (this.top > _other.top) {
				return false;
			}
			
			if (this.bottom < _other.bottom) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Edge test on both axes; boxes that merely touch along an edge count as overlapping.
		/// </summary>
		public bool Overlaps(B2Base2D _other)
		{
			if (this.left > _other.right) {
				return false;
			}

			if (this.right < _other.left) {
				return false;
			}

			if (this.top > _other.bottom) {
				return false;
			}

			if (this.bottom < _other.top) {
				return false;
			}

			return true;
		}
		#endregion

		#region PIVOT POINT
		public UnityEngine.SpriteAlignment pivot { get { return _pivot; } set { _pivot = value; CalculateOffset(); } }

		/// <summary>
		/// Moves the box so that position marks the chosen pivot; e.g. Center on a 100x40 box gives
		/// offset (-50, -20), so left is x - 50 and top is y - 20. An alignment with no case here
		/// leaves offset as it was.
		/// </summary>
		public void CalculateOffset()
		{
			switch (pivot)
			{
			case UnityEngine.SpriteAlignment.BottomLeft:
				offset = new UnityEngine.Vector2(0, -height);
				break;
			case UnityEngine.SpriteAlignment.BottomCenter:
				offset = new UnityEngine.Vector2(-width / 2, -height);
				break;
			case UnityEngine.SpriteAlignment.BottomRight:
				offset = new UnityEngine.Vector2(-width, -height);
				break;
			case UnityEngine.SpriteAlignment.LeftCenter:
				offset = new UnityEngine.Vector2(0, -height / 2);
				break;
			case UnityEngine.SpriteAlignment.Center:
				offset = new UnityEngine.Vector2(-width / 2, -height / 2);
				break;
			case UnityEngine.SpriteAlignment.RightCenter:
				offset = new UnityEngine.Vector2(-width, -height / 2);
				break;
			case UnityEngine.SpriteAlignment.TopLeft:
				offset = new UnityEngine.Vector2(0, 0);
				break;
			case UnityEngine.SpriteAlignment.TopCenter:
				offset = new UnityEngine.Vector2(-width / 2, 0);
				break;
			case UnityEngine.SpriteAlignment.TopRight:
				offset = new UnityEngine.Vector2(-width, 0);
				break;
			default:
				break;
			}
		}
		#endregion

		#region Method
		/// <summary>
		/// Empty virtual hooks; subclasses override only those they need.
		/// </summary>
		public virtual void Awake()
		{

		}

		public virtual void Init()
		{

		}

		public virtual void OnDraw()
		{

		}

		public virtual void OnFixedUpdate()
		{

		}

		public virtual void OnUpdate()
		{

		}

		public virtual void OnLateUpdate()
		{

		}
		
		public virtual void Terminate()
		{

		}
		
		public virtual void Eliminate()
		{

		}
		#endregion
	}
}
