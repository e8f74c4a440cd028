/*
 * Draws a rope between two world-space points as one flat quad that is rebuilt every LateUpdate
 * from origin, target and thickness. Start adds the mesh components, builds the first quad and
 * leaves the renderer disabled, so the rope stays hidden until other code enables it.
 */
using UnityEngine;


public class CharacterRope : MonoBehaviour
{
	public Material ropeMaterial;
	public Vector3 origin;
	public Vector3 target;
	public float thickness = 1.0f;
	
 	private Transform _transform;
	private MeshFilter _meshFilter;
	
    private void Start()
	{
	    gameObject.AddComponent( "MeshFilter" );
		gameObject.AddComponent( "MeshRenderer" );
		
		_transform = transform;

		_meshFilter = GetComponent<MeshFilter>();
		
		Mesh mesh = _meshFilter.mesh;
		mesh.Clear();
		
		bool inverted = false;
		
		// SetVertices swaps the ends when origin is higher, so its o is always the lower end.
		if ( origin.y > target.y )
		{
			inverted = true;
		}
		
		
		SetVertices( mesh, _transform.InverseTransformPoint( origin ), _transform.InverseTransformPoint( target ), thickness, inverted );
		
		renderer.sharedMaterial = ropeMaterial;
		renderer.enabled = false;
	}
		
	
	private void LateUpdate()
	{
		UpdatePosition();
	}
	
	
	public void UpdatePosition()
	{
		bool inverted = false;
		
		if ( origin.y > target.y )
		{
			inverted = true;
		}
		SetVertices( _meshFilter.mesh, _transform.InverseTransformPoint( origin ), _transform.InverseTransformPoint( target ), thickness, inverted );
	}
	
	
 	private static void SetVertices( Mesh mesh, Vector3 _origin, Vector3 _target, float thickness, bool inverted )
	{
		float hw = thickness / 2.0f;
		
		float distance = Vector3.Distance( _origin, _target );
		
		Vector3 o;
		Vector3 t;
		
		if ( inverted )
		{
			o = _target;
			t = _origin;
		}
		else
		{
			o = _origin;
			t = _target;
		}
		
		// Rope direction
		Vector3 direction = t - o;
		
		// Rope right direction
		Vector3 ropeRight = new Vector3( direction.y, -direction.x, 0 );
		// This is perpendicular to the rope in the XY plane and ignores z, so equal endpoints give
		// a zero vector and the quad collapses to a line.
		ropeRight.Normalize();
		
		Vector3[] vertices = new Vector3[ 4 ];
		vertices[ 0 ] = new Vector3( t.x, t.y, t.z );
		vertices[ 1 ] = new Vector3( t.x, t.y, t.z );
		vertices[ 2 ] = new Vector3( o.x, o.y, o.z );
		vertices[ 3 ] = new Vector3( o.x, o.y, o.z );
		
		// For example, thickness 1 and a rope pointing straight up give ropeRight (1,0,0), so each
		// end spreads 0.5 to either side.
		vertices[ 0 ] -= ropeRight * hw;
		vertices[ 1 ] += ropeRight * hw;
		vertices[ 2 ] += ropeRight * hw;
		vertices[ 3 ] -= ropeRight * hw;

		Vector2[] texCoords = new Vector2[ 4 ];
		
		
		
		if ( inverted )
		{
			// V runs from 0 to distance divided by thickness, so a 4-unit rope of thickness 1
			// spans V from 0 to 4.
			texCoords[ 0 ] = new Vector2( 0, distance * ( 1.0f / thickness ) );
			texCoords[ 1 ] = new Vector2( 1, distance * ( 1.0f / thickness ) );
			
			texCoords[ 2 ] = new Vector2( 1, 0 );
			texCoords[ 3 ] = new Vector2( 0, 0 );
		}
		else
		{
			texCoords[ 0 ] = new Vector2( 0, 0 );
			// Unlike the inverted branch, V is 0 at the upper end and U runs from 0 to -1.
			texCoords[ 1 ] = new Vector2( -1, 0 );
			
			texCoords[ 2 ] = new Vector2( -1, distance * ( 1.0f / thickness ) );
			texCoords[ 3 ] = new Vector2( 0, distance * ( 1.0f / thickness ) );
		}
		
		
		int[] indices = new int[ 6 ];
		// Two triangles, 0-1-3 and 3-1-2, cover the quad.
		indices[ 0 ] = 0;
		indices[ 1 ] = 1;
		indices[ 2 ] = 3;
		
		//Second triangle        
		indices[ 3 ] = 3;
		indices[ 4 ] = 1;
        indices[ 5 ] = 2;

		Vector3[] normals = new Vector3[ 4 ];
		normals[ 0 ] = new Vector3( 0, 0, -1 );
		normals[ 1 ] = new Vector3( 0, 0, -1 );
		normals[ 2 ] = new Vector3( 0, 0, -1 );
		normals[ 3 ] = new Vector3( 0, 0, -1 );
		
		mesh.vertices = vertices;
		mesh.uv = texCoords;
		mesh.triangles = indices;
		mesh.normals = normals;
		
		mesh.RecalculateBounds();
	}
}
