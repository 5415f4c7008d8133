/// <summary>
/// Plain data pairing a chip id with its value and a maxBet amount.
/// </summary>
public class Chip
{
	public int id;
	public long value;
	public long maxBet;

	public Chip (int idInput, long valueInput, long maxBetInput)
	{
		id = idInput;
		value = valueInput;
		maxBet = maxBetInput;
	}
}
