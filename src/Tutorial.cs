/*
 * Drives the two tutorial stages chosen by ApplicationManager.TutorialStage. Stage one marks the
 * key tile plus four grid children, blocks input on all other tiles and walks the player through
 * them by flashing one tile at a time. Stage two marks three skull tiles, highlights them, starts
 * the game and records the tutorial as done in PlayerPrefs. Other code sets PlayerTapped and
 * TappedTile on a tap; Update handles that pair once, then clears PlayerTapped. _tileCounter and
 * _markedTiles carry each stage's progress between frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Tutorial : MonoBehaviour 
{
	#region VARIABLES

    InputManager _input;
    ApplicationManager _appMang;
    GameObject _grid;
    Coroutine _flashingCoroutine;

    bool _stopFlashing = false;

    #region Publics
    public Material SpriteDefault;
    #endregion

	#region Hidden

	//VALUES
	[HideInInspector]
	public bool PlayerTapped;
	[HideInInspector]
	public bool TurningRight = true;
	#endregion

    #region Privates

    //VALUES
    int _tileCounter = 1;
    /// <summary>
    /// Tap count at which stage one jumps back to index 0, the key tile; Start sets it to 4, which
    /// is also the last index of the stage-one list.
    /// </summary>
    int _tapLimit;

    //TILE COLLECTIONS
    List<TileManager> _markedTiles;
    
    //LIGHTNING EFFECT
    [HideInInspector]
    public TileManager TappedTile; 
	#endregion
	#endregion

    void Awake()
    {
        _input = GetComponent<InputManager>();
        _appMang = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ApplicationManager>();
    }

    void Start() 
	{
        _grid = GameObject.FindGameObjectWithTag("Grid");
        _markedTiles = new List<TileManager>();
	    // Stages other than 1 and 2 set nothing up, though Update still runs the same switch every
	    // frame.
	    switch(_appMang.TutorialStage)
	    {
            case 1:
                _tapLimit = 4;
                ActivateTutorial1();
                break;
            case 2:
                StartCoroutine(ActivateTutorial2());
                break;
	    }
	}

    void ActivateTutorial1()
    {
        //Find and add required tile into the marked tiles list
        _markedTiles.Add(_grid.GetComponent<GridGenerator>().GetKey());
        Debug.Log(_grid);
        // After these adds the list holds the key tile at index 0, grid children 0 to 2 at indices
        // 1 to 3, and child 7 at index 4.
        for (int a = 0; a < 3; a++ )
            _markedTiles.Add(_grid.transform.GetChild(a).GetComponent<TileManager>());
        _markedTiles.Add(_grid.transform.GetChild(7).GetComponent<TileManager>());

        _input.DisableTileExcept(_markedTiles);
        _markedTiles[1].GetComponent<SpriteRenderer>().color = Color.white;
        // _tileCounter starts at 1, so the first flash is on grid child 0; the large count keeps
        // it going until a tap or StopCoroutine ends it.
        _flashingCoroutine = StartCoroutine(Flash(_markedTiles[_tileCounter].transform, 1000000));
        
        Guide.Instance.PermaChangeTo("To play, tap the tiles, try the flashing ones", 50);
    }

    IEnumerator Flash(Transform startTile, int flashTimes)
    {
        startTile.gameObject.AddComponent<BoardBloodEffect>();
        BoardBloodEffect tileFlasher = startTile.GetComponent<BoardBloodEffect>();
        tileFlasher.DefaultSprite = Resources.Load<Material>("SpriteMaterials/SpriteDefault");
        tileFlasher.SpriteShadow = Resources.Load<Material>("SpriteMaterials/SpriteShadow");
        tileFlasher.enabled = true;
        
        GameObject flashLight = (GameObject)Instantiate(Resources.Load("Prefabs/Lightning"));
        // The lightning sits 10 units lower on z than the tile and is parented to it, so it moves
        // and is destroyed with the tile.
        flashLight.transform.position = new Vector3(startTile.position.x, startTile.position.y, startTile.position.z - 10.0f);
        flashLight.transform.parent = startTile;

        yield return new WaitForSeconds(0.1f);

        int currentTimes = 0;
        // Each pass waits for one full BloodGlow cycle, so a tap is only noticed between cycles.
        while (currentTimes < flashTimes && PlayerTapped == false)
        {
            yield return StartCoroutine(tileFlasher.BloodGlow(0.4f, 4.0f));
            currentTimes++;
        }
    }

    IEnumerator ActivateTutorial2()
    {
        _input.AddTo(_grid.transform.GetChild(10), "skull", 0, false);
        _input.AddTo(_grid.transform.GetChild(14), "skull", 0, false);
        _input.AddTo(_grid.transform.GetChild(16), "skull", 0, false);

        //Set remaining ones to stop flashing
        StartCoroutine(_input.NextUnder(_grid.transform.GetChild(9)));
        StartCoroutine(_input.NextUnder(_grid.transform.GetChild(11)));
        
        
        _markedTiles.Add(_grid.transform.GetChild(10).GetComponent<TileManager>());
        _markedTiles.Add(_grid.transform.GetChild(14).GetComponent<TileManager>());
        _markedTiles.Add(_grid.transform.GetChild(16).GetComponent<TileManager>());
        

        // After three Adds on a new list, Capacity is 4, so this runs for indices 0 to 2, once for
        // each skull tile.
        for (int a = 0; a < _markedTiles.Capacity - 1; a++)
        {
            StartCoroutine(Hightlight(_markedTiles[a].transform, 7, 0.3f));
        }
        
        StartCoroutine(_input.StartGame(_grid.transform.GetChild(0), true));
        yield return new WaitForSeconds(0.5f);
        Guide.Instance.PermaChangeTo("Numbers are for ghost traps around a tile", 50);
        PlayerPrefs.SetInt("tutored", 1);   //Used to tell main menu that this is completed
    }

    public IEnumerator Hightlight(Transform startTile, int flashTimes, float duration)
    {
        SpriteRenderer renderer = startTile.GetComponent<SpriteRenderer>();
        float startTime = Time.time;
        Color startColor = Color.grey;
        Color desiredColor = Color.white;

        int currentflashTime = 0;
        while (currentflashTime < flashTimes && PlayerTapped == false)
        {
            // Color.Lerp clamps at 1, so after duration seconds the color equals the target
            // exactly and the check below swaps direction; 7 flashes at 0.3 s take about 2.1 s
            // unless PlayerTapped ends them early, and either way the tile is left white.
            renderer.color = Color.Lerp(startColor, desiredColor, (Time.time - startTime) / duration);
            yield return null;
            if (renderer.color == desiredColor)
            {
                Color colTemp = startColor;
                startColor = desiredColor;
                desiredColor = colTemp;
                startTime = Time.time;
                currentflashTime++;
            }
        }
        renderer.color = Color.white;
    }

    //When player presses
    void Update()
    {
        switch (_appMang.TutorialStage)
        {
            case 1:
                // In stage one, only a tap on grid child 0 (index 1) starts the game.
                if (TappedTile == _markedTiles[1] && PlayerTapped)
                {
                    StartCoroutine(_input.StartGame(_grid.transform.GetChild(0), true));
                    Guide.Instance.PermaChangeTo("The arrows will point you towards the Cross", 50);
                }

                

                if (PlayerTapped == true)
                {
                    Debug.Log("tap counter at " + _tileCounter);

                    // Since _tileCounter starts at 1, this turns false from the third tap on, or
                    // at once on the key tile.
                    if (_tileCounter > 2 || TappedTile.Type == GridGenerator.TileType.Key)
                        TurningRight = false;

                    if (_stopFlashing == true)
                    {
                        _markedTiles[0].transform.GetComponent<SpriteRenderer>().material = SpriteDefault;
                        _markedTiles[0].transform.GetComponent<SpriteRenderer>().color = Color.white;
                    }

                    PlayerTapped = false;
                    // The current flash stops on every tap, before the next tile is chosen.
                    StopCoroutine(_flashingCoroutine);
                    // Taps at counts 1 to 3 reset the current tile and flash the next one; at
                    // count 4 the counter drops to 0, the key tile at index 0 flashes and
                    // _stopFlashing ends the stepping, and the increment below then makes the
                    // counter 1.
                    if (_tileCounter == _tapLimit)
                    {
                        _tileCounter = 0;
                        _flashingCoroutine = StartCoroutine(Flash(_markedTiles[_tileCounter].transform, 1000000));
                        _stopFlashing = true;
                        _markedTiles[_tapLimit].transform.GetComponent<SpriteRenderer>().material = SpriteDefault;
                        _markedTiles[_tapLimit].transform.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    else
                    {
                        // Once _stopFlashing is set, taps start no new flash; the block above
                        // restores the key tile's look instead.
                        if (!_stopFlashing)
                        {
                            _markedTiles[_tileCounter].transform.GetComponent<SpriteRenderer>().material = SpriteDefault;
                            _markedTiles[_tileCounter].transform.GetComponent<SpriteRenderer>().color = Color.white;
                            _flashingCoroutine = StartCoroutine(Flash(_markedTiles[_tileCounter + 1].transform, 1000000));
                        }
                    }


                    if (TappedTile.Type == GridGenerator.TileType.Key)
                        StartCoroutine(Guide.Instance.ChangeTo("The Cross can purify Souls", 50, 1.5f, 0));

                    _tileCounter++;
                }
                break;
            case 2:
                if (PlayerTapped)
                {

                    Debug.Log(_tileCounter);
                    // The counter also starts at 1 in stage two, so TurningRight turns false from
                    // the second tap on, or on a key tile.
                    if (_tileCounter > 1 || TappedTile.Type == GridGenerator.TileType.Key)
                    {
                        Debug.Log("tile at " + _tileCounter);
                        TurningRight = false;
                    }

                    // A tap on one of the skull tiles shows a warning, and a tap on the key tile
                    // starts a timed message.
                    if (_markedTiles.Contains(TappedTile))
                        Guide.Instance.PermaChangeTo("Tapping these turn souls into ghosts, don't do that", 50);
                    if (TappedTile.Type == GridGenerator.TileType.Key)
                        StartCoroutine(Guide.Instance.ChangeTo("Now you must do it ... alone", 50, 0.8f, 0));
                    
                    _tileCounter++;    //Count how many tiles have been tapped
                    PlayerTapped = false;
                }
                break;
        }
    }
}
