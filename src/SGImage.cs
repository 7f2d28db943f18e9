/*
 * Draws a texture on a flat quad or nine-patch mesh sized from guiSize and trims that mesh to the
 * rectangle of boundObject. Init may pick the texture by screen aspect and size the object to it,
 * then creates the MeshFilter, a shadowless MeshRenderer and a shared material from SGMaterials,
 * keyed by texture and transparent flag. Each UpdateRender compares the GUI rectangle with the
 * bound rectangle: an image fully outside hides its renderer and collider, otherwise the clamped
 * rectangle drives a rewrite of vertices and UVs and the method returns true. GUI y grows
 * downward, while mesh y runs from 0 at the top-left to negative values.
 */
using UnityEngine;

public class SGImage : SGObject
{
	/// <summary>
	/// Border widths in texture pixels: x1 left, x2 right, y1 top, y2 bottom. They are scaled by
	/// unitaryDistance for vertices and divided by the texture size for UVs, so the borders keep
	/// their pixel size while the middle stretches.
	/// </summary>
	public bool useNinePatch = false;
	public SGUtils.SGRect ninePatch;
	/// <summary>
	/// Also part of the SGMaterials key, so the same value must be used when a material is fetched
	/// and when it is removed.
	/// </summary>
	public bool transparent = false;
	public bool useTextureSize = false;
    public Texture2D imageTexture = null;
    
    public bool multiImages = false;
    
    [System.Serializable()]
    public class GuiImages
    {
        public Texture2D guiImage_IPhone4s;
        public Texture2D guiImage_IPhone5;
        public Texture2D guiImage_IPad;
        
        public Texture2D image
        {
            get
            {
                // An aspect below 1.4 picks guiImage_IPad, 1.4 up to under 1.6 picks
                // guiImage_IPhone4s, and 1.6 or more picks guiImage_IPhone5; an aspect of 1.5
                // lands on guiImage_IPhone4s and 1.78 on guiImage_IPhone5.
                float aspect = Device.aspectRatio();
                   
				if(aspect < 1.4f)
				{
					return guiImage_IPad;
				}
				else if(aspect < 1.6f)
				{
					return guiImage_IPhone4s;
				}
				else
				{
					return guiImage_IPhone5;
				}
            }
        }
    }
    
    [SerializeField()]
	public GuiImages guiImages = null;
    
    bool dirty = true;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UnloadAssets();
        imageTexture = null;
		ninePatch = null;
        guiImages = null;
        uvs = null;
        vertices = null;
    }

    /// <summary>
    /// Clipped rectangle in GUI units, with y growing downward, refilled on every UpdateRender.
    /// </summary>
    float x1Gui, x2Gui, y1Gui, y2Gui;
    bool initImage = false;
    Vector2[] uvs = null;
    Vector3[] vertices = null;
    public override void Init()
    {
        if(!properties.initialized)
        {
            // The artwork is chosen once, on the first Init with multiImages set, so guiImages
            // must be assigned by then.
            if(!initImage && multiImages)
            {
                imageTexture = guiImages.image;
                initImage = true;
            }
            
            base.Init();
            
            if(useTextureSize && imageTexture != null)
            {
                // UpdateSGObject runs after the size change and before the mesh below is built
                // from the world points.
                guiSize = new Vector2(imageTexture.width, imageTexture.height);
                UpdateSGObject();
            }

            UpdateImageMaterial(transparent);
            properties.initialized = true;
            this.enabled = true;
        }
        else
        {
            // Later calls only refresh the size; the mesh and material stay as built.
            if(useTextureSize && imageTexture != null)
                guiSize = new Vector2(imageTexture.width, imageTexture.height);
        }

        InitializeChildren();
        UpdateSGObject();
    }

    public void SetImageTexture(Texture2D texture)
    {
        imageTexture = texture;

        if(imageTexture == null)
        {
            if(renderer != null)
                renderer.enabled = false;
        }
        else
        {
            if(useTextureSize)
                guiSize = new Vector2(imageTexture.width, imageTexture.height);
            
            UpdateImageMaterial(transparent);
            renderer.enabled = true;
        }
    }
    
    public void UpdateImageMaterial(bool transp)
    {
        transparent = transp;
        if(imageTexture != null)
        {
            // A mesh is created only once; later calls only swap the material.
            if(GetComponent<MeshFilter>() == null)
            {
                // Height is worldInitPoint.y minus worldEndPoint.y because world y falls from top
                // to bottom; the nine-patch call passes the borders once in world units and once
                // as UV fractions.
                if(!useNinePatch)
                    gameObject.AddComponent<MeshFilter>().mesh = SGUtils.SimpleMeshPlane(worldEndPoint.x - worldInitPoint.x, worldInitPoint.y - worldEndPoint.y);
                else
                    gameObject.AddComponent<MeshFilter>().mesh = NinePatchPlane(worldEndPoint.x - worldInitPoint.x, worldInitPoint.y - worldEndPoint.y, new SGUtils.SGRect(ninePatch.x1 * unitaryDistance.x, ninePatch.x2 * unitaryDistance.x, ninePatch.y1 * unitaryDistance.y, ninePatch.y2 * unitaryDistance.y), new SGUtils.SGRect(ninePatch.x1/imageTexture.width, ninePatch.x2/imageTexture.width, ninePatch.y1/imageTexture.height, ninePatch.y2/imageTexture.height));
            }
            
            if(renderer == null)
            {
                MeshRenderer ren = gameObject.AddComponent<MeshRenderer>();
                ren.receiveShadows = false;
                ren.castShadows = false;
            }
            
            renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
        }
    }
    
    /// <summary>
    /// Builds a 4 by 4 grid of vertices, row by row from the top-left, with columns at 0, x1, width
    /// - x2 and width and rows at 0, -y1, -height + y2 and -height. UVs follow the same grid with v
    /// running from 1 at the top to 0 at the bottom, and the 18 triangles give two per cell of the
    /// 3 by 3 patch. With width 2 and side borders of 0.1, the columns sit at 0, 0.1, 1.9 and 2.
    /// </summary>
    Mesh NinePatchPlane(float width, float height, SGUtils.SGRect points, SGUtils.SGRect uvs)
    {
        return new Mesh()
        {
            vertices = new Vector3[]
            {
                new Vector3(0, 0, 0), new Vector3(points.x1, 0, 0), new Vector3(width - points.x2, 0, 0), new Vector3(width, 0, 0), 
                new Vector3(0, - points.y1, 0), new Vector3(points.x1, - points.y1, 0), new Vector3(width - points.x2, - points.y1, 0), new Vector3(width, - points.y1, 0), 
                new Vector3(0, - height + points.y2, 0), new Vector3(points.x1, - height + points.y2, 0), new Vector3(width - points.x2, - height + points.y2, 0), new Vector3(width, - height + points.y2, 0), 
                new Vector3(0, - height, 0), new Vector3(points.x1, - height, 0), new Vector3(width - points.x2, - height, 0), new Vector3(width, - height, 0)
            },
            
            normals = new Vector3[]{-Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, 
                -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward},
            
            uv = new Vector2[]
            {
                new Vector2(0, 1), new Vector2(uvs.x1, 1), new Vector2(1f - uvs.x2, 1), new Vector2(1, 1), 
                new Vector2(0, 1 - uvs.y1), new Vector2(uvs.x1, 1f - uvs.y1), new Vector2(1f - uvs.x2, 1f - uvs.y1), new Vector2(1f, 1f - uvs.y1), 
                new Vector2(0, 1 - (1f - uvs.y2)), new Vector2(uvs.x1, 1f - (1f - uvs.y2)), new Vector2(1f - uvs.x2, 1f - (1f - uvs.y2)), new Vector2(1f, 1f - (1f - uvs.y2)), 
                new Vector2(0, 0), new Vector2(uvs.x1, 0), new Vector2(1f - uvs.x2, 0), new Vector2(1, 0)
            },
            
            triangles = new int[]{0, 1, 4, 1, 5, 4, 1, 2, 5, 2, 6, 5, 2, 3, 6, 3, 7, 6, 4, 5, 8, 5, 9, 8, 5, 6, 9, 6, 10, 9, 6, 7, 10, 7, 11, 10, 8, 9, 12, 9, 13, 12, 9, 10, 13, 10, 14, 13, 10, 11, 14, 11, 15, 14}
        };
    }

    public override bool UpdateRender()
    {
        // Clipping runs only for initialized, relatively positioned images with a renderer and a
        // boundObject; otherwise the method returns false and changes nothing.
        if(renderer != null && properties.relativePosition && properties.initialized && boundObject != null)
        {
            x1Gui = guiAbsolutePosition.x;
            y1Gui = guiAbsolutePosition.y;
            x2Gui = guiAbsolutePosition.x + guiSize.x;
            y2Gui = guiAbsolutePosition.y + guiSize.y;
            
            // Edges that only touch count as outside, so the image and its collider are hidden.
            if(x2Gui <= boundObject.guiAbsolutePosition.x || x1Gui >= boundObject.guiAbsolutePosition.x + boundObject.guiSize.x 
			   || y2Gui <= boundObject.guiAbsolutePosition.y || y1Gui >= boundObject.guiAbsolutePosition.y + boundObject.guiSize.y)
            {
                if(collider != null)
                    collider.enabled = false;
                renderer.enabled = false;
            }
            else
            {
                // Each side is clamped to the bound rectangle; an image spanning x 90 to 150
                // inside a bound spanning 0 to 120 gets x2Gui 120.
                if(x1Gui < boundObject.guiAbsolutePosition.x)
                {
                    x1Gui = boundObject.guiAbsolutePosition.x;
                    dirty = true;
                }
                
                if(y1Gui < boundObject.guiAbsolutePosition.y)
                {
                    y1Gui = boundObject.guiAbsolutePosition.y;
                    dirty = true;
                }
                
                if(x2Gui > boundObject.guiAbsolutePosition.x + boundObject.guiSize.x)
                {
                    x2Gui = boundObject.guiAbsolutePosition.x + boundObject.guiSize.x;
                    dirty = true;
                }
                
                if(y2Gui > boundObject.guiAbsolutePosition.y + boundObject.guiSize.y)
                {
                    y2Gui = boundObject.guiAbsolutePosition.y + boundObject.guiSize.y;
                    dirty = true;
                }
                
                if(x1Gui - x2Gui < guiSize.x && y1Gui - y2Gui < guiSize.y)
                    dirty = true;

                // A rebuilt mesh makes the method return true, which SGButton uses to refit its
                // collider.
                if(dirty)
                {
                    if(GetComponent<MeshFilter>() != null)
                        ResizeMeshes(GetComponent<MeshFilter>().mesh, x1Gui, x2Gui, y1Gui, y2Gui);
                    
                    dirty = false;
                    renderer.enabled = true;
                    
                    return true;
                }
                else
                    renderer.enabled = true;
            }
        }

        return false;
    }

    public override void UnloadAssets()
    {
        if(properties != null && properties.initialized && properties.unloadAssetsOnDestroy)
        {
            base.UnloadAssets();

            
            if(imageTexture != null)
                SGMaterials.RemoveMaterial(imageTexture, transparent);
        }
    }

    void ResizeMeshes(Mesh mesh, float x1, float x2, float y1, float y2)
    {
        if(!useNinePatch)
        {
            ResizeSimpleMesh(mesh, x1, x2, y1, y2);
        }
        else
        {
            ResizeNinePatchMesh(mesh, x1, x2, y1, y2);
        }

    
        // Bounds are recomputed so culling and collider fitting use the trimmed vertices.
        mesh.RecalculateBounds();
        mesh.Optimize();
    }
    void ResizeSimpleMesh(Mesh mesh, float x1, float x2, float y1, float y2)
    {
        // Rebuilds the full quad from guiSize each time, with vertex 0 top-left, 1 top-right, 2
        // bottom-left and 3 bottom-right, then trims one side at a time.
        uvs = new Vector2[]{new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f)};
        vertices = new Vector3[]{new Vector3(0f, 0f, 0), new Vector3(guiSize.x*unitaryDistance.x, 0f, 0f), new Vector3(0, -guiSize.y*unitaryDistance.y, 0), new Vector3(guiSize.x*unitaryDistance.x, -guiSize.y*unitaryDistance.y, 0)};
        
        // Comparing floored values leaves an overhang that stays inside the same whole GUI unit
        // untrimmed.
        if(Mathf.Floor(guiAbsolutePosition.y) < Mathf.Floor(y1))
        {
            // Top trim: with guiAbsolutePosition.y 0, guiSize.y 100 and y1 20, the top edge moves
            // to -20 scaled by unitaryDistance.y and its v becomes 0.8.
            uvs[0].y = uvs[1].y = 1f - (y1 - guiAbsolutePosition.y)/guiSize.y;
            vertices[0].y = vertices[1].y = - (y1 - guiAbsolutePosition.y)*unitaryDistance.y;
        }
        
        if(Mathf.Floor(guiAbsolutePosition.x) < Mathf.Floor(x1))
        {
            // The hidden width sets both the u offset and the vertex x; 15 hidden out of a width
            // of 60 gives u 0.25.
            uvs[0].x = uvs[2].x = (x1 - guiAbsolutePosition.x)/guiSize.x;
            vertices[0].x = vertices[2].x = (x1 - guiAbsolutePosition.x)*unitaryDistance.x;
        }
        
        if(Mathf.Floor(guiAbsolutePosition.y + guiSize.y) > Mathf.Floor(y2))
        {
            // Bottom trim: with no top clip, position 0, size 100 and y2 60, v becomes 0.4 and the
            // bottom edge moves to -60 scaled units.
            uvs[2].y = uvs[3].y = 1f - (y2 - y1 - Mathf.Min(0, guiAbsolutePosition.y))/guiSize.y;
            
            if(guiAbsolutePosition.y < y1)
            {
                vertices[2].y = vertices[3].y = -((y2 - y1 - Mathf.Min(0, guiAbsolutePosition.y))*unitaryDistance.y);
            }
            else
            {
                vertices[2].y = vertices[3].y = -((y2 - y1)*unitaryDistance.y);
            }
        }
        
        if(Mathf.Floor(guiAbsolutePosition.x + guiSize.x) > Mathf.Floor(x2))
        {
            // Right trim: an image at x 90 with width 60 and x2 120 hides 30 units, so u becomes
            // 0.5 and the right edge sits 30 scaled units from the left.
            uvs[1].x = uvs[3].x = 1f - (guiAbsolutePosition.x + guiSize.x - x2)/guiSize.x;
            vertices[1].x = vertices[3].x = (x2 - x1 - Mathf.Min(0, guiAbsolutePosition.x))*unitaryDistance.x;
        }
        
        mesh.uv = uvs;
        mesh.vertices = vertices;
    }
    
    /// <summary>
    /// Starts from the full-size nine-patch, then collapses rows onto the cut line where the image
    /// overhangs the top or bottom; the columns always span the full width.
    /// </summary>
    void ResizeNinePatchMesh(Mesh mesh, float x1, float x2, float y1, float y2)
    {
        float width = guiSize.x * unitaryDistance.x;
        float height = guiSize.y * unitaryDistance.y;

        SGUtils.SGRect points = new SGUtils.SGRect(ninePatch.x1 * unitaryDistance.x, ninePatch.x2 * unitaryDistance.x, ninePatch.y1 * unitaryDistance.y, ninePatch.y2 * unitaryDistance.y);
        SGUtils.SGRect uvs = new SGUtils.SGRect(ninePatch.x1/imageTexture.width, ninePatch.x2/imageTexture.width, ninePatch.y1/imageTexture.height, ninePatch.y2/imageTexture.height);

        // Como mucho tenemos una imagen de 3x3
        Vector3[] vert = new Vector3[]{new Vector3(0, 0, 0), new Vector3(points.x1, 0, 0), new Vector3(width - points.x2, 0, 0), new Vector3(width, 0, 0), 
            new Vector3(0, - points.y1, 0), new Vector3(points.x1, - points.y1, 0), new Vector3(width - points.x2, - points.y1, 0), new Vector3(width, - points.y1, 0), 
            new Vector3(0, - height + points.y2, 0), new Vector3(points.x1, - height + points.y2, 0), new Vector3(width - points.x2, - height + points.y2, 0), new Vector3(width, - height + points.y2, 0), 
            new Vector3(0, - height, 0), new Vector3(points.x1, - height, 0), new Vector3(width - points.x2, - height, 0), new Vector3(width, - height, 0)};
        
        Vector2[] u = new Vector2[]{new Vector2(0, 1), new Vector2(uvs.x1, 1), new Vector2(1f - uvs.x2, 1), new Vector2(1, 1), 
            new Vector2(0, 1 - uvs.y1), new Vector2(uvs.x1, 1f - uvs.y1), new Vector2(1f - uvs.x2, 1f - uvs.y1), new Vector2(1f, 1f - uvs.y1), 
            new Vector2(0, 1 - (1f - uvs.y2)), new Vector2(uvs.x1, 1f - (1f - uvs.y2)), new Vector2(1f - uvs.x2, 1f - (1f - uvs.y2)), new Vector2(1f, 1f - (1f - uvs.y2)), 
            new Vector2(0, 0), new Vector2(uvs.x1, 0), new Vector2(1f - uvs.x2, 0), new Vector2(1, 0)};

        //Añadimos pixels por arriba
        if(guiAbsolutePosition.y < y1)
        {
            // Hidden GUI pixels above the bound. A cut inside the top border moves only the top
            // row, a cut inside the stretched middle collapses the top two rows, and a deeper cut
            // collapses the top three rows onto the cut line.
            float topTop = y1 - guiAbsolutePosition.y;
            if(topTop < ninePatch.y1)
            {
                u[0].y = u[1].y = u[2].y = u[3].y = 1f - topTop/imageTexture.height;
                // The moved rows sit at -(guiSize.y - (y2 - y1)), which equals the hidden height
                // only when the bottom is not clipped as well.
                vert[0].y = vert[1].y = vert[2].y = vert[3].y = - (guiSize.y - (y2 - y1)) * unitaryDistance.y;
            }
            else if(topTop < guiSize.y - ninePatch.y2)
            {
                // A cut inside the middle band maps proportionally into the texture's middle
                // strip: with guiSize.y 100, both borders 10, texture height 40 and 30 hidden, (30
                // - 10) / 80 * 20 = 5 texture pixels, so v is 1 - 15 / 40 = 0.625.
                u[4].y = u[5].y = u[6].y = u[7].y = 1f - (ninePatch.y1 + (topTop - ninePatch.y1)/(guiSize.y - (ninePatch.y1 + ninePatch.y2)) * (imageTexture.height - (ninePatch.y1 + ninePatch.y2)))/imageTexture.height;
                vert[0].y = vert[1].y = vert[2].y = vert[3].y = vert[4].y = vert[5].y = vert[6].y = vert[7].y = - (guiSize.y - (y2 - y1)) * unitaryDistance.y;
            }
            else
            {
                u[8].y = u[9].y = u[10].y = u[11].y = (guiSize.y - topTop)/imageTexture.height;
                vert[0].y = vert[1].y = vert[2].y = vert[3].y = vert[4].y = vert[5].y = vert[6].y = vert[7].y = vert[8].y = vert[9].y = vert[10].y = vert[11].y = - (guiSize.y - (y2 - y1)) * unitaryDistance.y;
            }
        }
   
        // Añadimos pixeles por abajo
        if(guiAbsolutePosition.y + guiSize.y > y2)
        {
            // Hidden GUI pixels below the bound, handled like the top: the bottom row, bottom two
            // rows or bottom three rows collapse to -(y2 - y1). With 5 hidden, a bottom border of
            // 10 and a 40-pixel-tall texture, the bottom row's v becomes 0.125.
            float botY = guiAbsolutePosition.y + guiSize.y - y2;
            if(botY < ninePatch.y2)
            {
                u[12].y = u[13].y = u[14].y = u[15].y = (botY)/imageTexture.height;
                vert[12].y = vert[13].y = vert[14].y = vert[15].y = - (y2 - y1) * unitaryDistance.y;
            }
            else if(botY < guiSize.y - ninePatch.y1)
            {
                u[8].y = u[9].y = u[10].y = u[11].y = (ninePatch.y2 + (botY - ninePatch.y2)/(guiSize.y - (ninePatch.y1 + ninePatch.y2)) * (imageTexture.height - (ninePatch.y1 + ninePatch.y2)))/imageTexture.height;
                vert[8].y = vert[9].y = vert[10].y = vert[11].y = vert[12].y = vert[13].y = vert[14].y = vert[15].y = - (y2 - y1) * unitaryDistance.y;
            }
            else
            {
                u[4].y = u[5].y = u[6].y = u[7].y = 1f - (guiSize.y - botY)/imageTexture.height;
                vert[4].y = vert[5].y = vert[6].y = vert[7].y = vert[8].y = vert[9].y = vert[10].y = vert[11].y = vert[12].y = vert[13].y = vert[14].y = vert[15].y = - (y2 - y1) * unitaryDistance.y;
            }
        }
        
        mesh.uv = u;
        mesh.vertices = vert;
    }
}
