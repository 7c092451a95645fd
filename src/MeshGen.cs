/*
 * Builds one track segment as a grid mesh whose heights come from one or two Perlin noise layers,
 * gives it an edge collider along the middle row, and places pooled coins, props and poles on it.
 * GenerateHeightmapQueue reads settings from the level, adds the filter, renderer and collider,
 * initializes both pools if needed, builds this segment, then calls the same method on
 * nextMeshGen, so a whole chain is built in order. Segments share seam normals: each copies
 * prevNormals.lastNormals onto its first column and stores its own last column in lastNormals, so
 * the previous segment must be built first.
 */
using UnityEngine;

public class MeshGen : MonoBehaviour
{
	// Variables set from the inspector
	// === Map ===
	public int width = 32; // Number of lines per segment
	public int height = 32; // Number of lines per segment
	/// <summary>
	/// size.x is spread over width-1 column gaps, size.y multiplies noise heights and size.z is
	/// spread over height-1 row gaps.
	/// </summary>
	public Vector3 size = new Vector3(32, 6, 32); // Gives us our width/height in world space
	public float scale = 100; // Gives more detail to our noise function.
	public float scaleY = 1;
	public float scale2 = 75; // Gives more detail to our noise function.
	public float scale2Y = 1;
	public float offset2 = 35;
	public bool use2nd = true;
	/// <summary>
	/// A checkpoint is placed where z is a positive multiple of stopDist, and heights flatten near
	/// those multiples.
	/// </summary>
	public float stopDist = 1000;
	public AnimationCurve curve1 = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve curve2 = AnimationCurve.Linear(0, 0, 1, 1);
	public Material material;
	public PhysicsMaterial2D physicMaterial;
	// Variables set at runtime
	public int currentIndex; // index of segment
	/// <summary>
	/// Its lastNormals are copied onto this segment's first column, so it must be non-null when
	/// GenerateHeightmap runs.
	/// </summary>
	public MeshGen prevNormals; // the normals storage
	public MeshGen nextMeshGen; // next track
	/// <summary>
	/// Normals of this segment's last column, one per row, read by the segment that follows.
	/// </summary>
	public Vector3[] lastNormals; // last normals pack
	public int difficult;
	public ObjectPool propsPool;

	private ObjectPool coinsPool;

	private float positionOffset; // the position offset for the next segment spawn
	
	private MeshRenderer meshrenderer;
	private MeshFilter meshfilter;
	private EdgeCollider2D collider2d;

	private float globalOffset; // random offset for each segment
	private float trackLength;

	private LevelHandler level;
	private Transform finish;
	// cap a value therir min and max
	public int clampInt(int val, int min, int max)
	{
		// Reversed bounds are swapped first, so clampInt(20, 15, 5) uses 5..15 and returns 15.
		if (min > max) {
			int temp = max;
			max = min;
			min = temp;
		}
		if( val < min)
			val = min;
		else if (val > max)
			val = max;
		return val;
	}

	// Use this for initialization
	void Start()
	{
	}

	public void GenerateHeightmapQueue()
	{
		// If level is null the inspector values stay, but GenerateHeightmap still reads level
		// fields directly, so a level is needed to build.
		level = GameObject.Find("CamController").GetComponent<CameraFixed>().level;
		if (level) {
			width = level.width; // Should be a value that is a power of 2
			height = level.height; // Should be a value that is a power of 2
			size = level.size;
			scale = level.scale; // Gives more detail to our noise function.
			scaleY = level.scaleY;
			scale2 = level.scale2; // Gives more detail to our noise function.
			scale2Y = level.scale2Y;
			offset2 = level.offset2;
			use2nd = level.use2nd;
			trackLength = level.trackLength;
			
		}
		finish = GameObject.Find("Finish").transform;
		coinsPool = GameObject.Find("coinsPool").GetComponent<ObjectPool>();

		// Consecutive segments overlap by one column: with width 32, index 0 covers z 0..31 and
		// index 1 covers z 31..62.
		positionOffset = width-1;
		// The components are created here, so GenerateHeightmap needs this method to have run
		// first.
		meshfilter = gameObject.AddComponent<MeshFilter>();
		meshrenderer = gameObject.AddComponent<MeshRenderer>();
		collider2d = gameObject.AddComponent<EdgeCollider2D>();

		if (!propsPool.initialized) propsPool.InitPool();
		if (!coinsPool.initialized) coinsPool.InitPool();

		GenerateHeightmap();

		// The chain ends at the first segment whose nextMeshGen is null.
		if (nextMeshGen != null) {
			nextMeshGen.GenerateHeightmapQueue();
		}
	}

	public void GenerateHeightmap()
	{
		MainController main = GameObject.Find("MainController").GetComponent<MainController>();
		
		collider2d.sharedMaterial = physicMaterial;

		// The same offset is used by every segment on a given day, so terrain changes only with
		// main.day.
		globalOffset = main.day * 2.83f;
		// Clear objects
		coinsPool.removeByOwner(gameObject);
		propsPool.removeByOwner(gameObject);

		// One collider point per column, filled only from the middle row.
		Vector2[] points = new Vector2[width];

		meshrenderer.receiveShadows = false;
		meshrenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		if (material) {
			GetComponent<Renderer>().material = material;
		} else {
			GetComponent<Renderer>().material.color = Color.white; // Antialised colors are attenuated by shadows.
		}

		Mesh mesh = meshfilter.mesh;

		int x = 0;
		int y = 0;
		Vector3[] vertices = new Vector3[(height) * (width)];
		Color[] colors = new Color[(height) * (width)];
		Vector2[] uv = new Vector2[(height) * (width)];
		// u becomes z/width, so the texture continues across segment joins instead of restarting.
		Vector2 UvCalc = new Vector2(1f / (width-0f), 1f);

		// With size (32,6,32) and a 32×32 grid, columns and rows are 32/31 apart and noise heights
		// are multiplied by 6.
		Vector3 scaler = new Vector3(size.x / (width-1f), size.y, size.z/(height-1));
		float h1, h2, z;
		// making road top line points
		int startPile = clampInt(currentIndex / 2, 5, 15) + main.difficult;
		int startCaunter = Random.Range(0, width - startPile*2);
		int coinsCount = Random.Range(startPile/2, startPile);
		int steper = 0;

		for (y = 0; y < height; y++) {
			
			for (x = 0; x < width; x++) {
				// z is the global column index, continuous from one segment to the next.
				z = x + positionOffset * currentIndex;
				// z2 is 0.5 at z=0 and 1.5 at twice the selected car's starDist for the current
				// difficulty, so hills grow taller further along.
				float z2 = z / (main.carList[main.selectedCar].starDist[main.difficult]*2)+0.5f;
				float sc1 = level.scale;
				// PingPong(z/trackLength, 1) rises from 0 to 1 over trackLength and then falls,
				// blending amplitude toward scaleYFinish and back.
				float sc1Y =  z2 * Mathf.Lerp(level.scaleY, level.scaleYFinish, Mathf.PingPong(z/level.trackLength, 1));
				float sc2 =  level.scale2; 
				float sc2Y =  z2 * Mathf.Lerp(level.scale2Y, level.scale2YFinish, Mathf.PingPong(z/level.trackLength, 1));
				// Rows are pulled one step toward the middle; with height 32, rows 15, 16 and 17
				// all sample at 16, so the road rows share one height profile.
				float syG = y * 1f;
				if (syG > height/2 + 1) syG -= 1;
				else if (syG < height/2 -1) syG += 1;
				else syG = height/2;
				
				// Noise is stretched by scale*0.001 along the track and 0.0015 across it, reshaped
				// by curve1 and scaled by sc1Y.
				h1 = sc1Y * curve1.Evaluate(Mathf.PerlinNoise(
					z * sc1 * 0.001f, 
					syG * sc1 * 0.0015f + globalOffset
					));
				if (use2nd) {
					h2 = sc2Y * curve2.Evaluate(Mathf.PerlinNoise(
						z * sc2 * 0.001f + offset2, 
						syG * sc2 * 0.0015f + globalOffset + offset2
						));
					// The second layer, moved by offset2, is subtracted and so carves dips into
					// the first.
					h1 -= h2;
				} 
				// Rows below height/2-1 fade linearly to zero: with height 32, row 0 gives 0, row
				// 7 about 0.47, and rows 15 and up keep full height.
				h1 *= Mathf.Clamp01((float)y / ((float)height / 2 - 1));
				// Lerp clamps t, so ground is flat within 7 units of each multiple of stopDist and
				// reaches full height 42 units away.
				h1 = Mathf.Lerp(0, h1, Mathf.PingPong(z, stopDist/2) / 35 - 0.2f);
				// Only the middle row feeds the collider.
				if (y == height/2)
					points[x] = Vector2.Scale(new Vector2(scaler.x, scaler.y), new Vector2(x, h1));

				// Rows are centred on the middle row, so with height 32 the local z runs from -16
				// to 15.
				Vector3 gridPoint = new Vector3(x, h1, y-height/2);
				vertices[y * width + x] = Vector3.Scale(scaler, gridPoint);
				// v is 0 below the middle row, 0.5 on it and 1 above it.
				uv[y * width + x] = Vector2.Scale(new Vector2(z, Mathf.Clamp(y-height/2 + 0.5f, 0 , 1)), UvCalc);
				
				// Antialiased colors are attenuated by the shader that is handling transparency.
				colors[y * width + x] = new Color(1, 1, 1, 1);

				// MAKE CHECKPOINT
				if (z > 0 && z % stopDist == 0) {
					if (y == height/2) {
						finish.position = Vector3.Scale(scaler, gridPoint) + transform.position;
						finish.gameObject.GetComponent<FinishTrigger>().active = true;
					}
				}
				// ** СПАВН МОНЕТ МИНИ **
				if (y == height / 2 && x % 2 == 0 && coinsCount > 0 && 
				x >= startCaunter && x <= startCaunter + coinsCount*2) {
					// Noise doubled, shifted by -0.5, clamped and doubled again rounds to 0, 1 or
					// 2; 0 becomes 1, 2 becomes 1 when difficult is 0, and a car with power, speed
					// and wheel all at level 9 gets type 0.
					int coinType = (int)Mathf.Round(Mathf.Clamp01(Mathf.PerlinNoise(
						gridPoint.x * 0.52f, gridPoint.y * 0.52f)*2f - 0.5f) * 2);
					if (coinType == 0) coinType = 1;
					if (coinType == 2 && difficult == 0) coinType = 1;
					if (coinType > 0 && main.carList[main.selectedCar].powerLvl == 9 &&
					main.carList[main.selectedCar].speedLvl == 9 && main.carList[main.selectedCar].wheelLvl == 9) coinType = 0;
					
					// Null means no idle coin of that type, and the spot stays empty.
					ObjectPoolItem coin = coinsPool.giveMe(coinType, gameObject, gridPoint.y);
					if (coin) {
						GameObject coinObj = coin.gameObject;
						coinObj.transform.position = Vector3.Scale(scaler, gridPoint) + gameObject.transform.position;
						coinObj.SetActive(true);
						
					}
				}
				// ** СТОЛБЫ **
				if ((y > height / 2 + 1 && y < height / 2 + 4) || (y < height / 2 - 1 && y > height / 2 - 3)) {
					// A prop is placed only where the noise times 20 rounds to exactly 5, and the
					// vertex under it is darkened.
					int pR = (int)Mathf.Round(Mathf.PerlinNoise(
						(globalOffset + currentIndex + z)*1.3f, 
						(trackLength + y) * 2.2f ) * 20);
						// type of object
						if (pR == 5 && currentIndex >= 0) {
							ObjectPoolItem newPropsItem = propsPool.giveMe(0, gameObject, gridPoint.y);
							if (newPropsItem) {
								GameObject newProps = newPropsItem.gameObject;
								newProps.SetActive(true);
								newProps.transform.position = Vector3.Scale(scaler, gridPoint) + transform.position;
								
								// Random yaw from 0 to 359.9 degrees in 0.1 degree steps.
								newProps.transform.Rotate(new Vector3(0, Random.Range(0, 3600)/10f, 0));
								colors[y * width + x] = new Color(0.3f, 0.3f, 0.3f, 1f);
							}
						}

				}
				if (y == height / 2 + 1) {
					// steper counts columns of this row only, so poles stand at columns 6, 14, 22
					// and 30 for width 32.
					if ((steper+2) % 8 == 0) {
						ObjectPoolItem pole = coinsPool.giveMe(3, gameObject, gridPoint.y);
						if (pole) {
							GameObject poleObj = pole.gameObject;
							poleObj.SetActive(true);
							poleObj.transform.position = Vector3.Scale(scaler, gridPoint) + transform.position;
							colors[y * width + x] = new Color(0.3f, 0.3f, 0.3f, 1f);
							
							LineRenderer wire1 = poleObj.GetComponent<StolbHandler>().wire1;
							LineRenderer wire2 = poleObj.GetComponent<StolbHandler>().wire2;
							
							// A zero wire1pos means no earlier pole; otherwise a five-point wire
							// runs from this pole to the stored anchor, with the quarter, half and
							// three-quarter points dropped by 0.75, 1.0 and 0.75 to sag.
							if (level.wire1pos != Vector3.zero) {
								
								Vector3[] positions = new Vector3[5];
								positions[0] = Vector3.zero;
								positions[4] = level.wire1pos - wire1.gameObject.transform.position;
								positions[1] = Vector3.Lerp(positions[0], positions[4], 0.25f);
								positions[2] = Vector3.Lerp(positions[0], positions[4], 0.5f);
								positions[3] = Vector3.Lerp(positions[0], positions[4], 0.75f);
								
								positions[1] = new Vector3(positions[1].x, positions[1].y - 0.75f, positions[1].z);
								positions[2] = new Vector3(positions[2].x, positions[2].y - 1.0f, positions[2].z);
								positions[3] = new Vector3(positions[3].x, positions[3].y - 0.75f, positions[3].z);
								
								wire1.SetPositions(positions);
							}
							if (level.wire2pos != Vector3.zero) {
								Vector3[] positions = new Vector3[5];
								positions[0] = Vector3.zero;
								positions[4] = level.wire2pos - wire2.gameObject.transform.position;
								positions[1] = Vector3.Lerp(positions[0], positions[4], 0.25f);
								positions[2] = Vector3.Lerp(positions[0], positions[4], 0.5f);
								positions[3] = Vector3.Lerp(positions[0], positions[4], 0.75f);
								
								positions[1] = new Vector3(positions[1].x, positions[1].y - 0.75f, positions[1].z);
								positions[2] = new Vector3(positions[2].x, positions[2].y - 1.0f, positions[2].z);
								positions[3] = new Vector3(positions[3].x, positions[3].y - 0.75f, positions[3].z);

								wire2.SetPositions(positions);
							}
							// The anchors are kept on the shared level, so wires also link poles
							// across segment joins.
							level.wire1pos = wire1.gameObject.transform.position;
							level.wire2pos = wire2.gameObject.transform.position;
						}
					}
					steper++;
				}
				
			}
		}

		collider2d.points = points;

		mesh.vertices = vertices;
		mesh.uv = uv;
		// we have enough to generate our plane.
		// Now we need to assign those points to triangles so unity knows how to draw them.
		int[] triangles = new int[(height - 1) * (width - 1) * 6];
		int triangleOffset = 0;
		for (y = 0; y < height-1; y++) {
			for (x = 0; x < width-1; x++) {
				triangles[triangleOffset + 0] = y * width + x;
				triangles[triangleOffset + 1] = (y + 1) * width + x;
				triangles[triangleOffset + 2] = y * width + x + 1;

				triangles[triangleOffset + 3] = (y + 1) * width + x;
				triangles[triangleOffset + 4] = (y + 1) * width + x + 1;
				triangles[triangleOffset + 5] = y * width + x + 1;

				triangleOffset += 6;
			}
		}
		mesh.triangles = triangles;

		// Normals are recalculated only after triangles exist, then patched below.
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		Vector3[] normals = mesh.normals;
		// SAVE LAST SECOND OF PREV SEGMENT
		if (prevNormals.lastNormals.Length > 0) {
			for (y = 0; y < height; y++) {
				normals[y * width] = prevNormals.lastNormals[y];
			}
		}
		// GIVE LAST SECTION TO NEXT SEG
		if (lastNormals.Length == 0) lastNormals = new Vector3[height];
		for (y = 0; y < height; y++) {
			lastNormals[y] = mesh.normals[y * width + width-1];
		}

		// The patched local array takes effect only once assigned back to the mesh.
		mesh.normals = normals;
		mesh.colors = colors;
	}
}
