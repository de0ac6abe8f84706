/*
 * Builds and updates the world map and its fog of war. Once the current biome is initialized,
 * UpdateMiniMap creates a map texture with one pixel per voxel column, filled with a placeholder
 * colour, and a fogWidth-square fog texture that starts fully opaque. Outside the editor, chunks
 * queued by UpdateChunkMinimap are drawn each frame by colouring each column with its highest
 * solid voxel above water. UpdateFogOfWar stamps a round kernel of lower alphas around the
 * player's fog cell. UpdateMapTextures, which MapViewer calls when enabled, uploads the fog and
 * any changed map pixels.
 */
using System.Collections;
using System.Collections.Generic;
using radium;
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    public static MapManager instance;

    [Header("Map")]
    bool mapInitialized;
    public Texture2D mapImageColors;
    Color[] materialColors;
    public Image mapImage;
    Texture2D mapTex;
    Color32[] mapColors;
    Sprite mapSprite;
    bool mapPixelsDirty;
    /// <summary>
    /// Used for map pixels not yet drawn and for columns with no solid voxel above water level.
    /// </summary>
    Color32 grey = new Color32(20,20,128,64);

    public Image fogImage;
    Texture2D fogTex;
    Color32[] fogColors;
    Sprite fogSprite;
    /// <summary>
    /// The fog grid has this many cells per side whatever the world size, so each cell spans
    /// worldExtents / 32 voxels along each axis.
    /// </summary>
    int fogWidth = 32;
    IntVec2 pos;

    Color[] chunkColors;
    Stack<TerrainChunk> chunksToAddToMap;

    FPSPlayer player;
    TerrainManager terrain;

    List<FogStamp> fogKernel = new List<FogStamp>();

    void Awake()
    {
        instance = this;

        terrain = TerrainManager.instance;
        materialColors = mapImageColors.GetPixels();

        chunksToAddToMap = new Stack<TerrainChunk>();

        pos = (IntVec2)Vector2.zero;

        // Builds the fog kernel from every offset within 2.5 cells in a 7×7 square, 21 offsets in
        // all, with alpha growing from 0 at the centre to 255 at the rim; offset (1,1) lies about
        // 1.41 away, giving (byte)(1.41 / 2.5 × 255) = 144.
        int width = 3;
        float maxDist = 2.5f;
        for(int z = -width; z <= width; z++)
        {
            for(int x = -width; x <= width; x++)
            {
                float dist = Mathf.Sqrt(z * z + x * x);

                if(dist <= maxDist)
                {
                    FogStamp stamp = new FogStamp();
                    stamp.offset = new IntVec2(z,x);
                    stamp.color = new Color32(0,0,0, (byte)(dist / maxDist * 255f));

                    fogKernel.Add(stamp);
                }
            } 
        }
    }

    void Update()
    {
        UpdateMiniMap();
        UpdateFogOfWar();
    }

    public void AssignPlayerToMap(FPSPlayer inPlayer)
    {
        player = inPlayer;
    }

    void UpdateFogOfWar()
    {
        // fogColors only exists once UpdateMiniMap has initialized the map, which Update runs
        // first.
        if(player == null || !mapInitialized)
            return;

        Vector3 wsPosition = player.transform.position; 
        IntVec3 voxelPosition = terrain.WorldSpaceToWorldVoxel(wsPosition);
        voxelPosition = terrain.ClampWorldVoxelToWorld(voxelPosition);

        

        // Clamps to 0..worldExtents; a coordinate at an edge maps to the last fog cell.
        voxelPosition.x = voxelPosition.x < 0 ? 0 : voxelPosition.x;
        voxelPosition.x = voxelPosition.x > terrain.worldExtents.x ? terrain.worldExtents.x : voxelPosition.x;
        voxelPosition.z = voxelPosition.z < 0 ? 0 : voxelPosition.z;
        voxelPosition.z = voxelPosition.z > terrain.worldExtents.z ? terrain.worldExtents.z : voxelPosition.z;

        
        // Voxel x picks the fog row (pos.z) and the flipped voxel z picks the column (pos.x), the
        // same rotation chunks get on the map texture. For example, with extents of 512, voxel x
        // 128 and z 384 give pos.z = 128/512 × 32 = 8 and pos.x = (1 − 0.75) × 32 = 8. Min turns
        // an edge value of 512 into 31.
        pos.z = Mathf.Min((int)((float)voxelPosition.x / (float)terrain.worldExtents.x * fogWidth), fogWidth - 1);
        pos.x = Mathf.Min((int)((1f - (float)voxelPosition.z / (float)terrain.worldExtents.z) * fogWidth), fogWidth - 1);

        int offset = pos.z * fogWidth + pos.x;
        // Any alpha below 1 means the center cell is already fully cleared, so the whole stamp is
        // skipped.
        if(fogColors[offset].a < 1)
            return;

        for(int i = 0; i < fogKernel.Count; i++)
        {
            ClearFog(fogKernel[i].offset + pos, fogKernel[i].color);
        }
    }

    void ClearFog(IntVec2 p, Color32 clearColor)
    {

        if(p.x < 0 || p.x >= fogWidth || p.z < 0 || p.z >= fogWidth)
            return;

        int offset = p.z * fogWidth + p.x;

        // Cells only ever become more transparent: a stamp whose alpha is above the cell's current
        // alpha is ignored, so overlapping stamps keep the lowest alpha.
        if(fogColors[offset].a < clearColor.a)
            return;

        fogColors[offset] = clearColor;
    }

    public void UpdateMapTextures()
    {
        // The fog is uploaded on every call; the map texture is uploaded only if AddChunkToMiniMap
        // has written pixels since the last upload.
        fogTex.SetPixels32(fogColors);
        fogTex.Apply();
        if(mapPixelsDirty)
        {
            mapTex.Apply();
            mapPixelsDirty = false;
        }
    }
    void UpdateMiniMap()
    {
        // Runs once, on the first frame the current biome reports initialized, and reads
        // worldExtents and chunk dimensions at that point.
        if(!mapInitialized && terrain.currentBiome.initialized)
        {
            mapInitialized = true;
            int width = terrain.worldExtents.x;
            int height = terrain.worldExtents.z;
            int numPixels = width * height;
            chunkColors = new Color[terrain.data.chunkDim.x * terrain.data.chunkDim.z];

            mapColors = new Color32[numPixels];
            for(int i = 0; i < numPixels; i++)
            {
                mapColors[i] = grey;
            }

            mapTex = new Texture2D(width, height);
            mapTex.filterMode = FilterMode.Point;
            mapTex.SetPixels32(mapColors);
            mapTex.Apply();

            mapSprite = Sprite.Create(mapTex, new Rect(0, 0, width, height), 
            new Vector2(0, 0), 128);

            mapImage.sprite = mapSprite;
            mapImage.color = new Color(1,1,1,1f);

            int numFog = fogWidth * fogWidth;
            fogColors = new Color32[numFog];
            for(int i = 0; i < numFog; i++)
            {
                fogColors[i] = new Color32(0,0,0,255);
            }

            fogTex = new Texture2D(fogWidth, fogWidth, TextureFormat.Alpha8, false);
            fogTex.filterMode = FilterMode.Point;
            fogTex.SetPixels32(fogColors);
            fogTex.Apply();

            fogSprite = Sprite.Create(fogTex, new Rect(0, 0, fogWidth, fogWidth),
            new Vector2(0,0), 128);

            fogImage.sprite = fogSprite;
            fogImage.color = new Color(0.3f, 0.4f, 0.5f, 1f);
        }

        // In the editor, queued chunks are never drawn, so the map keeps its placeholder colour.
        if(Application.isEditor)
        {
            return;
        }

        // Being a stack, the most recently queued chunk is drawn first; every pending chunk is
        // drawn within the same frame.
        while(chunksToAddToMap.Count > 0)
        {
            AddChunkToMiniMap(chunksToAddToMap.Pop());
        }
    }

    public void UpdateChunkMinimap(TerrainChunk chunk)
    {
        chunksToAddToMap.Push(chunk);
    }

    void AddChunkToMiniMap(TerrainChunk chunk)
    {
        


        IntVec3 voxPos = new IntVec3();
        byte voxel;

        int fillPos = 0;
        int w = terrain.data.chunkDim.x;
        int h = terrain.data.chunkDim.z;

        for(voxPos.x = 0; voxPos.x < w; voxPos.x++)
        {
            // fillPos works out to x × h + (h − 1 − z), so each world x becomes a texture row with
            // z mirrored along it.
            for(voxPos.z = h - 1; voxPos.z >= 0; voxPos.z--)
            {
                // Each column is scanned down from y = 255. The first non-zero voxel gives the
                // colour; reaching water level paints the placeholder, so voxels at or below water
                // level are never shown.
                for(voxPos.y = 255; voxPos.y >= terrain.waterLevel; voxPos.y--)
                {
                    if(voxPos.y == terrain.waterLevel)
                    {
                        chunkColors[fillPos] = grey;
                        break;
                    }

                    voxel = chunk.voxels.GetVoxel(voxPos);

                    if(voxel != 0)
                    {
                        // materialColors holds mapImageColors' pixels and is read at twice the
                        // voxel id, so voxel 3 takes pixel 6.
                        Color c = materialColors[voxel * 2];
                        chunkColors[fillPos] = c;
                        break;
                    }
                }

                fillPos++;
            }
        }

        // The chunk's z offset is flipped against worldExtents.z to give the horizontal start, and
        // its x offset gives the vertical start. With worldExtents.z of 512, a 16-wide chunk at z
        // offset 0 starts at column 496.
        int mapY = terrain.worldExtents.z - chunk.wsOffset.z - w;
        int mapX = chunk.wsOffset.x;

        mapTex.SetPixels(mapY, mapX, w, h, chunkColors);
        // The upload is deferred to UpdateMapTextures.
        mapPixelsDirty = true;
    }
}
