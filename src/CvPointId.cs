/// <summary>
/// Holds integer IDs as public static, non-readonly fields that any code can reassign. The values
/// do not follow field order throughout (magicStone_i4 is 1380, magicStone_i5 is 1379), so they
/// must be read by name rather than computed from a neighbour.
/// </summary>
public class CvPointId {
	//魔心の欠片
	public static int magicStone_i1 = 1375;
	public static int magicStone_i2 = 1376;
	public static int magicStone_i3 = 1377;
	public static int magicStone_i4 = 1380;
	public static int magicStone_i5 = 1379;
	public static int magicStone_i6 = 1381;

	//魔法石(アバター)
	public static int magicStone_a1 = 1382;
	public static int magicStone_a2 = 1383;
	public static int magicStone_a3 = 1384;
	public static int magicStone_a4 = 1385;
	public static int magicStone_a5 = 1386;
	public static int magicStone_a6 = 1387;

	//魔法石(島)
	public static int magicStone1 = 1388;
	public static int magicStone2 = 1389;
	public static int magicStone3 = 1390;
	public static int magicStone4 = 1391;
	public static int magicStone5 = 1392;
	public static int magicStone6 = 1393;

	public static int loginPoint = 1426;
}
