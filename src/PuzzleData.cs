/// <summary>
/// Plain data holder for board dimensions, a best move count and four byte-array board layouts.
/// </summary>
public class PuzzleData
{
	public int width;
	public int height;
	public int bestMovesCount;
	public byte[] boardMask;
	public byte[] boardIni;
	public byte[] boardFinal;
	public byte[] boardSolution;
}
