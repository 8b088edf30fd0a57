/*
 * Builds a flat grid mesh in code and assigns it to the object's MeshFilter. Awake takes the
 * filter's shared mesh, and CreateMesh fills it with a grid of columns by rows quads centred on
 * the origin, then places the grid using the offset and orientation fields. Because of
 * ExecuteInEditMode this also runs in the editor. CreateMesh can be called again after changing
 * fields to rebuild the same mesh in place.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent( typeof( MeshRenderer ) )]
[RequireComponent (typeof (MeshFilter))]
public class PlanePrimitive : MonoBehaviour
{
    public int columns = 1;
    public int rows = 1;

    public float width = 1.0f;
    public float height = 1.0f;

    public Vector2 divisions = new Vector2 (1.0f,1.0f);
    public Vector2 UVOffset;
    public Vector3 offset = Vector3.zero;
    public Vector3 orientation = new Vector3 (0.0f, 0.0f, 0.0f);

    public Vector2 UVCoverage = Vector2.one;

    public bool generateVertexColors;
    public Color vertexColor = Color.white;

    private Mesh planeMeshFilter;

    void Awake()
    {
        planeMeshFilter = GetComponent<MeshFilter>().sharedMesh;
        CreateMesh();
    }

    /// <summary>
    /// rows and columns must both be at least 1, because the cell size divides by them. The mesh is
    /// the filter's sharedMesh, so every other object that uses that mesh asset also sees the
    /// rebuilt grid.
    /// </summary>
    public void CreateMesh()
    {
        if ( planeMeshFilter == null )
        {
            planeMeshFilter = new Mesh();
            planeMeshFilter.name = "PlaneMesh";

            MeshFilter f = GetComponent<MeshFilter>();
            f.sharedMesh = planeMeshFilter;
        }

        // A grid of c by r cells has (c+1)*(r+1) corner vertices and two triangles, six indices,
        // per cell. For example, columns 2 and rows 1 give 6 vertices and 12 indices.
        Vector3[] vertices = new Vector3[(rows + 1) * (columns + 1)];
        Vector2[] uvs = new Vector2[vertices.Length];
        Vector3[] normals = new Vector3[vertices.Length];
        Color[] colors = new Color[vertices.Length];
        int[] tris = new int[rows * columns * 6];

        float colWidth = width / columns;
        float rowHeight = height / rows;
        
        Matrix4x4 trans = Matrix4x4.TRS( offset, Quaternion.Euler( orientation ), Vector3.one );
        
        int index = 0;
        
        for ( int y = 0; y < rows + 1; ++y )
        {
            for ( int x = 0; x < columns + 1; ++x )
            {
                // Vertices run row by row from the bottom-left corner and are shifted by half the
                // size to centre the grid, then moved by the TRS matrix. With width 1 and columns
                // 2, the x values are -0.5, 0 and 0.5.
                vertices[index] = trans.MultiplyPoint( new Vector3((x * colWidth) - (width * 0.5f), (y * rowHeight) - (height * 0.5f), 0.0f));
                // This reduces to x / columns and y / rows, scaled by UVCoverage and shifted by
                // UVOffset, so the default coverage maps the grid onto 0..1.
                uvs[index] = new Vector2( (x * colWidth) / width * UVCoverage.x + UVOffset.x, (y * rowHeight) / height * UVCoverage.y + UVOffset.y );
                // MultiplyVector applies only rotation and scale, so the -Z normal turns with
                // orientation but ignores offset.
                normals[index] = trans.MultiplyVector( new Vector3( 0, 0, -1.0f ) );
                colors[index] = vertexColor;
                
                ++index;
            }
        }
        
        index = 0;
        
        for ( int y = 0; y < rows; ++y )
        {
            for ( int x = 0; x < columns; ++x )
            {
                // Each cell uses corners (x,y), (x+1,y), (x,y+1) and (x+1,y+1), with a row stride
                // of columns+1. For one column, the first cell gives triangles 1,0,2 and 1,2,3.
                tris[index] = ( y * (columns + 1) ) + x + 1;
                tris[index+1] = ( y * (columns + 1) ) + x;
                tris[index+2] = ( ( y + 1 ) * (columns + 1) ) + x;
                tris[index+3] = ( y * (columns + 1) ) + x + 1;
                tris[index+4] = ( ( y + 1 ) * (columns + 1) ) + x;
                tris[index+5] = ( ( y + 1 ) * (columns + 1) ) + x + 1;
                
                index += 6;
            }
                 
        }
        
        // Clearing first stops old triangle indices from pointing past the new vertex array when
        // the grid shrinks.
        planeMeshFilter.Clear();
        planeMeshFilter.vertices = vertices;
        planeMeshFilter.uv = uvs;
        planeMeshFilter.normals = normals;
        planeMeshFilter.triangles = tris;
        
        if ( generateVertexColors )
        {
            int i = 0;
            
            foreach ( Color col in colors ) 
            {
                colors[i++] = vertexColor;
            }

            planeMeshFilter.colors = colors;
        }
        
        planeMeshFilter.Optimize();
    }
}
