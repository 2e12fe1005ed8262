/*
 * Turns a single-finger touch into a raycast against the board, then reveals the hit tile by
 * shaking it and placing a key, skull, number or arrow piece on it. Each reveal also triggers
 * sounds, blood particles and glow, the mask face animation and inactivity timers on the social
 * component. A key or bomb ends the round through the ApplicationManager on the GameManager
 * object. Awake caches components and spawns a random ghost, and Start either enables the tutorial
 * or opens a starting tile itself. Running coroutines are kept in fields so each effect can be
 * stopped before it is restarted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Linq;
using Assets.Scripts;


public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Written in Update for each new touch and passed straight to CheckTile.
    /// </summary>
    private Vector3 _viewportPosition; //Normalized position of touch
    private Vector3 _touchedPoint;
    public GameObject Grid;
    private GridGenerator _gridMang;
    private GameObject _appMang;
    private SoundManager _sound;
    /// <summary>
    /// Handle of the random scare-sound coroutine, so the next tap, or a bomb reveal, can stop it
    /// before another starts.
    /// </summary>
    private Coroutine _ghostSoundCoroutine;
    private Coroutine _breatheSound;
    private GhostFX _ghost;
    public GameObject BoardBlood;
    private BoardBloodEffect _boardBlood;
    private Coroutine _bloodGlowCoroutine;
    private MaskAnimManager _maskAnim;
    private SocialPlatformManager _social;
    /// <summary>
    /// Timers running on the social component; a new tap restarts both, and a bomb reveal stops
    /// both.
    /// </summary>
    private Coroutine tapCoroutine;
    private Coroutine tap7Coroutine;

    [HideInInspector]
    public bool tapAt7;
    private Tutorial _tuts;

    void Awake()
    {
        _appMang = GameObject.FindGameObjectWithTag("GameManager");
        _sound = SoundManager.Instance;
        var random = new System.Random();
        // Next(2) returns 0 or 1, so the prefab loaded is Ghost0 or Ghost1, and the same index is
        // handed to the ghost.
        var index = random.Next(2);
        GameObject ghost = Instantiate(Resources.Load("Prefabs/Ghosts/Ghost" + index)) as GameObject;
        _ghost = ghost.GetComponent<GhostFX>();
        _ghost.GhostIndex = index;

        _social = _appMang.GetComponent<SocialPlatformManager>();
        _gridMang = Grid.GetComponent<GridGenerator>();
        _boardBlood = BoardBlood.GetComponent<BoardBloodEffect>();
        _maskAnim = GetComponent<MaskAnimManager>();
        _tuts = GetComponent<Tutorial>();
    }
    void Start()
    {
        BoardBlood.transform.GetChild(1).GetComponent<SkeletonAnimation>().enabled = true;
        // With no "tutored" key the tutorial runs and the player picks the first tile; otherwise a
        // starting tile is opened here.
        if (!PlayerPrefs.HasKey("tutored"))
            _tuts.enabled = true;
        else
            FlipFurthestArrow();
    }

    void Update()
    {
        // Only a lone finger in its Began phase counts, so a held or dragged touch fires once and
        // multi-touch is ignored.
        if (Input.touchCount == 1)
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                _viewportPosition = Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position);
                CheckTile(_viewportPosition);
            }
    }

    private void CheckTile(Vector3 viewportPos)
    {
        var ray = Camera.main.ViewportPointToRay(viewportPos);
        RaycastHit hit;
        // Revealed tiles have their collider disabled or destroyed, so the ray cannot hit the same
        // tile twice.
        if (Physics.Raycast(ray, out hit))
        {
            // Sound, particles and glow run for every hit, the mask face included.
            if (GameOptions.Instance.SoundOn())
                HandleTileTouchedSounds();
            StartCoroutine(HandleBloodParticles(hit.transform.position));
            HandleBloodGlowEffect();
            if (hit.collider.transform.name != "BloodyFace")
            {
                StartCoroutine(NextUnder(hit.collider.transform));
                StartCoroutine(HandlePlayService());
                // The tutorial receives the tapped tile and a flag.
                if (_tuts.enabled)
                {
                    _tuts.TappedTile = hit.transform.GetComponent<TileManager>();
                    _tuts.PlayerTapped = true;
                }
            }
            else
            {
                StartCoroutine(_maskAnim.ResetAnim());
            }
        }
    }

    public IEnumerator NextUnder(Transform tile)
    {

        // The collider goes off before the shake, so touches during the shake frames cannot start
        // a second reveal. Flipped makes ShowAllTile skip the tile later.
        tile.GetComponent<BoxCollider>().enabled = false;
        tile.GetComponent<TileManager>().Flipped = true;
        yield return StartCoroutine(Shake(tile));
        StartCoroutine(Show(tile, true, false));
    }

    /// <summary>
    /// allowInput true is a real player reveal with game consequences. false, used by ShowAllTile,
    /// only places the piece, at 25% alpha when fade is set.
    /// </summary>
    public IEnumerator Show(Transform tile, bool allowInput, bool fade)
    {
        var tileMang = tile.GetComponent<TileManager>();
        switch (tileMang.Type)
        {
            // The key tile is the winning tile; plain None tiles fall to the default branch.
            case GridGenerator.TileType.Key:
                AddTo(tile, "cross", 0, fade);
                // Plays the found sound, strips all colliders, marks the ghost's win, fades the
                // theme over 1.5 s and waits for the board lift before setting the normal face.
                if (allowInput)
                {
                    if (GameOptions.Instance.SoundOn())
                        _sound.PlaySoundFor(SoundData.KeyFound);
                    DisableTiles();
                    _ghost.PlayerWin = true;
                    yield return StartCoroutine(SoundManager.Instance.FadeOutSound(1.5f,SoundData.IngameTheme));
                    yield return StartCoroutine(Grid.GetComponent<BoardEffect>().LiftBoard());
                    if (_gridMang != null)
                        StartCoroutine(_maskAnim.ChangeAnimTo(0));
                }

                if (allowInput)
                {
                    // The tutorial stage is advanced before NextLevel runs.
                    if (_tuts.enabled)
                        _appMang.GetComponent<ApplicationManager>().TutorialStage += 1;
                    _appMang.GetComponent<ApplicationManager>().NextLevel();
                }

                break;

            case GridGenerator.TileType.Bomb:
                if (allowInput)
                {
                    // Keeps the best round count: with 3 stored, 5 rounds writes 5 and 2 rounds
                    // leaves 3; with no key stored, the current count is written.
                    if (PlayerPrefs.HasKey("MaxLvl"))
                    {
                        if (_appMang.GetComponent<ApplicationManager>().RoundsPlayed() > PlayerPrefs.GetInt("MaxLvl"))
                        {
                            PlayerPrefs.SetInt("MaxLvl", _appMang.GetComponent<ApplicationManager>().RoundsPlayed());
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("MaxLvl", _appMang.GetComponent<ApplicationManager>().RoundsPlayed());
                    }
                }
                AddTo(tile, "skull", 0, fade);
                // Runs for every bomb shown, including bombs that ShowAllTile reveals.
                Record.Instance.StopRecording();
                if (allowInput)
                {
                    // In the tutorial, a bomb skips the end-of-round path; only the tap timers are
                    // stopped.
                    if (!_tuts.enabled)
                    {
                        if (_ghostSoundCoroutine != null)
                            StopCoroutine(_ghostSoundCoroutine);
                        // Disabling this component stops Update, so no further touches are read.
                        enabled = false;
                        if (GameOptions.Instance.ScareOn())
                        {
                            yield return StartCoroutine(_ghost.Activate());
                            ShowAllTile();
                        }
                        else
                        {
                            DisableTiles();
                            _appMang.GetComponent<ApplicationManager>().ShowAds();
                            ShowAllTile();
                        }
                        // Highlights the fatal bomb with the tutorial's highlighter.
                        StartCoroutine(_tuts.Hightlight(tile, 1000000, 0.5f));
                    }
                    if (tap7Coroutine != null)
                        StopCoroutine(tap7Coroutine);
                    if (tapCoroutine != null)
                        StopCoroutine(tapCoroutine);
                }
                break;
            default:
                // 1 or 2 nearby bombs bring the surprise face and 3 or more the angry one: for
                // example, 2 gives ChangeAnimTo(1) and 4 gives ChangeAnimTo(2).
                if (tileMang.SurroundingBombs > 0)
                {
                    AddTo(tile, "number", tileMang.SurroundingBombs, fade);
                    if (allowInput)
                    {
                        if (GameOptions.Instance.SoundOn())
                        {
                            if (_breatheSound != null)
                                StopCoroutine(_breatheSound);
                            // Stops any breathing already playing, so a new count replaces it.
                            _breatheSound = StartCoroutine(_sound.PlayBreathing(tileMang.SurroundingBombs));
                        }
                        if (_gridMang != null)
                            StartCoroutine(tileMang.SurroundingBombs < 3 ? _maskAnim.ChangeAnimTo(1) : _maskAnim.ChangeAnimTo(2));
                    }
                }
                else
                {
                    // A tile with no bombs around it shows an arrow turned by its ArrowRotation.
                    AddTo(tile, "arrow", tileMang.ArrowRotation, fade);
                    if (allowInput)
                        if (_gridMang != null)
                            StartCoroutine(_maskAnim.ChangeAnimTo(0));
                }
                break;
        }
    }

    /// <summary>
    /// spriteName picks the prefab, and any unrecognised name falls to the skull. numData is the
    /// digit in the number prefab's name (3 loads "NumberTile3") or the arrow's z rotation in
    /// degrees.
    /// </summary>
    public void AddTo(Transform tile, string spriteName, float numData, bool fade)
    {
        GameObject go = null;
        switch (spriteName)
        {
            case "number":
                go = Instantiate(Resources.Load("Prefabs/BoardPieces/NumberTile" + numData)) as GameObject;
                go.transform.position = tile.position;
                if (fade)
                    go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.25f);
                break;

            case "arrow":
                go = Instantiate(Resources.Load("Prefabs/BoardPieces/Arrow")) as GameObject;
                go.transform.position = tile.position;
                // While the tutorial is turning right, the arrow is forced to -90 degrees whatever
                // numData says.
                if (_tuts.enabled)
                {
                    if (_tuts.TurningRight)
                    {
                        Debug.Log("turning right " + _tuts.TurningRight);
                        go.transform.rotation = Quaternion.Euler(0, 0, -90);
                    }
                    else
                        go.transform.rotation = Quaternion.Euler(0, 0, numData);
                }
                else
                    go.transform.rotation = Quaternion.Euler(0, 0, numData);

                // Only numbers and arrows take the faded alpha.
                if (fade)
                    go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.25f);
                break;
            case "cross":
                go = Instantiate(Resources.Load("Prefabs/BoardPieces/Key")) as GameObject;
                go.transform.position = tile.position;
                break;
            default:
                go = Instantiate(Resources.Load("Prefabs/BoardPieces/Skull")) as GameObject;
                go.transform.position = tile.position;
                break;
        }
        // Parenting makes the piece a child of Grid, counted in the childCount that DisableTiles
        // and DisableTileExcept walk.
        if (go != null)
            go.transform.parent = Grid.transform;
    }

    #region Animations
    /// <summary>
    /// After 0.01 s, jitters the tile for four frames by up to 0.07 units each, then restores the
    /// start position so it does not drift.
    /// </summary>
    IEnumerator Shake(Transform tile)
    {
        var shaked = 0;
        var initPos = tile.position;
        yield return new WaitForSeconds(0.01f);
        while (shaked < 4)
        {
            tile.position += (UnityEngine.Random.insideUnitSphere * 0.07f);
            shaked++;
            yield return null;
        }

        tile.position = initPos;
    }
    #endregion

    /// <summary>
    /// Walks the first ReturnGridSize children of Grid, fading in every tile not yet flipped, then
    /// switches to the surprise face and flashback and hands the round count to Record.EndGame.
    /// </summary>
    private void ShowAllTile()
    {
        for (int i = 0; i < Grid.GetComponent<GridGenerator>().ReturnGridSize(); i++)
        {
            var child = Grid.transform.GetChild(i);
            if (!child.GetComponent<TileManager>().Flipped)
                StartCoroutine(Show(child, false, true));
        }
        StartCoroutine(_maskAnim.ChangeAnimTo(1));
        _appMang.GetComponent<ApplicationManager>().ShowingFlashback = true;
        _appMang.GetComponent<ApplicationManager>().GetFader().ShowFlashback(true);

        int roundsPlayed = _appMang.GetComponent<ApplicationManager>().RoundsPlayed();
        Record.Instance.EndGame(roundsPlayed);

    }

    private void DisableTiles()
    {
        for (int i = 0; i < Grid.transform.childCount; i++)
            Destroy(Grid.transform.GetChild(i).GetComponent<BoxCollider>());
    }

    /// <summary>
    /// Candidates are plain tiles with no surrounding bombs. A tile replaces the best only if both
    /// its X and Y distances to the key are at least the best's.
    /// </summary>
    public void FlipFurthestArrow()
    {
        var yDistance = 0;
        var xdistance = 0;
        Transform furthestTile = null;
        for (int i = 0; i < _gridMang.ReturnGridSize(); i++)
        {
            var child = Grid.transform.GetChild(i);
            var data = child.GetComponent<TileManager>();
            if (data.Type == GridGenerator.TileType.None && data.SurroundingBombs == 0)
            {
                var currentX = Mathf.Abs(Grid.GetComponent<GridGenerator>().GetKey().XCoord - data.XCoord);
                var currentY = Mathf.Abs(Grid.GetComponent<GridGenerator>().GetKey().YCoord - data.YCoord);

                // Example: with the key at (0,0), tile (3,1) becomes best, then (1,4) is rejected
                // because 1 < 3.
                if (currentX >= xdistance && currentY >= yDistance)
                {
                    furthestTile = child;
                    xdistance = currentX;
                    yDistance = currentY;
                }
            }
        }//search thr board for the arrow farthest from key
        // A best distance sum under 5, such as (2,2), opens a bomb start instead. With no
        // candidates the sum stays 0, which also takes this path.
        if (xdistance + yDistance<5)
        {
            FlipFurthestBombs();
            return;
        }
        if (furthestTile != null)
        {
            StartCoroutine(StartGame(furthestTile, true));
        }
    }

    /// <summary>
    /// Applies the same both-axes rule to bomb tiles and starts the game from the chosen bomb
    /// without flipping it.
    /// </summary>
    private void FlipFurthestBombs()
    {
        var yDistance = 0;
        var xdistance = 0;
        Transform furthestTile = null;
        for (int i = 0; i < _gridMang.ReturnGridSize(); i++)
        {
            var child = Grid.transform.GetChild(i);
            var data = child.GetComponent<TileManager>();
            if (data.Type == GridGenerator.TileType.Bomb)
            {
                var currentX = Mathf.Abs(Grid.GetComponent<GridGenerator>().GetKey().XCoord - data.XCoord);
                var currentY = Mathf.Abs(Grid.GetComponent<GridGenerator>().GetKey().YCoord - data.YCoord);

                if (currentX >= xdistance && currentY >= yDistance)
                {
                    furthestTile = child;
                    xdistance = currentX;
                    yDistance = currentY;
                }
            }
        }//search thr board for the bomb farthest from key
        if (furthestTile != null)
        {
            StartCoroutine(StartGame(furthestTile, false));
        }
    }

    private void HandleBloodGlowEffect()
    {
        if (_bloodGlowCoroutine != null)
            StopCoroutine(_bloodGlowCoroutine);
        // Restarting rather than stacking keeps a single glow running from taps.
        _bloodGlowCoroutine = StartCoroutine(_boardBlood.BloodGlow(2.2f, 4.8f));
    }

    private IEnumerator HandleBloodParticles(Vector3 hitPosition)
    {
        var bloodSplat = Instantiate(Resources.Load("Prefabs/Bloodsplat")) as GameObject;
        // The splat sits 5 units lower in z than the hit tile.
        bloodSplat.transform.position = new Vector3(hitPosition.x, hitPosition.y, hitPosition.z - 5f);
        // Polls once per frame until the particle system stops, then destroys the splat.
        while (!bloodSplat.GetComponent<ParticleSystem>().isStopped)
            yield return null;
        Destroy(bloodSplat);
    }

    private void HandleTileTouchedSounds()
    {
        _sound.PlaySoundFor(SoundData.BloodSeed);
        if (_ghostSoundCoroutine != null)
            StopCoroutine(_ghostSoundCoroutine);
        _ghostSoundCoroutine = StartCoroutine(_sound.RandomScareSound());
    }

    /// <summary>
    /// Restarts the inactivity timer at once. After 0.5 s it clears tapAt7 and restarts the
    /// 7-second counter.
    /// </summary>
    private IEnumerator HandlePlayService()
    {
        if (tapCoroutine != null)
            StopCoroutine(tapCoroutine);
        tapCoroutine = StartCoroutine(_social.CountInactiveTime());

        yield return new WaitForSeconds(0.5f);
        tapAt7 = false;
        if (tap7Coroutine != null)
            StopCoroutine(tap7Coroutine);
        tap7Coroutine = StartCoroutine(_social.Count7Seconds());
    }

    /// <summary>
    /// Tiles not in the list lose their collider, and every tile, listed ones included, turns grey.
    /// Children without a TileManager, such as placed pieces, are skipped.
    /// </summary>
    public void DisableTileExcept(List<TileManager> tiles)
    {
        for (int i = 0; i < Grid.transform.childCount; i++)
        {
            var child = Grid.transform.GetChild(i).GetComponent<TileManager>();
            if (child != null)
            {
                if (!tiles.Contains(child))
                    Destroy(Grid.transform.GetChild(i).GetComponent<BoxCollider>());
                child.transform.GetComponent<SpriteRenderer>().color = Color.grey;
            }
        }
    }

    public IEnumerator StartGame(Transform tileToFlip, bool arrow)
    {
        // The arrow start reveals the tile through NextUnder; the bomb start leaves the bomb
        // hidden and opens up to two of its neighbours.
        if (arrow)
        {
            StartCoroutine(NextUnder(tileToFlip));
            tileToFlip.GetComponent<TileManager>().Flipped = true;
            _maskAnim.StartArrowMask();
        }
        else
        {
            OpenTwoNumber(tileToFlip);
            _maskAnim.StartBombMask();
        }

        // After 0.7 s, scare sounds start if sound is on, and the blood object's sorting order
        // changes.
        yield return new WaitForSeconds(0.7f);
        if (GameOptions.Instance.SoundOn())
            _ghostSoundCoroutine = StartCoroutine(_sound.RandomScareSound());
        _boardBlood.transform.GetChild(1).GetComponent<SpineAnimationBehaviour>().changeSortingOrder(1);
    }

    /// <summary>
    /// Reveals at most two plain (None) tiles within one step, diagonals included, of the given
    /// bomb, in grid order.
    /// </summary>
    private void OpenTwoNumber(Transform skullTile)
    {
        var data = skullTile.GetComponent<TileManager>();
        var count = 0;
        const int limit = 2;
        for (int i = 0; i < _gridMang.ReturnGridSize(); i++)
        {
            var currentTile = Grid.transform.GetChild(i).GetComponent<TileManager>();
            if (currentTile.Type == GridGenerator.TileType.None)
            {
                // At most one step away on each axis: a bomb at (2,2) admits (1,1) through (3,3).
                // Each reveal goes through NextUnder, so it takes a full reveal with input.
                if ((Math.Abs(currentTile.XCoord - data.XCoord) <= 1) && (Math.Abs(currentTile.YCoord - data.YCoord) <= 1))
                    if (count < limit)
                    {
                        StartCoroutine(NextUnder(currentTile.transform));
                        count++;
                    }
            }
        }
    }

    public ApplicationManager ReturnAppMang()
    {
        // The component is looked up on each call.
        return _appMang.GetComponent<ApplicationManager>();
    }

}
