using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the board as the Grid's first children, row 0 at the top: child index = YCoord * Columns +
/// XCoord. While the tutorial runs the board is fixed by the tutorial stage.
/// </summary>
public class GridGenerator : MonoBehaviour {

	public enum TileType
	{
		None,
		Bomb,
		Key
	};

	private const int Columns = 5;
	private const int Rows = 7;
	private List<TileManager> _tiles;
	private TileManager _key;

	void Awake ()
	{
		var appMang = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<ApplicationManager> ();
		_tiles = new List<TileManager> ();
		for (int y = 0; y < Rows; y++)
			for (int x = 0; x < Columns; x++)
			{
				var tile = (Instantiate (Resources.Load ("Prefabs/BoardPieces/Tile")) as GameObject).GetComponent<TileManager> ();
				tile.transform.parent = transform;
				tile.transform.localPosition = new Vector3 (x - (Columns - 1) / 2.0f, (Rows - 1) / 2.0f - y, 0);
				tile.XCoord = x;
				tile.YCoord = y;
				_tiles.Add (tile);
			}

		var tutored = PlayerPrefs.HasKey ("tutored");
		if (!tutored && appMang.TutorialStage == 1)
			PlaceKey (12);
		else if (!tutored && appMang.TutorialStage == 2)
		{
			_tiles[10].Type = _tiles[14].Type = _tiles[16].Type = TileType.Bomb;
			PlaceKey (24);
		}
		else
			PlaceRandom (3 + appMang.RoundsPlayed ());

		foreach (var tile in _tiles)
		{
			tile.SurroundingBombs = _tiles.FindAll (t => t.Type == TileType.Bomb && t != tile
				&& Mathf.Abs (t.XCoord - tile.XCoord) <= 1 && Mathf.Abs (t.YCoord - tile.YCoord) <= 1).Count;
			// Rows grow downwards, so the key is up when its YCoord is smaller.
			if (tile.SurroundingBombs == 0)
				tile.ArrowRotation = Mathf.Atan2 (tile.XCoord - _key.XCoord, tile.YCoord - _key.YCoord) * Mathf.Rad2Deg;
		}
	}

	private void PlaceKey (int index)
	{
		_key = _tiles[index];
		_key.Type = TileType.Key;
	}

	/// <summary>
	/// One key and at most a third of the board in bombs, never on the key.
	/// </summary>
	private void PlaceRandom (int bombs)
	{
		PlaceKey (Random.Range (0, _tiles.Count));
		var free = _tiles.FindAll (t => t != _key);
		for (int a = 0; a < Mathf.Min (bombs, _tiles.Count / 3); a++)
		{
			var index = Random.Range (0, free.Count);
			free[index].Type = TileType.Bomb;
			free.RemoveAt (index);
		}
	}

	public int ReturnGridSize ()
	{
		return _tiles.Count;
	}

	public TileManager GetKey ()
	{
		return _key;
	}
}
