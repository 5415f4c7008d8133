/// <summary>
/// Holds one card's index, name, value and suit, where suit uses the TYPE_ constants, plus x/y
/// atlas coordinates; WIDTH and HEIGHT are fixed at 60 by 90.
/// </summary>
public class Card
{
	public const int TYPE_CLUB = 0;
	public const int TYPE_DIAMOND = 1;
	public const int TYPE_HEART = 2;
	public const int TYPE_SPADE = 3;
	public const int WIDTH = 60;
	public const int HEIGHT = 90;
	public int index;
	public string name;
	public int type;
	public int value;
	public int xPos;
	public int yPos;
	public bool isSet;

	public Card (int indexInput, string nameInput, int valueInput, int typeInput, int xPosAttlas, int yPosAttlas)
	{
		index = indexInput;
		name = nameInput;
		value = valueInput;
		type = typeInput;
		xPos = xPosAttlas;
		yPos = yPosAttlas;
	}
}
