/*
 * Draws a fading trail that follows the object, with one Vectrosity line per material. LateUpdate
 * appends a segment to every spline each time the transform has moved at least width from the last
 * recorded point. Each ContinousSpline stores end points and directions in a fixed 2048-slot
 * buffer that is compacted when nearly full, and drops its oldest points once the total length
 * exceeds maxLength. It fades alpha at both ends and around sharp turns, and then redraws. The
 * turn points of the first spline are exposed through the hover methods.
 */
using UnityEngine;
using System;

namespace SplineRenderer
{
	[AddComponentMenu( "SplineRenderer/SplineRenderer" )]
	public class SplineRenderer : MonoBehaviour
	{
		[Header( "Visual" )]
		public Material[] materials;
		public Camera camera;
		public float textureScale = 1.0f;
	
		[Header( "Shape" )]
		public float height = 0.5f;
		public float width = 0.1f;
		public float fadeLength = 0.5f;
		public float maxLength = 10.0f;
		
		/// <summary>
		/// Holds one spline per material. It is created in Start and set back to null in OnDestroy.
		/// </summary>
		private Spline[] paths;
		private Vector3 lastPoint = Vector3.zero;
		
		[Serializable]
		public class Spline
		{
			protected Vector3[] path;
			protected Vector3[] normals;
			protected int[] hoverIndex;
			
			protected SplineRenderer renderer;
			protected Vectrosity.VectorLine line;
			
			/// <summary>
			/// The live points lie in path from drawStart up to, but not including, drawEnd, which
			/// is the next free slot.
			/// </summary>
			protected int drawStart = -1;
			protected int drawEnd = -1;
			
			protected float length = -1;
			protected int hoverCount = -1;
			
			public Spline( SplineRenderer renderer, Material material )
			{
				this.renderer = renderer;
				path = new Vector3[ 2048 ];
				normals = new Vector3[ path.Length ];
				
				drawStart = 0;
				drawEnd = 0;
				
				length = 0;
				hoverCount = 0;
				hoverIndex = new int[ path.Length ];
				
				float thickness = renderer.height;
				
				// With a camera, the thickness is half the screen distance between two points
				// placed height units either side of the origin. Without a camera, height is used
				// as it is.
				if ( renderer.camera )
				{
					Vector3 left = renderer.camera.WorldToScreenPoint( -Vector3.right * renderer.height );
					Vector3 right = renderer.camera.WorldToScreenPoint( Vector3.right * renderer.height );
					thickness = Vector3.Distance( left, right ) / 2;
				
					Vectrosity.VectorLine.SetCamera3D( renderer.camera );
				}
				
				line = new Vectrosity.VectorLine( "Line", path, Color.white, material, thickness, Vectrosity.LineType.Continuous );
				line.joins = Vectrosity.Joins.Weld;
				line.points3 = path;
				line.textureScale = renderer.textureScale;
				line.smoothColor = true;
				line.Draw3D();
				
				line.vectorObject.hideFlags = HideFlags.HideInHierarchy;
			}
			
			public virtual void AddSegment( Vector3 start, Vector3 end )
			{
				// length is the running sum of segment lengths; ContinousSpline.Remove subtracts
				// from it as old points leave.
				length += Vector3.Distance( start, end );
				
				Draw();
			}
			
			public void Clear()
			{
				Vectrosity.VectorLine.Destroy( ref line );
				line = null;
			}
			
			public int GetHoverCount()
			{
				return hoverCount;
			}
			
			public Vector3 GetHoverPoint( int index )
			{
				// Valid only for index below GetHoverCount(). Each entry holds the index just
				// before a sharp turn.
				return path[ hoverIndex[ index ] ];
			}
			
			protected virtual void Remove()
			{
				drawStart++;
			}
			
			protected virtual void Draw()
			{
				line.Draw3D();
			}
		}
		
		[Serializable]
		public class ContinousSpline : Spline
		{
			public ContinousSpline( SplineRenderer renderer, Material material )
			: base( renderer, material )
			{}
			
			public override void AddSegment( Vector3 start, Vector3 end )
			{
				// This is the number of points faded at each end. For example, fadeLength 1 and
				// width 0.25 give 4 points, since a point is added for roughly every width of
				// movement.
				int fadeCount = (int)( renderer.fadeLength / renderer.width );
				
				// The ends and turn points move with every segment, so the fades from the previous
				// call are reset to opaque first.
				Restore( drawStart, drawEnd - 2, fadeCount );
				for ( int i = 0; i < hoverCount; i++ )
					Restore( hoverIndex[ i ],  hoverIndex[ i ] - 1, fadeCount );
				
				path[ drawEnd ] = end;
				normals[ drawEnd ] = ( end - start ).normalized;
				
				if ( drawEnd < path.Length - 1 )
					drawEnd++;
				
				// When drawEnd reaches 90% of the buffer (1844 of 2048), the live points are
				// shifted down to index 0 and all colours are reset. For example, with drawStart
				// 1000 and drawEnd 1844, 843 points are copied and drawEnd becomes 843.
				if ( drawEnd >= path.Length * 0.9f )
				{
					line.SetColor( Color.white );
				
					int toCopy = drawEnd - 1 - drawStart;
					for ( int i = 0; i < toCopy; i++ )
					{
						path[ i ] = path[ i + drawStart ];
						normals[ i ] = normals[ i + drawStart ];
					}
					
					drawStart = 0;
					drawEnd = toCopy;
				}
				else
				{
					// The oldest points are dropped by advancing drawStart until length fits
					// within maxLength. The drawEnd > 10 guard leaves a very short buffer
					// untrimmed.
					while ( length > renderer.maxLength && drawEnd > 10 )
						Remove();
				}
				
				Fade( drawStart, drawEnd - 2, fadeCount );
				
				hoverCount = 0;
				Array.Clear( hoverIndex, 0, hoverIndex.Length );
				
				// A turn is where consecutive directions differ by more than about 18 degrees (a
				// dot product below 0.95). The point before the turn is recorded.
				for ( int i = drawStart + 1; i < drawEnd - 2; i++ )
				{
					if ( Vector3.Dot( normals[ i ], normals[ i + 1 ] ) < 0.95f )
						hoverIndex[ hoverCount++ ] = i - 1;
				}

				for ( int i = 0; i < hoverCount; i++ )
					Fade( hoverIndex[ i ],  hoverIndex[ i ] - 1, fadeCount );
				
				base.AddSegment( start, end );
			}
			
			protected override void Remove()
			{
				length -= Vector3.Distance( path[ drawStart ], path[ drawStart + 1 ] );
				base.Remove();
			}
			
			protected override void Draw()
			{
				// Vectrosity draws only the live range, minus the first and last stored points.
				line.drawStart = drawStart + 1;
				line.drawEnd = drawEnd - 1;
				base.Draw();
			}
			
			private void Restore( int start, int end, int fadeCount )
			{
				for ( int i = start; i < start + fadeCount; i++ )
					line.SetColor( Color.white, i );
				
				for ( int i = end; i > end - fadeCount; i-- )
					line.SetColor( Color.white, i );
			}
			
			private void Fade( int start, int end, int fadeCount )
			{
				for ( int i = start; i < start + fadeCount; i++ )
				{
					// Alpha rises linearly from 0 at the end, moving inward. For example, a
					// fadeCount of 4 gives 0, 0.25, 0.5 and 0.75.
					float t = (float)( i - start ) / ( fadeCount );
					line.SetColor( new Color( 1, 1, 1, t ), i );
				}
				for ( int i = end; i > end - fadeCount; i-- )
				{
					float t = (float)( end - i ) / ( fadeCount );
					line.SetColor( new Color( 1, 1, 1, t ), i );
				}
			}
		}
		
		public int GetHoverCount()
		{
			if ( paths == null || paths.Length == 0 )
				return 0;
			
			// Every spline receives the same segments, so the first spline stands for all of them.
			return paths[ 0 ].GetHoverCount();
		}
		
		public Vector3 GetHoverPoint( int index )
		{
			if ( paths == null || paths.Length == 0 )
				return Vector3.zero;
			
			return paths[ 0 ].GetHoverPoint( index );
		}
		
		private void Start()
		{
			if ( camera == null )
				camera = Camera.main;
			
			paths = new Spline[ materials.Length ];
			for ( int i = 0; i < materials.Length; i++ )
			{
				paths[ i ] = new ContinousSpline( this, materials[ i ] );
			}
			
			// The immediate call records the starting position as lastPoint, adding a zero-length
			// first segment when the object is at least width from the origin.
			LateUpdate();
		}
		
		private void OnDestroy()
		{
			if ( paths != null )
			{
				for ( int i = 0; i < paths.Length; i++ )
					paths[ i ].Clear();
				
				paths = null;
			}
		}
		
		private void LateUpdate()
		{
			if ( Vector3.Distance( transform.position, lastPoint ) >= width )
			{			
				// A zero lastPoint is read as "no point yet", so the first segment starts and ends
				// at the current position.
				if ( lastPoint == Vector3.zero )
					lastPoint = transform.position;

				for ( int i = 0; i < paths.Length; i++ )
				{
					paths[ i ].AddSegment( lastPoint, transform.position );
				}
				
				lastPoint = transform.position;
			}
		}
	}
}
