/*
 * Builds the tile prefabs for the selected theme by loading its tile and dissolve textures by the
 * theme's name. It cuts one mesh copy per grid cell with remapped UVs and points shared material
 * copies at the new textures. Load compares the requested theme, piece type and grid size with the
 * cached m_ fields and redoes only the steps whose inputs changed. OnAppInit must run before Load,
 * because Load writes textures into the material copies that OnAppInit creates. GetTilePrefab then
 * serves the built prefabs by index.
 */
using UnityEngine;

public class ThemeManager : AppComponent
{
	public GameObject[] m_PieceBasePrefabs;
	public GameScreen m_GameScreen;
	public Material m_TileMaterial;
	public Material m_TileMarkedMaterial;
	public Material m_SelectionMaskedMaterial;
	public Sprite[] m_SelectionBackSprites;
	public Texture2D[] m_SelectionBackMasks;

	private Sprite m_SelectionBackSprite;
	private Texture2D m_TileTexture;
	private Texture2D m_DissolveTexture;

	private int m_TileCount;
	private int m_Width;
	private int m_Height;
	private GameObject[] m_TilePrefabs;
	public int m_PieceTexSize = 256;

	private PiceType m_PiceType = PiceType.Unknown;
	private int m_CurThemeIndex = -1;

	private bool m_InMenu = true;

	public bool inMenu
	{
		set
		{
			if (m_InMenu != value)
			{
				m_InMenu = value;
			}
		}
	}

	public Sprite selectionBackSprite {
		get {
			return m_SelectionBackSprite;
		}
	}

	public Material selectionMaskedMaterial {
		get {
			return m_SelectionMaskedMaterial;
		}
	}

	public Material tileMaterial {
		get {
			return m_TileMaterial;
		}
	}

	public Material tileMarkedMaterial {
		get {
			return m_TileMarkedMaterial;
		}
	}

	/// <summary>
	/// Matches the prefab array length, since the last grid cell never gets a tile.
	/// </summary>
	public int tileCount {
		get {
			return m_TileCount-1;
		}
	}

	/// <summary>
	/// Replaces the inspector materials with copies, so the texture and float changes in Load alter
	/// these copies and not the assigned assets.
	/// </summary>
	public override void OnAppInit ()
	{
        m_TileMaterial = Object.Instantiate(m_TileMaterial);
        m_TileMarkedMaterial = Object.Instantiate(m_TileMarkedMaterial);
        m_SelectionMaskedMaterial = Object.Instantiate(m_SelectionMaskedMaterial);
	}

	/// <summary>
	/// Destroys any previous material, then keeps an instance of the loaded asset and unloads the
	/// asset itself, leaving the caller owning only the copy.
	/// </summary>
	private void LoadResourceMaterial(string path, ref Material mat){
		if (mat != null) {
			Destroy(mat);
		}

		Material temp = Resources.Load<Material>(path);
        mat = Instantiate(temp);
        Resources.UnloadAsset(temp);
	}

	public void Load(int themeindex)
	{
		bool textureChanged = false;

		// These start as the cached grid size, so when the theme is unchanged the rebuild check
		// below depends only on the piece type.
		int w = m_Width;
		int h = m_Height;
		int tc = m_TileCount;

		// The theme's name doubles as the file name under both TileTextures and DissolveTextures.
		string themeFilePath = app.gameData[themeindex].name;
		PiceType pt = app.gameData[themeindex].m_PiceType;

		// Check Theme
		if (m_CurThemeIndex != themeindex)
		{
			textureChanged = true;

			// Unloaded Pre Resource
			if (m_TileTexture != null) {
				Resources.UnloadAsset(m_TileTexture);
			}
			m_TileTexture = new Texture2D(2,2);
			string texpath = string.Format("TileTextures/{0}", themeFilePath);
			m_TileTexture = Resources.Load<Texture2D>(texpath);
            m_TileTexture.name = texpath;

			// The grid size is the texture size in whole pieces; a 1024x768 texture with 256-pixel
			// pieces gives 4x3, so 12 cells.
			w = m_TileTexture.width / m_PieceTexSize;
			h = m_TileTexture.height / m_PieceTexSize;
			tc = w * h;

			if (m_DissolveTexture != null) {
				Resources.UnloadAsset(m_DissolveTexture);
			}
			m_DissolveTexture = new Texture2D(2,2);
			string discpath = string.Format("DissolveTextures/{0}", themeFilePath);
			m_DissolveTexture = Resources.Load<Texture2D>(discpath);
            m_DissolveTexture.name = discpath;

			// Material Load
			m_TileMaterial.mainTexture = m_TileTexture;
			m_TileMarkedMaterial.mainTexture = m_TileTexture;
			m_TileMarkedMaterial.SetTexture("_AlphaClipTex", m_DissolveTexture);
			m_TileMarkedMaterial.SetFloat("_AlphaClip", 1.0f);

			m_GameScreen.SetTileTexture(w, h);

			// Shared Material
			m_SelectionMaskedMaterial.SetTexture("_MainTex", m_TileTexture);

			// Runs after the new textures are assigned, so only textures no longer referenced are
			// released.
			Resources.UnloadUnusedAssets();

			m_CurThemeIndex = themeindex;
		}

		if (m_PiceType != pt)
		{
			// The piece type indexes the sprite, mask and base-prefab arrays, so Unknown (-1) or a
			// type past their ends cannot be loaded.
			m_SelectionBackSprite = m_SelectionBackSprites[(int)pt];
			m_SelectionMaskedMaterial.SetTexture("_Mask", m_SelectionBackMasks[(int)pt]);
		}

		// tile count, width, height check
		if (m_PiceType != pt || m_TileCount != tc || m_Width != w || m_Height != h)
		{
			int tilenum = 0;
			GameObject tile;
			Mesh mesh;
			MeshFilter tilemf;

			// The base mesh UVs are rescaled to the grid; with w = 4 this factor is 2.
			float convx = 8.0f / w;
			float convy = 8.0f / h;

			// Destroy Pre Prefab
			if (m_TilePrefabs != null) {
				for (int i=0; i<m_TilePrefabs.Length; i++) {
					tile = m_TilePrefabs[i];
					tilemf = tile.GetComponent<MeshFilter>();
					// The mesh is a per-tile copy made below, so it is destroyed with its tile.
					Destroy(tilemf.sharedMesh);
					Destroy(tile);
				}
			}
			// One slot fewer than cells, matching the skipped last cell and the tileCount
			// property.
			m_TilePrefabs = new GameObject[tc-1];

			Mesh basemesh = m_PieceBasePrefabs[(int)pt].GetComponent<MeshFilter>().sharedMesh;

			for (int y=0; y<h; y++)
			{
				for (int x=0; x<w; x++)
				{
					// Skips the bottom-right cell (row-major index tc-1), so tilenum runs 0 to
					// tc-2.
					if (y*w+x == tc-1)
					{
						continue;
					}

					tile = Instantiate(m_PieceBasePrefabs[(int)pt]);
					// Kept inactive and parented here, serving only as a template to clone from.
					tile.SetActive(false);
					tile.name = string.Format("{0}Prefab_{1}", pt.ToString(), y*w + x);
					tile.transform.parent = transform;

					tilemf = tile.GetComponent<MeshFilter>();
                    mesh = Instantiate(basemesh);
                    mesh.name = string.Format("{0}Mesh_{1}", pt.ToString(), y * w + x);

                    Vector2[] uvs = mesh.uv;

					for (int i=0; i<uvs.Length; i++)
					{
						// Vertices with u below 0.5 are offset by an eighth per column and row
						// before scaling; for w = 4, x = 1 and u = 0.1 this gives 2*(0.1+0.125) =
						// 0.45, while the others are only scaled.
						if (uvs[i].x < 0.5f)
						{
							uvs[i] = new Vector2(convx * (uvs[i].x + 0.125f * x), convy * (uvs[i].y - 0.125f * y));
						}
						else
						{
							uvs[i] = new Vector2(convx * uvs[i].x, convy * uvs[i].y);
						}
					}

					mesh.uv = uvs;
					tilemf.sharedMesh = mesh;

					m_TilePrefabs[tilenum] = tile;
					tilenum++;
				}
			}

			m_PiceType = pt;
			m_TileCount = tc;
			m_Width = w;
			m_Height = h;
		}


		// re material (after unload texture)
		if (textureChanged)
		{
			GameObject tile;
			MeshRenderer tilemr;
			for (int i=0; i<m_TilePrefabs.Length; i++)
			{
				tile = m_TilePrefabs[i];
				tilemr = tile.GetComponent<MeshRenderer>();
				tilemr.material = m_TileMaterial;
			}
		}
	}

	public GameObject GetTilePrefab(int idx)
	{
		return m_TilePrefabs[idx];
	}
}
