/*
 * Lays a row of piano tiles across the screen. On each successful tile collision, it sends a
 * random set of raised tiles down and brings every lowered tile back up. The indexes of resting
 * tiles are kept in the static upTiles and downTiles lists, and the PianoTile instances update
 * those lists as their animations start and finish. The bounce count sets tileLevel, which caps
 * how many tiles can be down at once, and Update calls AnimationManager.Update every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PianoTilesManager : MonoBehaviour
{
    public GameObject[] allTiles;
    private const float initialY = -1.5f;
    private const float MAX_TILE_MOVE = 3;
    /// <summary>
    /// Taken from the GameStart event's isLeft flag; it is read only when choosing the tutorial
    /// tile.
    /// </summary>
    private bool shouldRightTileMove;
    public static List<int> upTiles;
    public static List<int> downTiles;
    private int tileLevel;
    private int totalNoOfBounce;
    public GameObject leftWall;
    public GameObject rightWall;

    void OnEnable()
    {
        GameEventManager.GameInit += InitializeTiles;
        GameEventManager.GameStart += GameStarted;
        GameEventManager.GameRevived += GameResumed;
        GameEventManager.SuccessfulTileCollision += MoveTilesNow;
        GameEventManager.GameOver += PlayerDied;

    }

    void OnDisable()
    {
        GameEventManager.GameInit -= InitializeTiles;
        GameEventManager.GameStart -= GameStarted;
        GameEventManager.GameRevived -= GameResumed;
        GameEventManager.SuccessfulTileCollision -= MoveTilesNow;
        GameEventManager.GameOver -= PlayerDied;

    }

    void Start()
    {

        // The shared lists are created here, before InitializeTiles first fills them.
        upTiles = new List<int>();
        downTiles = new List<int>();
        InitializeTiles();
    }

    private void SetTileScaleAndPositions()
    {
        float worldWidth = Utility.GetWorldWidth();
        // Each tile is one eighth of the world width. With a width of 8, scale x is 1, the first
        // centre is -3.5, and tile i sits at -3.5 + i.
        Vector3 tileScale = new Vector3(worldWidth / 8, 1.6f, 1);
        float tileStartPosX = -worldWidth / 2 + tileScale.x / 2;
        for (int i = 0; i < allTiles.Length; i++)
        {
            allTiles[i].transform.localScale = tileScale;
            allTiles[i].transform.localPosition = new Vector3(tileStartPosX + i * tileScale.x, initialY, 0);
            // SetUp must run after the tile is moved so that its animation targets match the new
            // position.
            allTiles[i].GetComponent<PianoTile>().SetUp();
        }
        // Each wall sits 0.25 units beyond its screen edge.
        leftWall.transform.position = new Vector3(-worldWidth / 2 - 0.25f, 0, 0);
        rightWall.transform.position = new Vector3(worldWidth / 2 + 0.25f, 0, 0);
    }

    void Update()
    {
        AnimationManager.Update();
    }

    private void MoveTile()
    {
        // Down picks are made first. A chosen tile enters MovingDown and is not yet in downTiles,
        // so the loop below raises only tiles that were already down.
        List<int> tilesToBeMoved = GetIndexofTilesToBeMovedDown();
        for (int i = 0; i < tilesToBeMoved.Count; i++)
        {
            allTiles[tilesToBeMoved[i]].GetComponent<PianoTile>().MoveTileDown();
        }
        // The loop runs backwards because MoveTileUp removes the index from downTiles while the
        // loop is running.
        for (int j = downTiles.Count - 1; j >= 0; j--)
        {
            allTiles[downTiles[j]].GetComponent<PianoTile>().MoveTileUp();
        }
    }
    
    private List<int> GetIndexofTilesToBeMovedDown()
    {
        List<int> alltileIndexes = new List<int>(upTiles);
        int n = 0;
        // n is how many more tiles may go down. With tileLevel 2 and one tile down, n is 1; if
        // more tiles are down than the level allows, n stays 0 and nothing is picked.
        if (downTiles.Count <= tileLevel)
        {
            n = tileLevel - downTiles.Count;
        }
        List<int> returnData = new List<int>(n);
        while (alltileIndexes.Count > 0 && returnData.Count < n)
        {
            // Picking from a copy and removing each pick means no tile is chosen twice. The loop
            // stops early if the candidates run out.
            int randomIndex = Random.Range(0, alltileIndexes.Count);
            if (GameData.isTutorial)
            {
                if (shouldRightTileMove) {
                    // In the tutorial, the first pick is forced to candidate positions 4 and up
                    // when shouldRightTileMove is true, and to 0 to 3 otherwise. The flag is then
                    // cleared and saved under "Tutorial", so every later pick is random.
                    randomIndex = Random.Range(4, alltileIndexes.Count);
                }
                else {
                    randomIndex = Random.Range(0, 4);
                }
                GameData.isTutorial = false;
                PreviewLabs.PlayerPrefs.SetBool("Tutorial", GameData.isTutorial);
            }
            returnData.Add(alltileIndexes[randomIndex]);
            alltileIndexes.RemoveAt(randomIndex);
        }
        return returnData;

    }

    private void InitializeTiles()
    {
        tileLevel = 1;
        totalNoOfBounce = 0;
        upTiles.Clear();
        downTiles.Clear();
        for (int i = 0; i < allTiles.Length; i++)
        {
            upTiles.Add(i);
        }
        SetTileScaleAndPositions();
    }

    /// <summary>
    /// Same reset as InitializeTiles, but it keeps tileLevel and totalNoOfBounce, so difficulty
    /// carries over after a revive.
    /// </summary>
    void GameResumed()
    {
        upTiles.Clear();
        downTiles.Clear();
        for (int i = 0; i < allTiles.Length; i++)
        {
            upTiles.Add(i);
        }
        SetTileScaleAndPositions();
    }

    void GameStarted(bool isLeft)
    {
        shouldRightTileMove = isLeft;
    }

    void MoveTilesNow()
    {
        totalNoOfBounce++;
        // Bounces 1 to 5 give level 1, 6 to 15 give level 2, and 16 or more give level 4.
        if (totalNoOfBounce > 15)
        {
            tileLevel = 4;
        }
        else if (totalNoOfBounce > 5)
        {
            tileLevel = 2;
        }
        else
        {
            tileLevel = 1;
        }
        MoveTile();
    }
	#region GameManager events
	
	void PlayerDied () {
	}
	
	#endregion
}
