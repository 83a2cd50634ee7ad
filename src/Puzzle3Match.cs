/*
 * Runs a match-three puzzle on a 6×6 grid. Initialize fills the grid with random colors that form
 * no run of three. After that, each Update waits while any block falls, then removes runs and
 * drops and refills the columns, and reads a drag only when nothing was removed. A drag swaps a
 * block with its neighbour and is undone unless it makes a run. The grid array and each block's x
 * and y must name the same cell; Swap and FallBlocks update both together.
 */
using UnityEngine;

/// <summary>
/// クレジット画面の隠し3マッチパズル
/// ブロックを隣と入れ替えて、同じ色が3つ以上並んだら消える。空いた所には上のブロックが落ちてくる。
/// </summary>
public class Puzzle3Match : MonoBehaviour
{
	public enum GameType
	{
		Match,
	}

	const int Width = 6;
	const int Height = 6;
	const int MaxColors = 5;
	const float BlockSize = 72.0f;
	const float BlockScale = 0.5f;

	/// <summary>
	/// ゲーム中か（ブロックの演出・表示に使う）
	/// </summary>
	public static bool IsStartGame { get; private set; }

	/// <summary>
	/// フィールド上端（これより上のブロックは表示しない）
	/// </summary>
	public static float FieldTop { get { return Height * BlockSize / 2.0f; } }

	[SerializeField]
	private UIAtlas atlas;

	private Block3Match[,] field = new Block3Match[Width, Height];

	private Block3Match dragBlock;
	private Vector3 dragStart;

	public void Initialize(GameType type)
	{
		// The flag is static, so every instance shares it; OnDestroy clears it.
		IsStartGame = true;
		dragBlock = null;

		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				// Initialize may be called again, so blocks left from a previous game are
				// destroyed first.
				if (field[x, y] != null)
				{
					Destroy(field[x, y].gameObject);
				}
				field[x, y] = null;
			}
		}

		// Block3Match is given the atlas, this transform and the color count before any
		// CreateBlock call.
		Block3Match.InitBlock(atlas, transform, MaxColors);

		// 最初から揃っていないように色を決める
		for (int y = 0; y < Height; y++)
		{
			for (int x = 0; x < Width; x++)
			{
				int color;
				do
				{
					color = Random.Range(0, MaxColors);
				}
				// Cells fill row by row from the bottom, so the two cells to the left and the two
				// below already exist. A color that would complete three with them is drawn again:
				// with color 3 at x=0 and x=1, color 3 is rejected at x=2.
				while ((x >= 2 && field[x - 1, y].color == color && field[x - 2, y].color == color)
					|| (y >= 2 && field[x, y - 1].color == color && field[x, y - 2].color == color));

				// New blocks get offsetY 6*72 = 432, one full field height, the same kind of shift
				// FallBlocks adds for dropped blocks.
				field[x, y] = CreateBlock(x, y, color, Height * BlockSize);
			}
		}
	}

	private Block3Match CreateBlock(int x, int y, int color, float offsetY)
	{
		return Block3Match.CreateBlock(x, y, color, BaseX(x), BaseY(y), 0, offsetY, BlockScale);
	}

	private float BaseX(int x)
	{
		// Centers the grid on the origin: x=0 gives (0-2.5)*72 = -180, and x=5 gives 180.
		return (x - (Width - 1) / 2.0f) * BlockSize;
	}

	private float BaseY(int y)
	{
		return (y - (Height - 1) / 2.0f) * BlockSize;
	}

	void Update()
	{
		if (!IsStartGame)
		{
			return;
		}

		// 落下中は待つ
		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				if (field[x, y] != null && field[x, y].isFall)
				{
					return;
				}
			}
		}

		// Runs are resolved before any input is read, so cascades after a refill clear once
		// falling stops and before the next drag.
		if (DeleteMatches())
		{
			FallBlocks();
			return;
		}

		UpdateDrag();
	}

	/// <summary>
	/// 縦横に3つ以上並んだブロックを消す
	/// </summary>
	private bool DeleteMatches()
	{
		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				// Runs longer than three are covered by overlapping triples: a run at x=0..3 is
				// marked from x=0 and from x=1. All marking happens before any removal, so a block
				// in both a row and a column run is removed once.
				MarkLine(x, y, 1, 0);
				MarkLine(x, y, 0, 1);
			}
		}

		bool deleted = false;
		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				if (field[x, y].isDelete)
				{
					field[x, y].isDead = true;
					field[x, y] = null;
					deleted = true;
				}
			}
		}
		return deleted;
	}

	private void MarkLine(int x, int y, int dx, int dy)
	{
		if (IsLine(x, y, dx, dy))
		{
			for (int i = 0; i < 3; i++)
			{
				field[x + dx * i, y + dy * i].isDelete = true;
			}
		}
	}

	/// <summary>
	/// (x,y)から dx,dy 方向に同じ色が3つ並んでいるか
	/// </summary>
	private bool IsLine(int x, int y, int dx, int dy)
	{
		// dx and dy are only 0 or 1 here, so only the far end is bounds-checked: x=4 with dx=1
		// gives 6 ≥ Width, which returns false.
		if (x + dx * 2 >= Width || y + dy * 2 >= Height)
		{
			return false;
		}
		int color = field[x, y].color;
		return field[x + dx, y + dy].color == color && field[x + dx * 2, y + dy * 2].color == color;
	}

	/// <summary>
	/// 空いた所へ上のブロックを落とし、上から新しいブロックを補充する
	/// </summary>
	private void FallBlocks()
	{
		for (int x = 0; x < Width; x++)
		{
			// Each column is compacted downward, and bottom is the next free cell. With blocks at
			// y=0,3,4,5, the blocks at 3, 4 and 5 move to 1, 2 and 3, each with offsetY +144. Then
			// two new blocks at y=4 and 5 also get 2*72 = 144.
			int bottom = 0;
			for (int y = 0; y < Height; y++)
			{
				Block3Match b = field[x, y];
				if (b == null)
				{
					continue;
				}
				if (y != bottom)
				{
					field[x, bottom] = b;
					field[x, y] = null;
					b.y = bottom;
					b.SetBase(BaseX(x), BaseY(bottom));
					b.offsetY += (y - bottom) * BlockSize;
					b.isFall = true;
				}
				bottom++;
			}

			int empty = Height - bottom;
			for (int y = bottom; y < Height; y++)
			{
				field[x, y] = CreateBlock(x, y, Random.Range(0, MaxColors), empty * BlockSize);
			}
		}
	}

	/// <summary>
	/// ドラッグで隣のブロックと入れ替える（揃わなければ元に戻す）
	/// </summary>
	private void UpdateDrag()
	{
		Camera cam = UICamera.mainCamera;
		if (cam == null)
		{
			return;
		}
		Vector3 pos = transform.InverseTransformPoint(cam.ScreenToWorldPoint(Input.mousePosition));

		if (Input.GetMouseButtonDown(0))
		{
			// This is the inverse of BaseX and BaseY, rounded to the nearest cell: pos.x = -150
			// gives -2.08+2.5 = 0.42, which is cell 0.
			int x = Mathf.RoundToInt(pos.x / BlockSize + (Width - 1) / 2.0f);
			int y = Mathf.RoundToInt(pos.y / BlockSize + (Height - 1) / 2.0f);
			dragBlock = (x >= 0 && x < Width && y >= 0 && y < Height) ? field[x, y] : null;
			dragStart = pos;
			return;
		}
		if (dragBlock == null)
		{
			return;
		}

		Vector3 delta = pos - dragStart;
		int dx = 0;
		int dy = 0;
		// The larger axis sets the direction. A tie goes vertical, and the shown offset is clamped
		// to one cell (±72).
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
		{
			dx = delta.x > 0 ? 1 : -1;
			dragBlock.SetDrag(Mathf.Clamp(delta.x, -BlockSize, BlockSize), 0);
		}
		else
		{
			dy = delta.y > 0 ? 1 : -1;
			dragBlock.SetDrag(0, Mathf.Clamp(delta.y, -BlockSize, BlockSize));
		}

		// While the button is held, only the offset is shown; the swap is decided on release.
		if (Input.GetMouseButton(0))
		{
			return;
		}

		// 離した：半マス以上動かしていたら入れ替え
		Block3Match a = dragBlock;
		dragBlock = null;
		a.SetDrag(0, 0);
		int tx = a.x + dx;
		int ty = a.y + dy;
		// A swap needs at least half a cell (36) of drag and a neighbour inside the grid.
		if (delta.magnitude < BlockSize / 2.0f || tx < 0 || tx >= Width || ty < 0 || ty >= Height)
		{
			return;
		}
		Block3Match b = field[tx, ty];
		Swap(a, b);
		// This code runs only after DeleteMatches found no run, so any run found here comes from
		// this swap. A kept swap's run is removed on the next Update.
		if (!HasMatch())
		{
			Swap(a, b);
		}
	}

	/// <summary>
	/// Calling Swap twice with the same pair restores both cells and positions.
	/// </summary>
	private void Swap(Block3Match a, Block3Match b)
	{
		int ax = a.x;
		int ay = a.y;
		a.x = b.x;
		a.y = b.y;
		b.x = ax;
		b.y = ay;
		field[a.x, a.y] = a;
		field[b.x, b.y] = b;
		a.SetBase(BaseX(a.x), BaseY(a.y));
		b.SetBase(BaseX(b.x), BaseY(b.y));
	}

	private bool HasMatch()
	{
		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				if (IsLine(x, y, 1, 0) || IsLine(x, y, 0, 1))
				{
					return true;
				}
			}
		}
		return false;
	}

	void OnDestroy()
	{
		IsStartGame = false;
	}
}
