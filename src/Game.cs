/*
 * Runs one round of tile matching. StartGame loads the level prefab, deals a shuffled pair of tile
 * prefabs onto its placeholders and flies them in. The player then picks two tiles with the same
 * index to remove them, while rotating and zooming a camera around a pivot. A small state machine
 * in Update sequences this: state 0 animates tiles in, 1 handles input and scoring, 2 animates
 * them out, and 3 idles. When the last pair is gone, it waits one second, saves the top and total
 * scores, and switches to the finished screen, keeping the previous values for that screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : AppComponent
{
	public GameScreen m_GameScreen;

	public LayerMask m_PickLayerMask;

	public Camera m_Camera;
	public Transform m_CameraPivot;

	public Transform m_GameRoot;
	
	/// <summary>
	/// 0 = flying in, 1 = playing, 2 = flying out, 3 = idle; it starts idle, so nothing updates
	/// before StartGame.
	/// </summary>
	private int m_GameState = 3;
	
	private int m_Score;
	private int m_PrevTopScore;
	private int m_PrevTotalScore;
	
	private int m_CurTheme = -1;
	/// <summary>
	/// Theme and level of the loaded prefab; the -1 values force the first StartGame to load.
	/// </summary>
	private int m_CurLevel = -1;
	
	/// <summary>
	/// Shared by the fly-in and fly-out: it counts up to 0.5 in state 0 and back down to 0 in state
	/// 2, and the lerp factor is twice its value.
	/// </summary>
	private float m_PauseTimer;
	private float m_FinishTimer;
	
	private GameObject m_Level;
	
	private bool m_Finished;
	
	private Vector3 m_PrevMousePos;
	
	private Quaternion m_CameraRotation = Quaternion.identity;
	private Quaternion m_InitialRotation = Quaternion.identity;
	
	private float m_CameraDistance = 12.5f;
	
	private float m_ScreenDPI;
	
	private bool m_Drag;
	private bool m_Pinch;
	
	private Vector2[] m_FirstTouchPos = new Vector2[5];
	private Vector2[] m_PrevTouchPos = new Vector2[5];
	
	private Tile m_SelectedTile;

	/// <summary>
	/// Grows by 0.75 per match up to a cap of 4 and decays during play; each match scores 10 * (1 +
	/// multiplier).
	/// </summary>
	private float m_ScoreMultiplier = 2.5f;

	private List<Tile> m_Tiles = new List<Tile>();
	/// <summary>
	/// Matched tiles that are still dissolving; each is destroyed once its timer reaches 0.8
	/// seconds.
	/// </summary>
	private List<Tile> m_DeadTiles = new List<Tile>();

	public bool finished
	{
		get { return m_Finished; }
	}

	public int score
	{
		get { return m_Score; }
	}
	
	public int prevTopScore
	{
		get { return m_PrevTopScore; }
	}
	
	public int prevTotalScore
	{
		get { return m_PrevTotalScore; }
	}

	private void Start()
	{	
		m_ScreenDPI = Screen.dpi;
		
		// Screen.dpi is 0 when the platform cannot report it; the 300 fallback keeps the
		// inch-based drag and pinch scaling usable.
		if(Screen.dpi == 0)
		{
			m_ScreenDPI = 300f;
		}
		
		m_CameraRotation = m_CameraPivot.localRotation;
		m_InitialRotation = m_CameraPivot.localRotation;
	}

	public void StartGame(int theme, int level)
	{
		// The prefab is reloaded only when the theme or level changes, so restarting the same
		// level reuses it.
		if(m_CurTheme != theme || m_CurLevel != level)
		{
			// Levels are found under Resources by theme object name plus a one-based, two-digit
			// number; level index 0 loads Level_01.
			string resPath = string.Format("Levels/{0}/Level_{1:00}", app.gameData[theme].name, level + 1);

			m_Level = Resources.Load<GameObject>(resPath);

			if(m_Level == null)
			{
				Debug.LogFormat("Unable to load \"{0}\", loading default level...", resPath);

				m_Level = Resources.Load<GameObject>("Levels/Default");
			}
			
			Resources.UnloadUnusedAssets();
			
			m_CurTheme = theme;
			m_CurLevel = level;
		}
		
		app.soundController.Play("started", 0.25f);

		m_Finished = false;
		m_FinishTimer = 0f;

		m_GameState = 0;
		
		m_Score = 0;
		
		m_PauseTimer = 0f;
		
		m_GameScreen.Reset();
		
		m_SelectedTile = null;
		
		m_ScoreMultiplier = 2.5f;
		m_GameScreen.SetMultiplier(m_ScoreMultiplier);

		m_Tiles.Clear();

		m_GameRoot.gameObject.SetActive(true);

		TilePlaceholder[] placeholders = m_Level.GetComponentsInChildren<TilePlaceholder>();

		int i = 0;

		// Tile indices are dealt in pairs, cycling through the theme's tile types; with 6
		// placeholders and 2 types the list is 0,0,1,1,0,0, so every type has an even count and
		// can be fully matched.
		int placeholderCount = placeholders.Length/2;

		List<int> randomIdx = new List<int>();

		for(int j = 0; j < placeholderCount; j++)
		{
			randomIdx.Add(i);
			randomIdx.Add(i);

			i++;

			if(i == app.themeManager.tileCount) i = 0;
		}

		// 777 random swaps shuffle the list; when both picks coincide, the second moves to the
		// next slot, wrapping to 0, so each swap exchanges two distinct entries.
		for(int j = 0; j < 777; j++)
		{
			int r1 = Random.Range(0, randomIdx.Count);
			int r2 = Random.Range(0, randomIdx.Count);

			if(r1 == r2)
			{
				r2 ++;

				if(r2 == randomIdx.Count) r2 = 0;
			}

			var temp = randomIdx[r1];

			randomIdx[r1] = randomIdx[r2];
			randomIdx[r2] = temp;
		}

		for(int j = 0; j < placeholders.Length; j++)
		{
			var p = placeholders[j].transform;

			var random = randomIdx[j];

			var go = Instantiate(app.themeManager.GetTilePrefab(random));
			
			var t = go.GetComponent<Tile>();

			t.m_TileIndex = random;

			// Tiles start five times farther from the origin with a random rotation, and are
			// lerped to their placeholder pose during state 0.
			t.m_StartPos = p.position * 5f;
			t.m_StartRot = Random.rotation;
			
			t.m_EndPos = p.position;
			t.m_EndRot = p.rotation;

			m_Tiles.Add(t);

			go.transform.parent = m_GameRoot;
			go.transform.position = t.m_StartPos;
			go.transform.rotation = t.m_StartRot;

			go.SetActive(true);
		}
		
		m_GameScreen.SetTileSelection(-1);
		
		// Camera rotation and distance return to the values captured in Start.
		m_CameraRotation = m_InitialRotation;
		
		m_CameraDistance = 12.5f;
		
		m_CameraPivot.localRotation = m_CameraRotation;
		m_Camera.transform.localPosition = Vector3.forward * -m_CameraDistance;
	}

	public void LeaveGame()
	{
		// Destroys every child of the game root, including tiles still dissolving, and clears both
		// lists; state 3 then stops all per-frame updates.
		foreach(Transform t in m_GameRoot)
		{
			Destroy(t.gameObject);
		}

		m_Tiles.Clear();
		m_DeadTiles.Clear();
		
		m_GameState = 3;
	}
	
	private void FinishGame()
	{
		// State 2 with a zero timer makes the next UpdatePaused snap the tiles back at once and
		// hide the game root.
		m_GameState = 2;

		m_PauseTimer = 0f;

		// The previous best and total are captured before the save changes, so FinishedScreen can
		// show and animate the difference.
		m_PrevTopScore = app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TopScore;

		if(app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TopScore < m_Score)
		{
			app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TopScore = m_Score;
		}

		m_PrevTotalScore = app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TotalScore;

		app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TotalScore += m_Score;

		// The stored total is capped at the level's complete score; for example, 950 saved plus a
		// 120-point run with a cap of 1000 stores 1000.
		if(app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TotalScore > app.gameData[app.selectedThemeIndex][app.selectedLevelIndex].m_CompleteScore)
		{
			app.saveData.gameSaveData[app.selectedThemeIndex][app.selectedLevelIndex].m_TotalScore = app.gameData[app.selectedThemeIndex][app.selectedLevelIndex].m_CompleteScore;
		}
		
		
		app.saveData.Store();

		app.themeManager.inMenu = true;

		app.SwitchScreen("FinishedScreen");
	}
	
	public void Pause()
	{
		// Pausing reuses state 2, so the tiles fly out over whatever remains of the timer, which
		// is 0.5 seconds after a full fly-in.
		m_GameState = 2;
	}
	
	public void Resume()
	{
		m_GameState = 0;
		// The root was deactivated when the fly-out ended, so it is turned back on, and the timer
		// counts up again from its current value.
		m_GameRoot.gameObject.SetActive(true);
	}

	private void Update()
	{
		switch(m_GameState)
		{
			case 0: UpdateResume(); break;
			case 1: UpdateInput(); UpdateGame(); break;
			case 2: UpdatePaused(); break;
			case 3: break;
		}
	}
	
	private void UpdatePaused()
	{
		m_PauseTimer -= Time.deltaTime;
		
		if(m_PauseTimer <= 0f)
		{
			m_PauseTimer = 0f;
			
			m_GameState = 3;

			for(int i = 0; i < m_Tiles.Count; i++)
			{
				m_Tiles[i].transform.position = m_Tiles[i].m_StartPos;
				m_Tiles[i].transform.rotation = m_Tiles[i].m_StartRot;
				// At the end of the fly-out, tiles are parked at their start pose and almost zero
				// scale, ready for a later fly-in.
				m_Tiles[i].transform.localScale = 0.01f * Vector3.one;
			}

			m_GameRoot.gameObject.SetActive(false);
		}
		else
		{
			float a = m_PauseTimer * 2f;
			
			for(int i = 0; i < m_Tiles.Count; i++)
			{
				m_Tiles[i].transform.position = Vector3.Lerp(m_Tiles[i].m_StartPos, m_Tiles[i].m_EndPos, a);
				m_Tiles[i].transform.rotation = Quaternion.Lerp(m_Tiles[i].m_StartRot, m_Tiles[i].m_EndRot, a);
				m_Tiles[i].transform.localScale = Vector3.Lerp(0.01f * Vector3.one, Vector3.one, a);
			}
		}
	}
	
	private void UpdateResume()
	{
		m_PauseTimer += Time.deltaTime;
		
		if(m_PauseTimer >= 0.5f)
		{
			m_PauseTimer = 0.5f;
			
			m_GameState = 1;
			
			for(int i = 0; i < m_Tiles.Count; i++)
			{
				m_Tiles[i].transform.position = m_Tiles[i].m_EndPos;
				m_Tiles[i].transform.rotation = m_Tiles[i].m_EndRot;
				m_Tiles[i].transform.localScale = Vector3.one;
			}
		}
		else
		{
			float a = m_PauseTimer * 2f;

			for(int i = 0; i < m_Tiles.Count; i++)
			{
				m_Tiles[i].transform.position = Vector3.Lerp(m_Tiles[i].m_StartPos, m_Tiles[i].m_EndPos, a);
				m_Tiles[i].transform.rotation = Quaternion.Lerp(m_Tiles[i].m_StartRot, m_Tiles[i].m_EndRot, a);
				m_Tiles[i].transform.localScale = Vector3.Lerp(0.01f * Vector3.one, Vector3.one, a);
			}
		}
	}
	
	private void UpdateGame()
	{
		// The index advances only when the tile is kept, because RemoveAt shifts the next tile
		// into slot i.
		for(int i = 0; i < m_DeadTiles.Count; )
		{
			m_DeadTiles[i].m_DissolveTimer += Time.deltaTime;
			
			if(m_DeadTiles[i].m_DissolveTimer >= 0.8f)
			{
				m_DeadTiles[i].m_DissolveTimer = 0.8f;
				
				m_DeadTiles[i].UpdateAlphaClip();
				
				Destroy(m_DeadTiles[i].gameObject);

				m_DeadTiles.RemoveAt(i);
			}
			else
			{
				m_DeadTiles[i].UpdateAlphaClip();
				
				i ++;
			}
		}

		// The multiplier decays faster the higher it is: 0.5/s above 3, 0.4/s above 2, 0.333/s
		// above 1, and 0.285/s down to a floor of 0; from 4 it takes 2 seconds to reach 3.
		if(m_ScoreMultiplier > 3f)
		{
			m_ScoreMultiplier -= 0.5f * Time.deltaTime;
		}
		else if(m_ScoreMultiplier > 2f)
		{
			m_ScoreMultiplier -= 0.4f * Time.deltaTime;
		}
		else if(m_ScoreMultiplier > 1f)
		{
			m_ScoreMultiplier -= 0.333f * Time.deltaTime;
		}
		else if(m_ScoreMultiplier > 0f)
		{
			m_ScoreMultiplier = Mathf.Max(m_ScoreMultiplier - 0.285f * Time.deltaTime, 0f);
		}
		else
		{
			m_ScoreMultiplier = 0f;
		}
		
		m_GameScreen.SetMultiplier(m_ScoreMultiplier);
		
		// After the last match, play continues for one second, long enough for the final pair's
		// 0.8-second dissolve, before FinishGame runs.
		if(m_Finished)
		{
			m_FinishTimer += Time.deltaTime;

			if(m_FinishTimer >= 1f)
			{
				FinishGame();
			}
		}
	}
	
	private void UpdateInput()
	{
		if(Input.touchSupported)
		{
			if(Input.touchCount == 1)
			{
				var touch = Input.touches[0];
				
				switch(touch.phase)
				{
					case TouchPhase.Moved:
					{
						// Once a drag has started, each move rotates the camera by the pixel delta
						// since the last frame, with x negated.
						if(m_Drag)
						{
							var rm = m_PrevTouchPos[0] - touch.position;
							
							rm.x = -rm.x;
							
							Drag(rm);
						}
						else
						{
							var dist = m_FirstTouchPos[0] - touch.position;
							
							// A single touch becomes a drag only after moving more than 0.2 inches
							// from where it began, for example 60 pixels at 300 dpi.
							if(dist.magnitude / m_ScreenDPI > 0.2f)
							{
								m_Drag = true;
							}
						}
					}
					
					break;
					
					case TouchPhase.Ended:
					{
						// A touch that ends without having dragged or pinched counts as a tap; the
						// pinch flag stays set until all fingers lift.
						if(m_Drag == false && m_Pinch == false)
						{
							Tap(touch.position);
						}
					}
					
					break;
				}
			}
			else if(Input.touchCount == 2)
			{
				var touch1 = Input.touches[0];
				var touch2 = Input.touches[1];
				
				// The first two-finger frame only arms the pinch, because the stored previous
				// positions may not yet belong to these touches.
				if(m_Pinch)
				{
					// Spreading the fingers makes the current gap larger, so the delta is negative
					// and the camera moves closer; a 30-pixel spread at 300 dpi gives -1 unit.
					Pinch(((m_PrevTouchPos[0] - m_PrevTouchPos[1]).magnitude - (touch1.position - touch2.position).magnitude) / m_ScreenDPI * 10f);
				}
				else
				{
					m_Pinch = true;
				}
			}
			else if(Input.touchCount == 0)
			{
				m_Drag = false;
				m_Pinch = false;
			}
			
			// At most five touches are tracked, matching the array sizes; previous positions are
			// recorded after the gesture code, so the gestures compare against the last frame.
			int maxTouches = Mathf.Min(Input.touches.Length, 5);
			
			for(int i = 0; i < maxTouches; i ++)
			{
				var touch = Input.touches[i];
				
				switch(touch.phase)
				{
					case TouchPhase.Began: m_FirstTouchPos[i] = touch.position; break;
				}
				
				m_PrevTouchPos[i] = touch.position;
			}
		}
		
		if(Input.mousePresent)
		{
			// Mouse input: releasing the left button taps, holding the right button and moving
			// rotates, and holding the middle button and moving vertically zooms.
			if(Input.GetMouseButtonUp(0))
			{
				Tap(Input.mousePosition);
			}
			if(Input.GetMouseButton(1))
			{
				var delta = Input.mousePosition - m_PrevMousePos;

				delta.y = -delta.y;
				
				Drag(delta);
			}
			
			if(Input.GetMouseButton(2))
			{
				var delta = Input.mousePosition - m_PrevMousePos;
				
				Pinch(0.25f * -delta.y);
			}
			
			m_PrevMousePos = Input.mousePosition;
		}
		
		// Input only changes the stored rotation and distance; they are applied to the pivot and
		// camera here, once per frame.
		m_CameraPivot.localRotation = m_CameraRotation;
		m_Camera.transform.localPosition = Vector3.forward * -m_CameraDistance;
	}
	
	private void Tap(Vector3 pos)
	{
		var ray = m_Camera.ScreenPointToRay(pos);
		
		RaycastHit hit;
		
		// Only colliders in the pick layer mask within 1000 units are hit; matched tiles have
		// their collider disabled, so they cannot be picked again.
		if(Physics.Raycast(ray, out hit, 1000f, m_PickLayerMask.value))
		{
			var tile = hit.collider.GetComponent<Tile>();
			
			Pick(tile);
		}
	}
	
	private void Pick(Tile tile)
	{
		// A match needs a different tile with the same index as the selected one; picking the
		// selected tile again just reselects it.
		if(m_SelectedTile != null && m_SelectedTile != tile && m_SelectedTile.m_TileIndex == tile.m_TileIndex)
		{
			app.soundController.Play("burn", -1f);
			
			tile.SetMaterial(app.themeManager.tileMarkedMaterial);
			
			m_SelectedTile.DisableCollider();
			tile.DisableCollider();
			
			m_DeadTiles.Add(m_SelectedTile);
			m_DeadTiles.Add(tile);

			m_Tiles.Remove(m_SelectedTile);
			m_Tiles.Remove(tile);

			if(m_Tiles.Count == 0)
			{
				m_Finished = true;
				
				app.soundController.Play("finished", 0.5f);
			}

			m_SelectedTile = null;
			
			var basePoints = 10;
			
			// With the starting multiplier of 2.5 a match scores (int)(10 * 3.5) = 35; at the cap
			// of 4 it scores 50.
			var add = (int)(basePoints * (1f + m_ScoreMultiplier));
			
			m_Score += add;
			
			m_GameScreen.SpawnScore(add, m_Score, m_Camera.WorldToViewportPoint(tile.transform.position));
			
			m_ScoreMultiplier += 0.75f;
			
			if(m_ScoreMultiplier > 4)
			{
				m_ScoreMultiplier = 4;
			}
			
			m_GameScreen.SetTileSelection(-1);
		}
		else
		{
			if(m_SelectedTile != null)
			{
				// The previous selection returns to the theme's normal tile material before the
				// new tile is marked.
				m_SelectedTile.SetSharedMaterial(app.themeManager.tileMaterial);
			}
			
			tile.SetMaterial(app.themeManager.tileMarkedMaterial);
			
			m_SelectedTile = tile;
			
			app.soundController.Play("select", -1f);
			
			m_GameScreen.SetTileSelection(m_SelectedTile.m_TileIndex);
		}
	}
	
	private void Drag(Vector3 delta)
	{
		// Yaw about the local up axis is applied first, then pitch about the local right axis; one
		// pixel of drag turns one degree.
		m_CameraRotation *= Quaternion.AngleAxis(delta.x, Vector3.up);
		m_CameraRotation *= Quaternion.AngleAxis(delta.y, Vector3.right);
	}
	
	private void Pinch(float delta)
	{
		m_CameraDistance += delta;
		
		// Camera distance from the pivot is clamped to 5 to 15 units.
		if(m_CameraDistance > 15f)
		{
			m_CameraDistance = 15f;
		}
		else if(m_CameraDistance < 5f)
		{
			m_CameraDistance = 5f;
		}
	}
}
