/*
 * Makes the materials of the sibling SplineRenderer flicker. Awake gives each material a private
 * copy and a random starting phase. Update advances each phase and jumps the texture offset to a
 * random point once per timeScale seconds. It also scales the tint alpha by alphaCurve over each
 * cycle. OnDestroy destroys the copies.
 */
using UnityEngine;

namespace SplineRenderer
{
	[RequireComponent( typeof( SplineRenderer ))]
	[AddComponentMenu( "SplineRenderer/ElectroRenderer" )]
	public class ElectroRenderer : MonoBehaviour
	{
		[Header( "Visual" )]
		public float textureOffset = 0.1f;
		public float timeScale = 0.3f;
	
		[Header( "Time" )]
		public AnimationCurve alphaCurve;
		
		private Material[] materials;
		private float[] times;
		private Color[] colors;
		
		private void Awake()
		{
			// This is SplineRenderer's own array, so replacing entries here hands the copies to
			// the splines that SplineRenderer creates in Start, which runs after Awake.
			materials = GetComponent<SplineRenderer>().materials;
			
			times = new float[ materials.Length ];
			colors = new Color[ materials.Length ];
			
			for ( int i = 0; i < materials.Length; i++ )
			{
				materials[ i ] = new Material( materials[ i ] );
				// A random phase in the range 0 to 1 keeps the materials from flickering in step.
				times[ i ] = Random.value;
				colors[ i ] = materials[ i ].GetColor( "_TintColor" );
			}
		}
		
		private void OnDestroy()
		{
			for ( int i = 0; i < materials.Length; i++ )
			{
				DestroyImmediate( materials[ i ] );
				materials[ i ] = null;
			}
			materials = null;
		}
		
		private void Update()
		{
			for ( int i = 0; i < materials.Length; i++ )
			{
				times[ i ] += Time.deltaTime;
				if ( times[ i ] > timeScale )
				{
					times[ i ] -= timeScale;
					materials[ i ].mainTextureOffset = Random.insideUnitCircle * textureOffset;
				}
				
				Color color = colors[ i ];
				// The curve input runs from 0 to 1 over each cycle. For example, with timeScale
				// 0.3 and a time of 0.15, the curve is evaluated at 0.5.
				color.a *= alphaCurve.Evaluate( times[ i ] / timeScale );
				materials[ i ].SetColor( "_TintColor", color );
			}
		}
	}
}
