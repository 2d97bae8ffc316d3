using UnityEngine;

/// <summary>
/// One square of the board at world (c, 0, r). The brain that generates it sets motherBrain or
/// menuBrain and r/c, then links the neighbours once every tile exists.
/// </summary>
[System.Serializable]
public class Tile : MonoBehaviour
{
	public Transform 	myTransform;
	public MotherBrain 	motherBrain;
	public MenuBrain 	menuBrain;
	public int 			r;
	public int 			c;

	// north is row+1, east is column+1; null on the edge of the grid or next to an empty slot.
	public Tile 		north;
	public Tile 		south;
	public Tile 		east;
	public Tile 		west;

	public TerrainType 	terrain;
	public int 			variant;
	public Unit 		unit;
	public Building 	building;

	//path finding: -1 not reached yet, 0 the origin, 99 impassable
	public int 			moveCost 			= -1;
	public bool 		validMoveTarget;
	public bool 		inTheList;
	public int 			pureDistance 		= -1;
	public bool 		reachable;
	public int 			longDistanceRange 	= -1;

	public GameObject 	myArt;
	public GameObject 	myArtNight;
	public TileAnimationInfo myAnimator;
	public TileAnimationInfo myAnimatorNight;

	// Each glow renderer takes the sprite of its own index from the brain's glow sprite set.
	public SpriteRenderer[] glowRenderers;

	/// <summary>
	/// The tile stays disabled until it glows, so the brain's LateUpdate skips it.
	/// </summary>
	public virtual void Awake()
	{
		myTransform = transform;
		for (int i = 0; i < glowRenderers.Length; i++)
			glowRenderers[i].enabled = false;
		enabled = false;
	}

	public virtual void findNeighbors()
	{
		linkNeighbors(motherBrain.grid);
	}

	public virtual void findNeighbors_menu()
	{
		linkNeighbors(menuBrain.grid);
	}

	void linkNeighbors(Grid grid)
	{
		north = null;
		south = null;
		east = null;
		west = null;
		if (r + 1 < grid.row.Length && c < grid.row[r + 1].column.Length)
			north = grid.row[r + 1].column[c];
		if (r > 0 && c < grid.row[r - 1].column.Length)
			south = grid.row[r - 1].column[c];
		if (c + 1 < grid.row[r].column.Length)
			east = grid.row[r].column[c + 1];
		if (c > 0)
			west = grid.row[r].column[c - 1];
	}

	/// <summary>
	/// 0 move (blue), 1 selected (clear), 2 attack or capture (red), 3 blocked (yellow), 4 assist
	/// (green). The glow fades in from transparent in RemoteLateUpdate.
	/// </summary>
	public virtual void glow(int level)
	{
		Sprite[] sprites = motherBrain.blueGlowSprites;
		if (level == 1)
			sprites = motherBrain.clearGlowSprites;
		else if (level == 2)
			sprites = motherBrain.redGlowSprites;
		else if (level == 3)
			sprites = motherBrain.yellowGlowSprites;
		else if (level == 4)
			sprites = motherBrain.greenGlowSprites;
		for (int i = 0; i < glowRenderers.Length; i++)
		{
			glowRenderers[i].sprite = sprites[i];
			Color color = glowRenderers[i].color;
			color.a = 0;
			glowRenderers[i].color = color;
			glowRenderers[i].enabled = true;
		}
		enabled = true;
	}

	public virtual void disableGlow()
	{
		for (int i = 0; i < glowRenderers.Length; i++)
			glowRenderers[i].enabled = false;
		enabled = false;
	}

	/// <summary>
	/// Called by MotherBrain.LateUpdate while the tile is enabled. Once the glow is opaque the tile
	/// disables itself again; the glow stays shown until disableGlow.
	/// </summary>
	public virtual void RemoteLateUpdate()
	{
		bool opaque = true;
		for (int i = 0; i < glowRenderers.Length; i++)
		{
			Color color = glowRenderers[i].color;
			color.a = Mathf.Min(1, color.a + Time.deltaTime * 6);
			glowRenderers[i].color = color;
			if (color.a < 1)
				opaque = false;
		}
		if (opaque)
			enabled = false;
	}

	/// <summary>
	/// The tap collider on the tile, a unit box matching the tile spacing; drawTerrain calls this
	/// on every redraw, so only the first call adds it.
	/// </summary>
	public virtual void makeCollider()
	{
		if (!GetComponent<Collider>())
			gameObject.AddComponent<BoxCollider>();
	}
}
