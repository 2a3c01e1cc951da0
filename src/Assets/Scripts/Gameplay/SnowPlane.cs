/*
 * Simulates a snow-covered grid mesh that snow vehicles plow, blow and sweep, and completes the
 * snow task once enough of it is cleared. Awake derives the column and row counts from the mesh's
 * vertex order, gives each vertex a SnowVertex record, seeds random heights, and adds a box
 * trigger plus two side wall colliders. The public clearing and adding methods push vertices onto
 * a clearing or an adding list, and each Update moves those vertices toward their targets at
 * m_AddingSpeed. SetVertexHeight keeps the plowed, blowed and broomed counters in step with height
 * thresholds, and the Finished properties read those counters.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay {
	public class SnowPlane : TriggerArea {

		public MeshFilter m_MeshFilter;
		public Mesh m_Mesh;
		public BoxCollider m_MeshCollider;

		/// <summary>
		/// Working copy of the mesh vertices, laid out row-major (index = row * m_Colume + col).
		/// Heights are edited here and only take effect when the array is assigned back to
		/// m_Mesh.vertices.
		/// </summary>
		public Vector3[] m_MeshVertices;
		public int m_Colume = 0;
		public int m_Row = 0;
		public int m_ClearedCount = 0;

		/// <summary>
		/// Sentinel that GetVertexByIndex returns for an out-of-range index; callers compare
		/// against it to skip such vertices.
		/// </summary>
		public Vector3 Infinity{ get{ return new Vector3( 9999,9999,9999 );}}

		public SnowVertex[] m_SnowVertices ;

		/// <summary>
		/// Snow taken off by ClearSnow, to be handed back out by the AddSnow overloads, each of
		/// which resets it to zero.
		/// </summary>
		public float m_SnowStore;
		/// <summary>
		/// Height change per second for queued vertices; at zero, UpdateSnowVertices returns early
		/// and nothing animates.
		/// </summary>
		public float m_AddingSpeed;

		public Operation operation;
		public TipsSnow m_Tips;

		/// <summary>
		/// Base per-vertex cap; Awake raises it by 1.2 in the outer column thirds, so 0.4 becomes
		/// 0.48 there.
		/// </summary>
		public float m_MaxHeight = 0.4f;
		public float m_MinAssignHeight = 0.1f;		// 分发高度雪阈值
		public float m_AssignRatio = 0.95f;		//  分发高度雪比例

		public float m_AmountRatio = 0.1f;

		/// <summary>
		/// ClearSnow uses this field, but SetVertexHeight counts against the literals 0.15, 0.125
		/// and 0.1, not these three fields.
		/// </summary>
		public float m_PlowHeight = 0.15f; // 铲雪机 高度
		public float m_BlowerHeight = 0.125f; // 吹雪机 高度
		public float m_BroomHeight = 0.1f; // 扫雪机 高度

		/// <summary>
		/// Counts of vertices at or below each threshold; the plowed count only includes columns in
		/// the middle third.
		/// </summary>
		public int m_PlowedCount;
		public int m_BlowedCount;
		public int m_BroomedCount;

		public float PlowPercent{ get{ float v=(float)m_PlowedCount / (float)PlowTarget * 100f; return Mathf.Clamp(v, 0, 100);}}
		/// <summary>
		/// Example: 30 columns and 40 rows give 30/3 = 10, then 10 * 40 * 0.8 * 0.5 = 160 vertices.
		/// </summary>
		public int PlowTarget{ get{return (int)(m_Colume / 3f * m_Row * .8f* .5F); }}
		public bool PlowFinished{ get { return ( m_PlowedCount >= PlowTarget ); }}

		/// <summary>
		/// The extra 0.9 factor means reaching BlowerTarget reports 90, not 100; the result is
		/// clamped to 0..100.
		/// </summary>
		public float BlowerPercent{ get{ float v=(float)m_BlowedCount / (float)BlowerTarget *.9f* 100f; return Mathf.Clamp(v, 0, 100);}}
		/// <summary>
		/// Example: 1200 vertices give 1200 * 0.8 * 0.5 = 480.
		/// </summary>
		public int BlowerTarget{ get{ return (int)(m_Mesh.vertexCount * 0.8f * .5F); }}
		public bool BlowerFinished{ get { return ( m_BroomedCount >= BlowerTarget ); }}

		public float BroomPercent{ get{float v= (float)m_BlowedCount / (float)BroomTarget * 100f; return Mathf.Clamp(v, 0, 100);}}
		public int BroomTarget{ get{return (int)(m_Mesh.vertexCount * 0.98f*.5F);}}
		public bool BroomFinished{ get { return ( m_BroomedCount >= BroomTarget ); }}

		/// <summary>
		/// Maps the mean of the three percents onto 200 when nothing is done, down to 0 when all
		/// are at 100. For example, all three at 50 give 200 - 0.5 * 200 = 100.
		/// </summary>
		public float AverageHeight{ get{ float v = (PlowPercent + BlowerPercent + BroomPercent) / 300f; return 200f - v * 200f;}}
		public bool Finished { get { 
				if ( PlowFinished && BlowerFinished && BroomFinished ) {
					return true;
				}
				return false;
			} 
		}

		/// <summary>
		/// Returns true if any transform tracked by the trigger carries a CarBase of the given
		/// type.
		/// </summary>
		public bool IsInside( CarType type )
		{
			foreach( Transform t in m_EnterTransform ) {
				CarBase car = t.GetComponent<CarBase>();
				if ( car.m_CarType == type ) {
					return true;
				}
			}
			return false;
		}


		public List<Collider> colliders;
		/// <summary>
		/// Order matters here. The colliders list must exist before AddColliders. The vertex copy
		/// must exist before CaculateNumOfColumRow. The trigger size and the grid counts must exist
		/// before GetColRowByIndex is used in the loop. m_SnowVertices must exist before MeshInit
		/// marks borders.
		/// </summary>
		void Awake()
		{
			m_EnterCollider 	= new List<Collider>();
			m_EnterTransform 	= new List<Transform>();

			colliders = new List<Collider>();
			AddColliders();

			m_MeshFilter = transform.GetComponent<MeshFilter>();
			// MeshFilter.mesh gives this object its own mesh instance, so height edits do not
			// change the shared asset.
			m_Mesh = m_MeshFilter.mesh;	
			m_MeshVertices = m_Mesh.vertices;

			m_MeshCollider = gameObject.AddComponent<BoxCollider>();
			m_MeshCollider.isTrigger = true;
			// Only the y center and height are overridden. The x and z extent stays as fitted on
			// creation, and GetColRowByLocalPos uses it as the grid's width and depth.
			m_MeshCollider.center = new Vector3(m_MeshCollider.center.x, 0.1f, m_MeshCollider.center.z);
			m_MeshCollider.size = new Vector3( m_MeshCollider.size.x,0.5f , m_MeshCollider.size.z);

			CaculateNumOfColumRow();

			m_SnowVertices = new SnowVertex[m_Mesh.vertexCount];
			for( int i=0;i<m_Mesh.vertexCount;i++ )
			{
				float th = m_MaxHeight;
				Vector2 v = GetColRowByIndex( i );

				// Example with 30 columns: columns below 10 or above 20 get the raised cap.
				// Columns 10 and 20 keep the base cap and are also outside IsPlowArea.
				if ( v.x <  m_Colume/3 || v.x > m_Colume/3*2 ) {
					th *= 1.2f;
				}

				m_SnowVertices[i] = new SnowVertex( i, th );

			}

			MeshInit();

			m_AddingSnowList = new List<SnowVertex>();
			m_ClearingSnowList = new List<SnowVertex>();

			AddTips();
		}

		/// <summary>
		/// Each frame, this plane is passed to every tracked CarMachine_Snow, queued vertices are
		/// animated, and completion is checked. Destroy removes the object after this frame, so
		/// Update does not run on it again.
		/// </summary>
		void Update()
		{
			foreach( Transform t in m_EnterTransform ) {
				CarMachine_Snow machine = t.GetComponent<CarMachine_Snow>();
				if ( machine != null ) {
					machine.MachineClearSnow( this );
				}
			}

			UpdateSnowVertices();


			if ( Finished ) {
				operation.CompleteTask(Task.Type.Snow);
				Destroy(gameObject );
			}
		}

		void UpdateSnowVertices()
		{
			if ( m_AddingSpeed == 0 ) {return;}

			// Snow is added at 0.8 of the speed and cleared at full speed.
			UpdateSnowVertices( m_AddingSnowList, 1, 0.8f );
			UpdateSnowVertices( m_ClearingSnowList, -1  );

			m_Mesh.vertices = m_MeshVertices;
		}

		public List<SnowVertex> m_ClearingSnowList;
		public List<SnowVertex> m_AddingSnowList;
		/// <summary>
		/// Walks backwards so RemoveAt does not shift entries that are still to be visited. The
		/// pending amount drops by at most the remaining value, but the vertex moves by the full
		/// step. For example, speed 0.5, dt 0.02 and ratio 1 give a step of 0.01. With 0.004
		/// pending, the vertex still moves 0.01, clamped by IncreaseVertexHeight, and then leaves
		/// the list as available.
		/// </summary>
		void UpdateSnowVertices( List<SnowVertex> sv, float dir, float ratio = 1 )
		{
			for( int i=sv.Count-1; i>=0;i-- )
			{
				int idx = sv[i].m_index;
				float h = m_AddingSpeed *Time.deltaTime*ratio;
				
				sv[i].m_addingHeight -= h<sv[i].m_addingHeight?h:sv[i].m_addingHeight;
				IncreaseVertexHeight(idx, h * dir);

				if( sv[i].m_addingHeight <= 0 )
				{
					sv[i].m_Available = true;
					sv[i].m_addingHeight = 0;
					sv[i].m_addingSpeed = 0;
					sv.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Only snow vehicles reach the base class tracking; the same filter applies on exit.
		/// </summary>
		public override void OnTriggerEnter( Collider c )
		{
			if ( !IsAvailableCarType( c ) ) {
				return;
			}
			base.OnTriggerEnter( c );
		}

		public override void OnTriggerExit( Collider c )
		{
			if ( !IsAvailableCarType( c ) ) {
				return;
			}
			base.OnTriggerExit( c );
		}

		bool IsAvailableCarType( Collider c )
		{
			// Uses the root's CarBase, so colliders on a vehicle's child objects count as that
			// vehicle.
			CarBase car = c.transform.root.GetComponent<CarBase>();
			if ( car == null ) {
				return false;
			}
			return IsAvailableCarType( car.m_CarType );
		}

		bool IsAvailableCarType( CarType type )
		{
			return type == CarType.SNOW_PLOW || type == CarType.SNOW_BROOM || type == CarType.SNOW_BLOWER;
		}
		
		/// <summary>
		/// Counts how many leading vertices share vertex 0's z, which assumes rows are stored one
		/// after another. Example: 1200 vertices with the first 30 sharing z give 30 columns and 40
		/// rows; integer division drops any remainder.
		/// </summary>
		void CaculateNumOfColumRow()
		{
			m_Colume = 1;
			for( int i=1;i<m_Mesh.vertexCount;i++)
			{
				if ( m_MeshVertices[i].z == m_MeshVertices[0].z )
				{
					m_Colume ++;
				}
				else
				{
					break;
				}
			}
			m_Row = (int)( m_Mesh.vertexCount / m_Colume );
		}

		/// <summary>
		/// The random heights of 0.16 to 0.2 are all above 0.15, so the init pass adds nothing to
		/// the counters. Zeroing the border rows and columns then goes through the transition path
		/// and counts them. Corner vertices are visited twice, but the second visit causes no
		/// transition.
		/// </summary>
		void MeshInit()
		{
			for( int row=0; row<m_Row;row++ )
			{
				for( int col=0; col<m_Colume;col++ )
				{
					float rt = Random.Range( 0.16f, 0.2f );
					int idx = GetIndexByColRow( col, row );
					
					SetVertexHeight( idx, rt, true );
				}
			}

			int[] ignoreRows = new int[]{0,m_Row-1};
			for( int i=0;i<ignoreRows.Length;i++)
			{
				for( int col=0;col<m_Colume;col++)
				{
					int idx = GetIndexByColRow( col, ignoreRows[i] );
					SetVertexHeight( idx, 0 );
					// Marks borders unavailable, so AddSnow and AddSnowToSide never raise them.
					m_SnowVertices[idx].m_Available = false;
				}
			}
			
			int[] ignoreCols = new int[]{0,m_Colume-1};
			for( int row=0;row<m_Row;row++ )
			{
				for( int i=0;i<ignoreCols.Length;i++)
				{
					int idx = GetIndexByColRow( ignoreCols[i], row );
					SetVertexHeight( idx, 0 );
					m_SnowVertices[idx].m_Available = false;
				}
			}
			
			m_Mesh.vertices = m_MeshVertices;
		}

		/// <summary>
		/// Indexes out of range are ignored. With init, the counters record the new state outright;
		/// otherwise only threshold crossings are counted, so each vertex adds at most one to each
		/// counter. Example: 0.2 down to 0.12 crosses 0.15 and 0.125, so the plowed count (middle
		/// third only) and the blowed count go up by one and the broomed count is unchanged.
		/// </summary>
		void SetVertexHeight( int idx, float height, bool init = false)
		{
			if ( idx < 0 || idx >= m_Mesh.vertexCount ) {
				return;
			}

			Vector3 prev = GetVertexByIndex(idx);
			bool[] prevCheck = new bool[] { prev.y <= 0.15f,
				prev.y <= 0.125f,
				prev.y <= 0.1f};

			bool[] cur = new bool[] { height <= 0.15f,
				height <= 0.125f,
				height <= 0.1f};

			m_MeshVertices[idx].y = height;

			if ( init ) {
				if ( cur[0] && IsPlowArea( idx ) ) {
					m_PlowedCount ++;
				}
				if ( cur[1] ) {
					m_BlowedCount ++;
				}
				if ( cur[2] ) {
					m_BroomedCount ++;
				}
			} else {
				if ( prevCheck[0] != cur[0] && IsPlowArea( idx ) ) {
					SetPlowed( idx, cur[0] );
				}
				if ( prevCheck[1] != cur[1] ) {
					SetBlowed( idx, cur[1] );
				}
				if ( prevCheck[2] != cur[2] ) {
					SetBroomed( idx, cur[2] );
				}
			}

		}


		/// <summary>
		/// Adds two non-trigger box walls at local x of -7 and 7, scaled 6 by 5 by 39 in this
		/// object's local units. IgnoreWallCollisionWith exempts chosen colliders from them.
		/// </summary>
		public void AddColliders()
		{
			GameObject colliderRoot = new GameObject( "Colliders" );
			colliderRoot.transform.parent = transform;
			colliderRoot.transform.localPosition = Vector3.zero;
			colliderRoot.transform.localEulerAngles = Vector3.zero;
			colliderRoot.transform.localScale = Vector3.one;

			for( int i=0; i<2 - 0;i++ )
			{
				GameObject go = i%2 == 0?( new GameObject( "Left" ) ):(new GameObject( "Right" )) ;
				go.transform.parent = colliderRoot.transform;
				go.transform.localPosition = i%2 == 0?(new Vector3( -7,0,0 )):( new Vector3( 7,0,0 ) );
				go.transform.localEulerAngles = Vector3.zero;
				go.transform.localScale = new Vector3( 6,5,39 );

				BoxCollider bc = go.AddComponent<BoxCollider>();
				colliders.Add(bc);
			}
		}

		public virtual void AddTips(){}
		
		/// <summary>
		/// Strict middle third. Example: with 30 columns, only columns 11 to 19 qualify.
		/// </summary>
		bool IsPlowArea( int idx )
		{
			Vector2 v2ColRow = GetColRowByIndex( idx );
			return v2ColRow.x > m_Colume/3 && v2ColRow.x < m_Colume - m_Colume/3;
		}
		
		/// <summary>
		/// Flattens the caller's corners array in place, then tests every ordered pair of corners.
		/// The dot product is negative when the point lies behind corner i as seen toward corner j.
		/// A point inside the rectangle gives no negatives, one negative is tolerated, and a second
		/// one returns false.
		/// </summary>
		bool IsPointInside( Vector3[] corners, Vector3 pt )
		{
			for( int i=0; i<corners.Length;i++)
			{
				corners[i].y = 0;
			}
			pt.y = 0;

			int count = 0;
			for( int i=0;i<corners.Length;i++)
			{
				for( int j=0;j<corners.Length;j++)
				{
					if ( i == j ) continue;

					Vector3 v1 = Vector3.Normalize(corners[j] - corners[i] );
					Vector3 v2 = Vector3.Normalize(pt - corners[i]);
					float v = Vector3.Dot( v1, v2 );
					if ( v < 0 ) {
						count ++;
					}

					if( count > 1 ) // notinside
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Works only with BoxCollider; the cast throws for other collider types. Returns the four
		/// bottom-face corners in world space, in the order (-x,-z), (+x,-z), (-x,+z), (+x,+z).
		/// </summary>
		Vector3[] GetCorners( Collider c )
		{
			BoxCollider bc = (BoxCollider)c;

			// for box collider
			Vector3 center = bc.center;
			Vector3 size = bc.size/2f;
			
			Vector3 a = new Vector3( -size.x, -size.y, -size.z );
			Vector3 b = new Vector3( size.x, -size.y, -size.z );
			Vector3 d = new Vector3( -size.x, -size.y, size.z );
			Vector3 e = new Vector3( size.x, -size.y, size.z );
			Vector3 wa = bc.transform.TransformPoint( center + a ); 
			Vector3 wb = bc.transform.TransformPoint( center + b ); 
			Vector3 wd = bc.transform.TransformPoint( center + d ); 
			Vector3 we = bc.transform.TransformPoint( center + e ); 

			Vector3[] corners = new Vector3[]{ wa,wb,wd,we };

			return corners;
		}

		Vector3 GetVertexByIndex( int idx )
		{
			if (idx >= 0 && idx < m_Mesh.vertexCount ) {
				return m_MeshVertices[idx];
			}
			return Infinity;
		}

		Vector3 GetVertexByColRow( Vector2 v2 )
		{
			return GetVertexByColRow( v2.x, v2.y );
		}
		Vector3 GetVertexByColRow( float col, float row )
		{
			return GetVertexByColRow( ( int )col, ( int )row );
		}
		Vector3 GetVertexByColRow( int col, int row )
		{
			int index = GetIndexByColRow( col, row );
			return GetVertexByIndex(index);
		}

		int GetIndexByColRow( Vector2 v2)
		{
			return GetIndexByColRow( v2.x, v2.y );
		}

		int GetIndexByColRow( float col, float row )
		{
			return GetIndexByColRow( ( int )col, ( int )row );
		}
		/// <summary>
		/// No bounds check, so an out-of-range column spills into the next row. Example: 30
		/// columns, col -1, row 2 gives 59, which is row 1, column 29.
		/// </summary>
		int GetIndexByColRow( int col, int row )
		{
			return row * m_Colume + col;
		}
	
		/// <summary>
		/// Measures from vertex 0 as root minus local, so indexes grow as x and z decrease.
		/// Example: root.x 5, size.x 10, 30 columns and local.x 2 give floor(3 / 10 * 30) = 9.
		/// </summary>
		Vector2 GetColRowByLocalPos( Vector3 local )
		{
			Vector3 localRoot = GetVertexByIndex( 0 );
			Vector3 size = m_MeshCollider.size;
			float szColume = size.x;
			float szRow = size.z;
			int col = Mathf.FloorToInt( (localRoot.x - local.x)/ szColume * m_Colume );
			int row = Mathf.FloorToInt( (localRoot.z - local.z) / szRow  * m_Row );
			return new Vector2( col, row );
		}
		/// <summary>
		/// Derives column and row from the vertex's x and z position rather than from index
		/// arithmetic; height plays no part.
		/// </summary>
		Vector2 GetColRowByIndex( int idx )
		{			
			Vector3 v3Pos = GetVertexByIndex(idx);
		
			Vector2 v2 = GetColRowByLocalPos( v3Pos );
			return v2;
		}

		// find snow near by car
		int[] FindRelatedIndexs( Collider c )
		{
			// Takes the footprint's local bounding box, converts it to a column and row range, and
			// keeps each grid vertex whose world position passes IsPointInside. Debug.DrawLine
			// only shows in the editor.
			Vector3[] corners = GetCorners( c );

			Vector3 upleft = transform.InverseTransformPoint( corners[0] );
			Vector3 downright = transform.InverseTransformPoint( corners[0] );

			foreach( Vector3 v3 in corners )
			{
				Vector3 l3 = transform.InverseTransformPoint( v3 );
				upleft.x = Mathf.Min( upleft.x, l3.x );
				upleft.z = Mathf.Min( upleft.z, l3.z );
				downright.x = Mathf.Max( downright.x, l3.x );
				downright.z = Mathf.Max( downright.z, l3.z );
			}

			Vector2 co = GetColRowByLocalPos(upleft);
			Vector2 rt = GetColRowByLocalPos( downright );

			Vector2 minRes = new Vector2( Mathf.Min( co.x, rt.x ), Mathf.Min( co.y, rt.y ));
			Vector2 maxRes = new Vector2( Mathf.Max( co.x, rt.x ), Mathf.Max( co.y, rt.y ));
			List<int> indexs = new List<int>();
			for( int v=( int )minRes.y; v<=( int )maxRes.y; v++ )
			{
				for( int h=( int )minRes.x; h<=( int )maxRes.x; h++ )
				{
					Vector3 tar = GetVertexByColRow( h, v );
					// Wrapped columns can still land inside the array; IsPointInside then filters
					// them by their actual position.
					if ( tar == Infinity ) {continue;}
					Vector3 tarWorld = transform.TransformPoint( tar );
					if( IsPointInside( corners, tarWorld ) )
					{
						indexs.Add( GetIndexByColRow( h, v ) );

						Debug.DrawLine( tarWorld , tarWorld + Vector3.up * 2f, Color.red );
					}
				}
			}

			return indexs.ToArray();
		}

		/// <summary>
		/// Visits columns x-1 to x and rows y-1 to y (upper bounds exclusive) and skips the vertex
		/// itself, so it returns at most three neighbours.
		/// </summary>
		int[] GetNearPoints( int idx )
		{
			List<int> indexs = new List<int>();
			Vector2 v2 = GetColRowByIndex( idx );

			Vector2 co = new Vector2( v2.x - 1,v2.y -1);
			Vector2 rt = new Vector2( v2.x + 1,v2.y + 1);
			
			for( int i=( int )co.y; i<( int )rt.y;i++ )
			{
				for( int j=( int )co.x; j<( int )rt.x;j++ )
				{ 
					if ( j == v2.x && i == v2.y ) {
						continue;
					}
					int id = GetIndexByColRow( j, i );
					Vector3 v3 = GetVertexByIndex( id );

					if ( v3 != Infinity ) {
						indexs.Add( id );
					}
				}
			}

			return indexs.ToArray();
		}

		/// <summary>
		/// For the plow: every covered vertex is reported to the vehicle root by SendMessage.
		/// Vertices above m_PlowHeight that are not already animating are queued to fall to it.
		/// Example: 0.19 queues a drop of 0.04.
		/// </summary>
		public void ClearSnow( Collider c )
		{
			if ( c == null ) {
				return;
			}

			int[] indexs = FindRelatedIndexs( c );

			for( int i=0;i<indexs.Length;i++ )
			{
				Vector3 v = GetVertexByIndex( indexs[i] );
				Vector3 world = transform.TransformPoint(v);
				
				c.transform.root.SendMessage( "MachineClearSnow", world );

				if ( v == Infinity ) {
					continue;
				}

				if ( indexs[i] < 0 || indexs[i] >= m_SnowVertices.Length ) {
					continue;
				}

				if ( v.y > m_PlowHeight && m_SnowVertices[indexs[i]].m_addingHeight == 0 )
				{
					m_SnowVertices[indexs[i]].m_Available = false;
					m_SnowVertices[indexs[i]].m_addingHeight = v.y - m_PlowHeight;

					AddSnowVertexToList( m_ClearingSnowList, m_SnowVertices[indexs[i]] );


					// The store grows by the vertex's full height, not by the amount removed, and
					// only when that height exceeds the absolute value of the plane's world y.
					if ( v.y > Mathf.Abs(transform.position.y) ) {
						m_SnowStore += v.y;
					}

				}

			}
		}

		/// <summary>
		/// Spreads the store evenly over the footprint. With an empty footprint the loop does
		/// nothing and the store is simply reset to zero.
		/// </summary>
		public void AddSnow( Collider blower )
		{
			if ( m_SnowStore > 0 ) {
				int[] indexs = FindRelatedIndexs( blower );
				float amountVertex = m_SnowStore / indexs.Length;

				for( int i=0;i<indexs.Length; i++ )
				{
					AddSnow( indexs[i] , amountVertex );
				}

				m_SnowStore = 0;
			}
		}

		/// <summary>
		/// Raises available vertices at once, without animation, in columns co.x up to rt.x and
		/// rows co.y up to rt.y (upper bounds exclusive). Example: 30 columns and 40 rows give a
		/// left strip of 7 by 40 = 280 cells, so an amount of 0.56 adds 0.002 to each.
		/// </summary>
		void AddSnowToSide( float amount, Vector2 min, Vector2 max)
		{
			Vector2 co = new Vector2( Mathf.Min( min.x, max.x ), Mathf.Min( min.y, max.y ));
			Vector2 rt = new Vector2( Mathf.Max( min.x, max.x ), Mathf.Max( min.y, max.y ));

			float width = rt.x - co.x;
			float height = rt.y - co.y;
			float size = width * height;

			float dt = amount / size;

			for( int i=(int)co.y; i<rt.y; i++ )
			{
				for( int j=(int)co.x; j<rt.x; j++ )
				{
					int idx = GetIndexByColRow( j,i );

					if ( m_SnowVertices[idx].m_Available ) {
						IncreaseVertexHeight( idx, dt );
					}
					
				
				}
			}
		}

		/// <summary>
		/// Weights each footprint vertex by its distance to c: 0.8 + (1 - d/dmax) * 0.4, so the
		/// farthest vertex gets 0.8 and one at distance zero would get 1.2. Example: a per-vertex
		/// amount of 0.05 at half the maximum distance gets a weight of 1.0 and receives 0.05.
		/// </summary>
		public void AddSnow( Collider plow, Collider c )
		{
			if ( c == null || plow == null ) {return;}

			if ( m_SnowStore > 0 ) 
			{
				int[] indexs = FindRelatedIndexs( plow );
				float[] distance = new float[indexs.Length];

				float dist = 0;
				float close = 0;

				float high = 1.2f;
				float low = 0.8f;
				float ln = high - low;

				float amountVertex = m_SnowStore / indexs.Length;

				for( int i=0;i<indexs.Length; i++ )
				{
					Vector3 v3 = GetVertexByIndex(indexs[i]);					
					Vector3 v = transform.TransformPoint(v3);

					distance[i] = Vector3.Distance( c.transform.position, v );

					// Zero serves as "not yet set" for both the maximum and the minimum.
					dist = dist == 0 ? distance[i] : Mathf.Max( dist, distance[i] );
					close = close == 0 ? distance[i] : Mathf.Min( close, distance[i] );
				}

				// The last vertex that falls in an outer third decides the side: 1 for left, 2 for
				// right.
				int addMin = 0;
				for( int i=0;i<indexs.Length; i++ )
				{
					float co = low + ( 1 - distance[i]/dist ) * ln;
					float amount = amountVertex * co;
					AddSnow( indexs[i] , amount );

					Vector2 v = GetColRowByIndex(indexs[i]);
					if ( v.x < m_Colume/3 ) 
					{
						addMin = 1;
					}
					else if( v.x > m_Colume/3 * 2)
					{
						addMin = 2;
					}

				}

				// Half of the full store goes to that side strip, on top of the amounts already
				// spread, because the store is not reduced until the end.
				if ( addMin != 0 ) {
					if ( addMin == 1 ) {
						AddSnowToSide( m_SnowStore/2, Vector2.zero, new Vector2( m_Colume/4,m_Row ) );
					}
					if ( addMin == 2 ) {
						AddSnowToSide( m_SnowStore/2, new Vector2( m_Colume/4*3, 0 ), new Vector2( m_Colume,m_Row));
					}

				}

				m_SnowStore = 0;
			}
		}

		/// <summary>
		/// Amounts above 0.1 keep 95% for this vertex; smaller amounts are kept whole. If the
		/// target would pass the cap, only the room left is kept and the vertex becomes
		/// unavailable. A leftover above 0.01 is split over available neighbours, recursively.
		/// Example: height 0.35, cap 0.4, amount 0.2 keeps 0.05 and passes 0.15 on.
		/// </summary>
		void AddSnow( int idx, float amount )
		{
			if ( idx < 0 || idx >= m_SnowVertices.Length ) { return;}

			if (m_SnowVertices[idx].m_Available ) 
			{
				Vector3 v = GetVertexByIndex( idx );
				float assignHeight =  amount > m_MinAssignHeight ? ( amount*m_AssignRatio ) : amount;

				if ( v.y + assignHeight > m_SnowVertices[idx].m_maxHeight ) {
					assignHeight = m_SnowVertices[idx].m_maxHeight-v.y;
					m_SnowVertices[idx].m_Available = false;
				}

				float lf = amount - assignHeight;

				m_SnowVertices[idx].m_addingHeight += assignHeight;
				m_SnowVertices[idx].m_addingSpeed = m_AddingSpeed / assignHeight;

				AddSnowVertexToList( m_AddingSnowList, m_SnowVertices[idx] );

				if ( lf > 0.01f ) {
					int[] nears = GetNearAvailablePoints( idx );
					if ( nears.Length > 0 ) 
					{
						float ave = lf / nears.Length;
						foreach( int near in nears )
						{
							AddSnow(near , ave);
						}
					}

				}
			}

		}

		/// <summary>
		/// Vertices with pending height are snapped to minHeight and released. They stay in their
		/// list until the next UpdateSnowVertices, which moves them by one more step and then
		/// removes them.
		/// </summary>
		public void DownSnow( Collider c , float minHeight = 0 )
		{
			int[] indexs = FindRelatedIndexs( c );
			
			for( int i=0;i<indexs.Length;i++ )
			{
				Vector3 v = GetVertexByIndex( indexs[i] );

				if ( v == Infinity ) {
					continue;
				}

				if ( indexs[i] < 0 || indexs[i] >= m_SnowVertices.Length ) {
					continue;
				}

				if ( m_SnowVertices[indexs[i]].m_addingHeight > 0 ) {
					SetVertexHeight( indexs[i], minHeight );
					m_SnowVertices[indexs[i]].m_Available = true;
					m_SnowVertices[indexs[i]].m_addingHeight = 0;
				}

			}
		}

		/// <summary>
		/// Returns false once more than half of the footprint vertices are above the height.
		/// Example: with 10 vertices the sixth one above it fails; an empty footprint passes.
		/// </summary>
		public bool CanPassThough( Collider c, float height )
		{
			int flag = 0;

			int[] indexs = FindRelatedIndexs( c );
			
			for( int i=0;i<indexs.Length;i++ )
			{
				Vector3 v = GetVertexByIndex( indexs[i] );
				
				if ( v == Infinity ) {
					continue;
				}
				if ( indexs[i] < 0 || indexs[i] >= m_SnowVertices.Length ) {
					continue;
				}

				if ( v.y > height ) {
					flag ++;
				}

				if ( flag > indexs.Length / 2 ) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Blocks only while the footprint covers vertices; outside the grid, entry is always
		/// allowed. CanBlowerGetIn follows the same pattern with PlowFinished.
		/// </summary>
		public bool CanBroomGetIn( Collider c )
		{
			int[] indexs = FindRelatedIndexs( c );
			if ( indexs.Length > 0 ) {
				return BlowerFinished;
			}

			return true;
		}

		public bool CanBlowerGetIn( Collider c )
		{
			int[] indexs = FindRelatedIndexs( c );
			if ( indexs.Length > 0 ) {
				return PlowFinished;
			}
			
			return true;
		}

		/// <summary>
		/// A threshold of zero means any snow at all counts toward blocking.
		/// </summary>
		public bool CanBroomPass( Collider c )
		{
			return CanPassThough( c, 0 );
		}

		public bool CanBlowerPass( Collider c )
		{
			return CanPassThough( c, 0 );
		}

		/// <summary>
		/// Vertices above m_BlowerHeight that are not animating are queued to clear.
		/// Random.Range(0,100) uses the int overload and returns 0 to 99. Values 0 to 25, which is
		/// 26 in 100, leave a random residue below m_BlowerHeight; any other value clears to zero.
		/// </summary>
		public void BlowerSnow( Collider c )
		{
			int[] indexs = FindRelatedIndexs( c );
			for( int i=0;i<indexs.Length;i++ )
			{
				Vector3 v = GetVertexByIndex( indexs[i] );

				if ( v == Infinity ) {
					continue;
				}
				if ( indexs[i] < 0 || indexs[i] >= m_SnowVertices.Length ) {
					continue;
				}
				
				if ( v.y > m_BlowerHeight ) {

					// clear snow num
					Vector3 world = transform.TransformPoint(v);
					c.transform.root.SendMessage( "MachineClearSnow", world );

					if ( m_SnowVertices[indexs[i]].m_addingHeight == 0 )
					{
						float rt = Random.Range(0,100);
						float rH = Random.Range(0,m_BlowerHeight);
						if ( rt > 25 ) {
							rH = 0;
						}
						m_SnowVertices[indexs[i]].m_Available = false;
						m_SnowVertices[indexs[i]].m_addingHeight = v.y - rH;
						AddSnowVertexToList( m_ClearingSnowList, m_SnowVertices[indexs[i]] );
					}
				}


			}
		}

		/// <summary>
		/// Any vertex above zero that is not already animating is queued to clear completely.
		/// </summary>
		public void BroomSnow( Collider c )
		{
			int[] indexs = FindRelatedIndexs( c );
			
			for( int i=0;i<indexs.Length;i++ )
			{
				Vector3 v = GetVertexByIndex( indexs[i] );
				
				if ( v == Infinity ) {
					continue;
				}

				if ( indexs[i] < 0 || indexs[i] >= m_SnowVertices.Length ) {
					continue;
				}
				
				if ( v.y > 0 ) {

					// clear snow num
					Vector3 world = transform.TransformPoint(v);
					c.transform.root.SendMessage( "MachineClearSnow", world );

					if ( m_SnowVertices[indexs[i]].m_addingHeight == 0 )
					{
						m_SnowVertices[indexs[i]].m_Available = false;
						m_SnowVertices[indexs[i]].m_addingHeight = v.y;
						AddSnowVertexToList( m_ClearingSnowList, m_SnowVertices[indexs[i]] );
					}
				}
			}
		}
		/// <summary>
		/// Adds or removes one, clamped to 0 through the vertex count; SetBlowed and SetBroomed do
		/// the same for their counters.
		/// </summary>
		void SetPlowed( int idx, bool flag )
		{
			if ( idx >= 0 && idx < m_Mesh.vertexCount )
			{
				m_PlowedCount += flag?1:-1;
				m_PlowedCount = Mathf.Clamp( m_PlowedCount, 0, m_Mesh.vertexCount );
			}
		}

		void SetBlowed( int idx, bool flag )
		{
			if ( idx >= 0 && idx < m_Mesh.vertexCount )
			{
				m_BlowedCount += flag?1:-1;
				m_BlowedCount = Mathf.Clamp( m_BlowedCount, 0, m_Mesh.vertexCount );
			}
		}

		void SetBroomed( int idx, bool flag )
		{
			if ( idx >= 0 && idx < m_Mesh.vertexCount )
			{
				m_BroomedCount += flag?1:-1;
				m_BroomedCount = Mathf.Clamp( m_BroomedCount, 0, m_Mesh.vertexCount );
			}
		}

		/// <summary>
		/// Requires idx to be valid for m_SnowVertices. Clamps the height to 0 through the vertex's
		/// cap, then lets SetVertexHeight update the counters.
		/// </summary>
		void IncreaseVertexHeight( int idx, float height )
		{
			float h = GetVertexByIndex(idx).y + height;
			
			h = Mathf.Clamp( h, 0, m_SnowVertices[idx].m_maxHeight );

			SetVertexHeight(idx, h);
		}

		/// <summary>
		/// Checks for the same SnowVertex instance, so a vertex is never queued twice in one list.
		/// </summary>
		void AddSnowVertexToList(List<SnowVertex> list, SnowVertex sv )
		{
			for( int i=0;i<list.Count;i++ )
			{
				if ( list[i] == sv ) 
				{ 
					return; 
				}
			}

			list.Add( sv );
		}

		int[] GetNearAvailablePoints( int idx )
		{
			int[] nears = GetNearPoints( idx );
			int[] arr = GetAvailablePoints( nears );
			return arr;
		}

		/// <summary>
		/// Indexes come from GetNearPoints, which only returns ones inside the array.
		/// </summary>
		int[] GetAvailablePoints( int[] idx )
		{			
			List<int> indexs = new List<int>();
			for( int i=0;i<idx.Length;i++ )
			{
				if ( m_SnowVertices[idx[i]].m_Available )
				{
					indexs.Add( idx[i] );
				}
			}
			return indexs.ToArray();			
		}


		/// <summary>
		/// Exempts every collider under trm, and trm's own collider, from the two side walls.
		/// </summary>
		public void IgnoreWallCollisionWith( Transform trm )
		{
			if ( trm )
			{
				Collider[] colliders = trm.GetComponentsInChildren<Collider>();
				
				foreach( Collider c in colliders )
				{
					IgnoreWallCollisionWith( c );
				}
				
				IgnoreWallCollisionWith( trm.collider );
			}
		}
		
		public void IgnoreWallCollisionWith( Collider c )
		{
			if( c != null )
			{
				for( int i=0;i<colliders.Count;i++ )
				{
					Physics.IgnoreCollision( c, colliders[i] );
				}
			}
		}
	}

	/// <summary>
	/// Per-vertex state shared by both lists. A zero m_addingHeight means idle, which the clearing
	/// methods check before queuing. m_Available is false on borders, on capped vertices and while
	/// a vertex is being cleared.
	/// </summary>
	[System.Serializable]
	public class SnowVertex
	{
		public int m_index;
		public float m_addingHeight; // use for adding height
		public float m_addingSpeed;
		public float m_maxHeight; 

		public bool m_Available = true;

		public SnowVertex( int i, float maxHeight )
		{
			m_index = i;
			m_maxHeight = maxHeight;
		}
	}
}
