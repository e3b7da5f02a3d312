/*
 * Batches UI sprites into one mesh drawn with a single material. setUp must run first: it adds the
 * MeshFilter and MeshRenderer and gives the renderer either a private copy of uiMaterial or the
 * shared one. addSprite appends one quad per call to growing vertex, UV and index arrays,
 * updateMesh uploads them, and clearMesh empties both. loadTextures reads an atlas description
 * into name-to-frame entries, which derived classes keep in the protected fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;

public class CUIManagerSprites : MonoBehaviour {

    public Material uiMaterial;
    public bool doNotDuplicateMaterial = false;

    /// <summary>
    /// Z value given to every vertex, shared by all quads of this mesh.
    /// </summary>
    public int layerDepth = 10;
    public float textureSize = 1024;

    private Vector3[] vertices = new Vector3[0];
    private Vector2[] uvs = new Vector2[0];
    private int[] triIndices = new int[0];

    internal MeshRenderer meshRenderer;
    private MeshFilter meshFilter;
    private Mesh mesh;

    private int spriteCount = 0;

    protected Dictionary<string, CUISpriteInfo> textures;
    protected CUISpriteArea[] spriteAreas;

    internal void setUp() {
        meshFilter = gameObject.AddComponent<MeshFilter>();
        meshRenderer = gameObject.AddComponent<MeshRenderer>();
        mesh = meshFilter.mesh;
        // A copy lets this renderer's material change without touching other objects that use
        // uiMaterial.
        if (!doNotDuplicateMaterial) {
            Material tempMat = new Material(uiMaterial.shader);
            tempMat.CopyPropertiesFromMaterial(uiMaterial);
            uiMaterial = tempMat;
            meshRenderer.renderer.material = uiMaterial;
        } else {
            meshRenderer.renderer.sharedMaterial = uiMaterial;
        }
    }

    /// <summary>
    /// Quad n uses vertices 4n to 4n+3 and indices 6n to 6n+5. For example, the third sprite (n =
    /// 2) fills vertices 8–11 and indices 12–17, growing the arrays to 12 and 18 entries. The
    /// arrays grow by one quad at a time and keep existing data. Nothing shows until updateMesh.
    /// </summary>
    internal void addSprite(CUISpriteArea area) {
        int mCount = spriteCount;
        int vCount = mCount*4;
        int tCount = mCount*6;
        
        spriteCount++;
        
        if(spriteCount*4 > vertices.Length){
            Vector3[] vertexDuplicate = vertices;
            vertices = new Vector3[spriteCount*4];
            vertexDuplicate.CopyTo(vertices, 0);
            
            Vector2[] uvDuplicate = uvs;
            uvs = new Vector2[spriteCount*4];
            uvDuplicate.CopyTo(uvs, 0);
            
            int[] triDuplicate = triIndices;
            triIndices = new int[spriteCount*6];
            triDuplicate.CopyTo(triIndices, 0);
        }
        
        vertices[vCount] = 	  new Vector3(area.veXMin, area.veYMin, layerDepth);
        vertices[vCount+1] = new Vector3(area.veXMax, area.veYMin, layerDepth);
        vertices[vCount+2] = new Vector3(area.veXMax, area.veYMax, layerDepth);
        vertices[vCount+3] = new Vector3(area.veXMin, area.veYMax, layerDepth);

        uvs[vCount  ] = new Vector2( area.uvXMin, area.uvYMin );
        uvs[vCount+1] = new Vector2( area.uvXMax, area.uvYMin );
        uvs[vCount+2] = new Vector2( area.uvXMax, area.uvYMax );
        uvs[vCount+3] = new Vector2( area.uvXMin, area.uvYMax );

        
        // Two triangles, with corners 0-1-3 and 3-1-2, cover the rectangle between the min and max
        // corners.
        triIndices[tCount]   = vCount;
        triIndices[tCount+1] = vCount+1;
        triIndices[tCount+2] = vCount+3;
        triIndices[tCount+3] = vCount+3;
        triIndices[tCount+4] = vCount+1;
        triIndices[tCount+5] = vCount+2;
    }

    /// <summary>
    /// Clearing first lets Unity accept vertex and index arrays of new sizes.
    /// </summary>
    internal void updateMesh() {
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triIndices;
        mesh.RecalculateBounds();
    }

    internal void clearMesh() {
        mesh.Clear(false);
        vertices = new Vector3[0];
        uvs = new Vector2[0];
        triIndices = new int[0];
        spriteCount = 0;
    }

    /// <summary>
    /// Changes only the UVs of one existing quad and assigns them at once. Unity requires the uv
    /// array to match the mesh's vertex count, so updateMesh must already have uploaded the current
    /// sprite set.
    /// </summary>
    protected void modifySpriteUV(int spriteIndex, CUISpriteArea area) {
        int vCount = spriteIndex*4;

        uvs[vCount  ] = new Vector2( area.uvXMin, area.uvYMin );
        uvs[vCount+1] = new Vector2( area.uvXMax, area.uvYMin );
        uvs[vCount+2] = new Vector2( area.uvXMax, area.uvYMax );
        uvs[vCount+3] = new Vector2( area.uvXMin, area.uvYMax );

        mesh.uv = uvs;
    }

    /// <summary>
    /// Expects JSON whose "frames" object maps each sprite name to an entry holding a "frame" with
    /// x, y, w and h. Each name becomes a key. The TextAsset reference is dropped before unused
    /// assets are unloaded.
    /// </summary>
    protected Dictionary<string, CUISpriteInfo> loadTextures(string filename) {
        Dictionary<string, CUISpriteInfo> packTextures = new Dictionary<string, CUISpriteInfo>();
        TextAsset asset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
        string mTexa = asset.text;
        Hashtable packTexInfo = MiniJsonExtensions.hashtableFromJson(mTexa);
        IDictionary packTexFrames = (IDictionary) packTexInfo["frames"];

        foreach (DictionaryEntry pair in packTexFrames) {
            IDictionary mTex = (IDictionary) ((IDictionary) pair.Value)["frame"];
            int frameX = int.Parse(mTex["x"].ToString());
            int frameY = int.Parse(mTex["y"].ToString());
            int frameW = int.Parse(mTex["w"].ToString());
            int frameH = int.Parse(mTex["h"].ToString());
            CUISpriteInfo nCUISpriteInfo;
            nCUISpriteInfo.frameX = frameX;
            nCUISpriteInfo.frameY = frameY;
            nCUISpriteInfo.frameW = frameW;
            nCUISpriteInfo.frameH = frameH;
            packTextures.Add(pair.Key.ToString(), nCUISpriteInfo);
        }
        asset = null;
        Resources.UnloadUnusedAssets();

        return packTextures;
    }
}
