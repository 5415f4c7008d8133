/*
 * Holds a 52-card deck as a shuffled order of card ids and rates a set of its cards as a poker
 * hand. ShuffleCard permutes suffledIndex, which maps deck positions to ids in listCard.
 * CalculateCurrentCard (any positions) or CalculateCards (two positions plus positions 0 to 4)
 * copies the chosen ids into toCompare and their positions into indexComparison. It then sets
 * cardResult through CheckOneType, CheckAKind and ValidateStraight, and calls the matching Check
 * method, which fills sortedResult with the deck positions of the cards forming the hand. Those
 * Check methods read the shared arrays, so they only make sense straight after the Calculate call
 * that set them. The Get methods turn a deck position or a result code into a texture, a name or a
 * label.
 */
using UnityEngine;

[System.Serializable]
public class ListCard 
{
	/// <summary>
	/// Hand codes, strongest first: a smaller value is a better hand. CalculateCurrentCard and
	/// CalculateCards rely on this order when they compare cardResult against RESULT_FULLHOUSE, so
	/// the constants must stay in rising order.
	/// </summary>
	public const int RESULT_ROYALFLUSH=0;
	public const int RESULT_STRAIGHTFLUSH=RESULT_ROYALFLUSH+1;
	public const int RESULT_4OFAKIND=RESULT_STRAIGHTFLUSH+1;
	public const int RESULT_FULLHOUSE=RESULT_4OFAKIND+1;
	public const int RESULT_FLUSH=RESULT_FULLHOUSE+1;
	public const int RESULT_STRAIGHT=RESULT_FLUSH+1;
	public const int RESULT_3OFAKIND=RESULT_STRAIGHT+1;
	public const int RESULT_DUALPAIRS=RESULT_3OFAKIND+1;
	public const int RESULT_PAIRS=RESULT_DUALPAIRS+1;
	public const int RESULT_HIGHCARD=RESULT_PAIRS+1;
	
	/// <summary>
	/// Set by every constructor call, so it refers to the most recently created instance.
	/// </summary>
	public static ListCard self;
	public static Texture2D cards;
	/// <summary>
	/// Indexed by card id; the constructor stores each card at the index equal to the id it passes
	/// in.
	/// </summary>
	public Card[] listCard;
	/// <summary>
	/// Maps a deck position to a card id. It starts as the identity 0 to 51, and ShuffleCard only
	/// swaps entries, so it stays a permutation in which each id appears once.
	/// </summary>
	public int[] suffledIndex;
	/// <summary>
	/// Card ids under evaluation, in the same order as indexComparison, so toCompare[k] is the card
	/// at deck position indexComparison[k]. The one-argument Check methods rely on this pairing to
	/// turn ids back into positions.
	/// </summary>
	int[] toCompare;
	/// <summary>
	/// Deck positions of the cards forming the last evaluated hand. Its length and layout depend on
	/// cardResult and on which Calculate method ran, and slots a Check method could not fill hold
	/// -1.
	/// </summary>
	public int[] sortedResult;
	/// <summary>
	/// Deck positions of the cards under evaluation, in the order the caller gave them.
	/// </summary>
	int[] indexComparison;
	/// <summary>
	/// One of the RESULT_ codes, set by the last Calculate call.
	/// </summary>
	public int cardResult;
	/// <summary>
	/// Builds the card table and sets the deck to id order. No shuffle happens here, so ShuffleCard
	/// must run before dealing if a random order is wanted.
	/// </summary>
	public ListCard()
	{
		self=this;
		
		suffledIndex=new int[52];
		for(int i=0;i<suffledIndex.Length;i++)
		{
			suffledIndex[i]=i;
		}
		
		listCard=new Card[52];
		
		// Ids run suit by suit: club 0 to 12, diamond 13 to 25, heart 26 to 38, spade 39 to 51.
		// Within a suit they run from the two up to the ace, so id%13 is the rank index (0 two, 8
		// ten, 12 ace) and id/13 equals the type argument. Every rank and suit test in this class
		// depends on this layout.
		listCard[0]=new Card(0,"2 club",2,0,512,118);
		listCard[1]=new Card(1,"3 club",3,0,470,118);
		listCard[2]=new Card(2,"4 club",4,0,427,118);
		listCard[3]=new Card(3,"5 club",5,0,384,118);
		listCard[4]=new Card(4,"6 club",6,0,341,118);
		listCard[5]=new Card(5,"7 club",7,0,299,118);
		listCard[6]=new Card(6,"8 club",8,0,256,118);
		listCard[7]=new Card(7,"9 club",9,0,214,118);
		listCard[8]=new Card(8,"10 club",10,0,171,118);
		listCard[9]=new Card(9,"Jack club",11,0,128,118);
		listCard[10]=new Card(10,"Queen club",12,0,85,118);
		listCard[11]=new Card(11,"King club",13,0,43,118);
		listCard[12]=new Card(12,"As club",14,0,0,118);

		listCard[13]=new Card(13,"2 diamond",2,1,512,178);
		listCard[14]=new Card(14,"3 diamond",3,1,470,178);
		listCard[15]=new Card(15,"4 diamond",4,1,427,178);
		listCard[16]=new Card(16,"5 diamond",5,1,384,178);
		listCard[17]=new Card(17,"6 diamond",6,1,341,178);
		listCard[18]=new Card(18,"7 diamond",7,1,299,178);
		listCard[19]=new Card(19,"8 diamond",8,1,256,178);
		listCard[20]=new Card(20,"9 diamond",9,1,214,178);
		listCard[21]=new Card(21,"10 diamond",10,1,171,178);
		listCard[22]=new Card(22,"Jack diamond",11,1,128,178);
		listCard[23]=new Card(23,"Queen diamond",12,1,85,178);
		listCard[24]=new Card(24,"King diamond",13,1,43,178);
		listCard[25]=new Card(25,"As diamond",14,1,0,178);

		listCard[26]=new Card(26,"2 heart",2,2,512,238);
		listCard[27]=new Card(27,"3 heart",3,2,470,238);
		listCard[28]=new Card(28,"4 heart",4,2,427,238);
		listCard[29]=new Card(29,"5 heart",5,2,384,238);
		listCard[30]=new Card(30,"6 heart",6,2,341,238);
		listCard[31]=new Card(31,"7 heart",7,2,299,238);
		listCard[32]=new Card(32,"8 heart",8,2,256,238);
		listCard[33]=new Card(33,"9 heart",9,2,214,238);
		listCard[34]=new Card(34,"10 heart",10,2,171,238);
		listCard[35]=new Card(35,"Jack heart",11,2,128,238);
		listCard[36]=new Card(36,"Queen heart",12,2,85,238);
		listCard[37]=new Card(37,"King heart",13,2,43,238);
		listCard[38]=new Card(38,"As heart",14,2,0,238);

		listCard[39]=new Card(39,"2 spade",2,3,512,298);
		listCard[40]=new Card(40,"3 spade",3,3,470,298);
		listCard[41]=new Card(41,"4 spade",4,3,427,298);
		listCard[42]=new Card(42,"5 spade",5,3,384,298);
		listCard[43]=new Card(43,"6 spade",6,3,341,298);
		listCard[44]=new Card(44,"7 spade",7,3,299,298);
		listCard[45]=new Card(45,"8 spade",8,3,256,298);
		listCard[46]=new Card(46,"9 spade",9,3,214,298);
		listCard[47]=new Card(47,"10 spade",10,3,171,298);
		listCard[48]=new Card(48,"Jack spade",11,3,128,298);
		listCard[49]=new Card(49,"Queen spade",12,3,85,298);
		listCard[50]=new Card(50,"King spade",13,3,43,298);
		listCard[51]=new Card(51,"As spade",14,3,0,298);
	}

	/// <summary>
	/// Swaps every position with a random one from itself to 51 (Random.Range excludes the upper
	/// bound for ints), so every order is equally likely. Each card stays in the deck exactly once.
	/// </summary>
	public void ShuffleCard()
	{
		int temp,rand;
		for(int i=0;i<52;i++)
		{
			rand=Random.Range(i,52);
			temp=suffledIndex[i];
			suffledIndex[i]=suffledIndex[rand];
			suffledIndex[rand]=temp;
		}
	}

	/// <summary>
	/// Rates the cards at the given deck positions. The array may have any length but must not be
	/// empty, since CheckAKind reads its first slot. sortedResult then holds positions for the
	/// hand: 5 for a royal flush, straight flush, full house, flush or straight; 4 for four of a
	/// kind or two pairs; 3 for three of a kind; 2 for a pair; 1 for a high card.
	/// </summary>
	public void CalculateCurrentCard(int[] indexComparisonInput)
	{
		// Copies the input, so later changes to the caller's array do not alter the stored
		// positions.
		indexComparison=new int[indexComparisonInput.Length];
		toCompare=new int[indexComparison.Length];

		for(int i=0;i<indexComparison.Length;i++)
		{
			indexComparison[i]=indexComparisonInput[i];
			toCompare[i]=suffledIndex[indexComparison[i]];// Buat nampung index yg disediakan di static array (komparasi index blm urut)
		}

		// Stays as the result when no suit reaches five, no rank repeats and no straight is found.
		cardResult=RESULT_HIGHCARD;
		// A suit with five or more cards settles the hand here. With at most seven cards, such a
		// suit leaves too few other cards for four of a kind (5+3 needed) or a full house (5+2+1
		// needed), so the rank groups can be skipped.
		int[] oneType=CheckOneType();
		if(oneType!=null)
		{
			// Royal is tested before straight flush because every royal flush also passes
			// IsStraightFlush.
			if(IsRoyalFlush(oneType))
			{
				cardResult=RESULT_ROYALFLUSH;
			}
			else if(IsStraightFlush(oneType))
			{
				cardResult=RESULT_STRAIGHTFLUSH;
			}
			else
			{
				cardResult=RESULT_FLUSH;
			}
		}
		else
		{
			// Leaves cardResult at RESULT_HIGHCARD when no rank repeats.
			CheckAKind();
			// Only results weaker than a straight can be upgraded: three of a kind, two pairs, one
			// pair or high card (6 to 9). Four of a kind and a full house (2 and 3) already
			// outrank a straight.
			if(cardResult>RESULT_FULLHOUSE)
			{
				ValidateStraight();
			}
		}

		// Each case calls the Check method that lays out sortedResult for that hand. Each one
		// reads toCompare and indexComparison as they were just set.
		switch(cardResult)
		{
		case RESULT_ROYALFLUSH:
			sortedResult=CheckRoyalFlush();
			break;
		case RESULT_STRAIGHTFLUSH:
			sortedResult=CheckStraightFlush();
			break;
		case RESULT_4OFAKIND:
			sortedResult=Check4OfAKind();
			break;
		case RESULT_FULLHOUSE:
			sortedResult=CheckFullHouse();
			break;
		case RESULT_FLUSH:
			sortedResult=CheckFlush();
			break;
		case RESULT_STRAIGHT:
			sortedResult=CheckStraight();
			break;
		case RESULT_3OFAKIND:
			sortedResult=CheckThreeOfAKind();
			break;
		case RESULT_DUALPAIRS:
			sortedResult=CheckDualPairs();
			break;
		case RESULT_PAIRS:
			sortedResult=CheckPairs();
			break;
		case RESULT_HIGHCARD:
			sortedResult=CheckHighCard();
			break;
		}
	}

	/// <summary>
	/// Rates the seven cards at card0Input, card1Input and deck positions 0 to 4. The two inputs
	/// are expected to differ from each other and from 0 to 4. A repeated position puts the same
	/// card in twice, and it then counts as a pair with itself. Here every hand yields five
	/// positions in sortedResult: the hand's cards first, then kickers.
	/// </summary>
	public void CalculateCards(int card0Input,int card1Input)
	{
		// The order matters. The two-argument Check methods rebuild the ids from suffledIndex in
		// this same order and use the slot number to read indexComparison.
		indexComparison=new int[]
		{
			card0Input,card1Input,
			0,1,2,3,4
		};
		toCompare=new int[]
		{
			suffledIndex[card0Input],suffledIndex[card1Input],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};

		cardResult=RESULT_HIGHCARD;
		int[] oneType=CheckOneType();
		if(oneType!=null)
		{
			if(IsRoyalFlush(oneType))
			{
				cardResult=RESULT_ROYALFLUSH;
			}
			else if(IsStraightFlush(oneType))
			{
				cardResult=RESULT_STRAIGHTFLUSH;
			}
			else
			{
				cardResult=RESULT_FLUSH;
			}
		}
		else
		{
			CheckAKind();
			if(cardResult>RESULT_FULLHOUSE)
			{
				ValidateStraight();
			}
		}

		// The two-argument variants take the same inputs, because they rebuild their own copies of
		// the seven ids instead of reading toCompare.
		switch(cardResult)
		{
		case RESULT_ROYALFLUSH:
			sortedResult=CheckRoyalFlush(card0Input, card1Input);
			break;
		case RESULT_STRAIGHTFLUSH:
			sortedResult=CheckStraightFlush(card0Input, card1Input);
			break;
		case RESULT_4OFAKIND:
			sortedResult=Check4OfAKind(card0Input, card1Input);
			break;
		case RESULT_FULLHOUSE:
			sortedResult=CheckFullHouse(card0Input, card1Input);
			break;
		case RESULT_FLUSH:
			sortedResult=CheckFlush(card0Input, card1Input);
			break;
		case RESULT_STRAIGHT:
			sortedResult=CheckStraight(card0Input, card1Input);
			break;
		case RESULT_3OFAKIND:
			sortedResult=CheckThreeOfAKind(card0Input, card1Input);
			break;
		case RESULT_DUALPAIRS:
			sortedResult=CheckDualPairs(card0Input, card1Input);
			break;
		case RESULT_PAIRS:
			sortedResult=CheckPairs(card0Input, card1Input);
			break;
		case RESULT_HIGHCARD:
			sortedResult=CheckHighCard(card0Input, card1Input);
			break;
		}
	}

	/// <summary>
	/// Sets cardResult to RESULT_STRAIGHT when five consecutive ranks are present, counting the ace
	/// as low for A-2-3-4-5. Otherwise cardResult is left as it was.
	/// </summary>
	void ValidateStraight()
	{
		int temp;
		int[] toCompareClone=new int[toCompare.Length];

		for(int i=0;i<toCompare.Length;i++)
		{
			//toCompareClone[i] min value is 0 and max 12
			toCompareClone[i]=toCompare[i]%13;
		}

		// bubble sort
		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone.Length;j++)
			{
				// Descending by rank, so runs are read from the top and the first run found is the
				// highest.
				if(toCompareClone[i]<toCompareClone[j])
				{
					temp=toCompareClone[i];
					toCompareClone[i]=toCompareClone[j];
					toCompareClone[j]=temp;
				}
			}
		}

		int straightCounter=0;
		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			// A difference of 0 is a repeated rank and neither extends nor breaks the run. For
			// example, ranks 9,8,8,7,6,5 give steps 1,0,1,1,1 and reach four.
			if(toCompareClone[i]-toCompareClone[i+1]==1)
			{
				straightCounter++;
			}
			else if(toCompareClone[i]-toCompareClone[i+1]>1)
			{
				straightCounter=0;
			}

			// Four steps of one cover five consecutive ranks.
			if(straightCounter>=4)
			{
				cardResult=RESULT_STRAIGHT;
				break;
			}
		}

		if(cardResult!=RESULT_STRAIGHT)
		{
			// check for straight ace - 2 - 3 - 4 - 5
			straightCounter=0;
			// An ace-low run needs the ace at the top of the sort and a two at the bottom. The
			// walk then goes upward from the two.
			if(toCompareClone[0]==12 && toCompareClone[toCompareClone.Length-1]==0)
			{
				for(int i=toCompareClone.Length-1;i>=1;i--)
				{
					if(toCompareClone[i-1]-toCompareClone[i]==1)
					{
						straightCounter++;
					}
					else if(toCompareClone[i-1]-toCompareClone[i]>1)
					{
						break;
					}

					// Three steps up from the two reach the five, and the ace already checked
					// completes A-2-3-4-5. Any gap before that ends the search.
					if(straightCounter>=3)
					{
						cardResult=RESULT_STRAIGHT;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sorts a copy by rank and walks the groups of equal rank. It picks four of a kind, full
	/// house, three of a kind, two pairs or one pair, and leaves cardResult unchanged when no rank
	/// repeats, so callers must set RESULT_HIGHCARD first.
	/// </summary>
	void CheckAKind()
	{
		int[] toCompareClone=new int[toCompare.Length];
		for(int i=0;i<toCompare.Length;i++)
		{
			toCompareClone[i]=toCompare[i];
		}
		int temp;
		int value;
		int maxOfAKindResult=0;

		//sorting
		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[i]%13<toCompareClone[j]%13)
				{
					temp=toCompareClone[i];
					toCompareClone[i]=toCompareClone[j];
					toCompareClone[j]=temp;
				}
			}
		}

		// value is the rank of the current group, and sameValueCounter is its size so far.
		value=toCompareClone[0]%13;
		int sameValueCounter=0;
		System.Collections.Generic.List<int> aKindPossibility=new System.Collections.Generic.List<int>();
		for(int i=0;i<toCompareClone.Length;i++)
		{
			if(value==toCompareClone[i]%13)
			{
				sameValueCounter++;

				// for highest value on the same value AND not higher than 1
				if(i==toCompareClone.Length-1 && sameValueCounter>1)
				{
					if(maxOfAKindResult<sameValueCounter)
					{
						maxOfAKindResult=sameValueCounter;
					}
					// A group that runs to the last card never reaches the else branch, so it is
					// counted here under the same rule as below.
					for(int j=i;j>=i-(maxOfAKindResult-1);j--)
					{
						aKindPossibility.Add(toCompareClone[j]);
					}
				}
			}
			else
			{
				// Each finished group of two or more adds as many entries as the largest group
				// seen so far, so the list size shows whether a second group exists. Triple then
				// pair adds 3+3=6, pair then triple 2+3=5, two pairs 2+2=4, a lone triple 3. Only
				// the count is read below.
				if(sameValueCounter>1)
				{
					// keeps the size of the largest group so far
					if(maxOfAKindResult<sameValueCounter)
					{
						maxOfAKindResult=sameValueCounter;
					}
					// store the value
					for(int j=i;j>=i-(maxOfAKindResult-1);j--)
					{
						aKindPossibility.Add(toCompareClone[j]);
					}
				}

				// The card that ended the last group starts the next one, so the counter restarts
				// at 1.
				value=toCompareClone[i]%13;
				sameValueCounter=1;
			}
		}
		// With no repeated rank, maxOfAKindResult stays 0 and matches no case.
		switch(maxOfAKindResult)
		{
		case 4:
			cardResult=RESULT_4OFAKIND;
			break;
		case 3:
			// 5 card still more, than it is not 3 of a kind, it is full house
			if(aKindPossibility.Count>=5)
			{
				cardResult=RESULT_FULLHOUSE;
			}
			else
			{
				cardResult=RESULT_3OFAKIND;
			}
			break;
		case 2:
			// 4 card or more, than it is dual pairs, not pairs
			if(aKindPossibility.Count>=4)
			{
				cardResult=RESULT_DUALPAIRS;
			}
			else
			{
				cardResult=RESULT_PAIRS;
			}
			break;
		}
	}

	/// <summary>
	/// Returns the deck positions of the royal flush's ace, king, queen, jack and ten, in that
	/// order. A descending id sort puts each suit's cards together from the ace down, so the run
	/// takes five adjacent slots with the ace four above the ten. The sort proceeds one slot per
	/// pass inside the scan, so the work stops once the ten is placed.
	/// </summary>
	int[] CheckRoyalFlush()
	{
		int[] toCompareClone=new int[toCompare.Length];
		for(int i=0;i<toCompare.Length;i++)
		{
			toCompareClone[i]=toCompare[i];
		}
		//below is result
		int[] max=new int[5];

		int temp;
		// value 8 == ten ,12 == as
		int counter=0;
		int tenPosition=0;
		int acePosition=0;
		for(int i=0;i<toCompareClone.Length;i++)
		{
			// The inner loop starts at i, which leaves the largest remaining id in slot i after
			// each pass.
			for(int j=i;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[i]<toCompareClone[j])
				{
					temp=toCompareClone[i];
					toCompareClone[i]=toCompareClone[j];
					toCompareClone[j]=temp;
				}
			}
			// The range from the ace down to the ten is copied into max below.
			if(tenPosition==0)
			{
				if(toCompareClone[i]%13==12)// ace
				{
					// Aces of higher suits sort earlier. Each later ace overwrites this, so it
					// ends at the ace directly above the run.
					acePosition=i;
				}
				if(toCompareClone[i]%13==8 && i-acePosition==4)// the ten four cards below the ace, so of its suit
				{
					tenPosition=i;
					break;
				}
			}
		}

		counter=0;
		// Copies the five slots from the ace to the ten.
		for(int i=acePosition;i<=tenPosition;i++)
		{
			max[counter]=toCompareClone[i];//add the highest card to the max result
			counter++;
		}

		// return indexes
		toCompareClone=null;
		// Turns each id back into a deck position. It finds the id's slot in toCompare and reads
		// the same slot of indexComparison; for example, if toCompare[3] is 38, a 38 here becomes
		// indexComparison[3].
		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Does the same search over the seven cards of CalculateCards. toCompareClone2 is sorted for
	/// the search, while toCompareClone keeps the order that matches indexComparison for mapping
	/// back.
	/// </summary>
	int[] CheckRoyalFlush(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		//below is result
		int[] max=new int[5];

		int temp;
		// value 8 == ten ,12 == as
		int counter=0;
		int tenPosition=0;
		int acePosition=0;
		for(int i=0;i<toCompareClone2.Length;i++)
		{
			for(int j=i;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]<toCompareClone2[j])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
			if(tenPosition==0)
			{
				if(toCompareClone2[i]%13==12)// ace
				{
					acePosition=i;
				}
				if(toCompareClone2[i]%13==8 && i-acePosition==4)// the ten four cards below the ace, so of its suit
				{
					tenPosition=i;
					break;
				}
			}
		}

		counter=0;
		for(int i=acePosition;i<=tenPosition;i++)
		{
			max[counter]=toCompareClone2[i];//add the highest card to the max result
			counter++;
		}

		// return indexes
		toCompareClone2=null;
		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(max[i]==toCompareClone[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Collects five cards of the flush suit for a straight flush, in descending card-id order (an
	/// ace-low one has its ace last). The first suit to reach five cards wins.
	/// </summary>
	int[] CheckStraightFlush()
	{
		int[] toCompareClone=new int[toCompare.Length];
		for(int i=0;i<toCompare.Length;i++)
		{
			toCompareClone[i]=toCompare[i];
		}
		int[] max=new int[5];
		int temp;
		int nCounter,currentType;

		// A descending id sort keeps each suit together, highest rank first.
		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[i]<toCompareClone[j])
				{
					temp=toCompareClone[i];
					toCompareClone[i]=toCompareClone[j];
					toCompareClone[j]=temp;
				}
			}
		}

		int totalSameType;
		for(int i=0;i<toCompareClone.Length;i++)
		{
			totalSameType=0;
			nCounter=0;
			currentType=listCard[toCompareClone[i]].type;
			for(int j=0;j<toCompareClone.Length;j++)
			{
				// Once five cards are kept and their ids span exactly 4, they form a run, and
				// later cards of that suit are skipped.
				if(currentType==listCard[toCompareClone[j]].type && (totalSameType<5 || max[0]-max[4]!=4))
				{
					// With six or seven cards of the suit, the five kept slide down to the highest run.
					if(totalSameType==5)
					{
						System.Array.Copy(max,1,max,0,4);
						totalSameType=4;
					}
					max[totalSameType]=toCompareClone[j];
					totalSameType++;
				}
				else
				{
					nCounter++;
					// With seven cards, a third card outside the suit means the suit holds fewer
					// than five, so it is dropped.
					if(nCounter>2)
					{
						break;
					}
				}
			}
			if(totalSameType>=5)
			{
				// No run of five left: the ace-low one, five to two with the ace last.
				if(max[0]-max[4]!=4)
				{
					System.Array.Copy(max,1,max,0,4);
					// Dropping the top card and adding 12 to the two's id gives the ace of the
					// same suit; for example, the spade two 39 becomes the spade ace 51. The run
					// then reads five, four, three, two, ace, and IsStraightFlush has already
					// confirmed that ace is present.
					max[4]+=12;
				}
				break;
			}
		}
		toCompareClone=null;

		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Does the same as CheckStraightFlush over the CalculateCards seven, mapping back through the
	/// unsorted toCompareClone.
	/// </summary>
	int[] CheckStraightFlush(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] max=new int[5];
		int temp;
		int nCounter,currentType;

		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]<toCompareClone2[j])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
		}

		int totalSameType;
		for(int i=0;i<toCompareClone2.Length;i++)
		{
			totalSameType=0;
			nCounter=0;
			currentType=listCard[toCompareClone2[i]].type;
			for(int j=0;j<toCompareClone2.Length;j++)
			{
				if(currentType==listCard[toCompareClone2[j]].type && (totalSameType<5 || max[0]-max[4]!=4))
				{
					// With six or seven cards of the suit, the five kept slide down to the highest run.
					if(totalSameType==5)
					{
						System.Array.Copy(max,1,max,0,4);
						totalSameType=4;
					}
					max[totalSameType]=toCompareClone2[j];
					totalSameType++;
				}
				else
				{
					nCounter++;
					if(nCounter>2)
					{
						break;
					}
				}
			}
			if(totalSameType>=5)
			{
				// No run of five left: the ace-low one, five to two with the ace last.
				if(max[0]-max[4]!=4)
				{
					System.Array.Copy(max,1,max,0,4);
					max[4]+=12;
				}
				break;
			}
		}
		toCompareClone2=null;

		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(max[i]==toCompareClone[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Returns five deck positions, the three of a kind and then the pair, by walking the rank
	/// groups from the highest rank down. currentTwoValue holds the first two cards of the current
	/// group. The first group to reach three fills max[0..2]. A later group of three, or a group of
	/// exactly two, becomes the pair when its rank beats the one in max[3..4].
	/// </summary>
	int[] CheckFullHouse()
	{
		int[] toCompareClone=new int[toCompare.Length];
		for(int i=0;i<toCompare.Length;i++)
		{
			toCompareClone[i]=toCompare[i];
		}
		
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int temp;
		int value;
		int threeValueCounter=0;
		int[] currentTwoValue=new int[]{-1,-1};

		//sorting
		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[i]%13<toCompareClone[j]%13)
				{
					temp=toCompareClone[i];
					toCompareClone[i]=toCompareClone[j];
					toCompareClone[j]=temp;
				}
			}
		}

		// value tracks the current group's rank and threeValueCounter its size.
		value=toCompareClone[0]%13;
		for(int i=0;i<toCompareClone.Length;i++)
		{
			if(value==toCompareClone[i]%13)
			{
				threeValueCounter++;
				
				if(threeValueCounter==3)
				{
					if(max[0]==-1)
					{
						max[0]=currentTwoValue[0];
						max[1]=currentTwoValue[1];
						max[2]=toCompareClone[i];
					}
					else
					{
						if(max[0]%13<toCompareClone[i]%13)
						{
							// move current max index to highest value
							if(max[3]==-1)
							{
								max[3]=max[0];
								max[4]=max[1];
							}
							else
							{
								if(max[3]%13<max[0]%13)
								{
									max[3]=max[0];
									max[4]=max[1];
								}
							}
	
							// set new highest three pairs
							max[0]=currentTwoValue[0];
							max[1]=currentTwoValue[1];
							max[2]=toCompareClone[i];
						}
						// store to current two pairs index
						else
						{
							if(max[3]==-1)
							{
								max[3]=currentTwoValue[0];
								max[4]=currentTwoValue[1];
							}
							else
							{
								if(max[3]%13<currentTwoValue[0]%13)
								{
									max[3]=currentTwoValue[0];
									max[4]=currentTwoValue[1];
								}
							}
						}
					}
				}
				else if(threeValueCounter==2)
				{
					// A group of two that ends at the last card never reaches the else branch, so
					// it is offered as the pair here.
					currentTwoValue[1]=toCompareClone[i];
					//for higher than 1 and on the same value
					if(i==toCompareClone.Length-1)
					{
						//check if higher pair
						if(max[3]==-1)
						{
							max[3]=currentTwoValue[0];
							max[4]=toCompareClone[i];
						}
						else
						{
							if(max[3]%13<toCompareClone[i]%13)
							{
								max[3]=currentTwoValue[0];
								max[4]=toCompareClone[i];
							}
						}
					}
				}
				else if(threeValueCounter==1)
				{
					currentTwoValue[0]=toCompareClone[i];
				}
			}
			else
			{
				// last pairs
				if(threeValueCounter==2)
				{
					//check if higher pair
					if(max[3]%13<currentTwoValue[0]%13)
					{
						// Also reached while max[3] is still -1: in C#, -1%13 is -1, which is
						// below every rank, so the first pair always takes the slot.
						max[3]=currentTwoValue[0];
						max[4]=currentTwoValue[1];
					}
				}
				
				// The card that broke the group starts the next one, so the counter restarts at 1.
				threeValueCounter=1;
				value=toCompareClone[i]%13;
				currentTwoValue[0]=toCompareClone[i];
				currentTwoValue[1]=-1;
			}
		}

		// return indexes
		for(int i=0;i<max.Length;i++)
		{
			// Slots still -1 match no id and stay -1.
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Does the same walk over the seven cards of CalculateCards. Ties in rank are sorted higher id
	/// first, so each group lists its cards from spade down to club.
	/// </summary>
	int[] CheckFullHouse(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int temp;
		int value;
		int threeValueCounter=0;
		int[] currentTwoValue=new int[]{-1,-1,-1};

		//sorting
		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]%13<toCompareClone2[j]%13)
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
				else if(toCompareClone2[i]%13==toCompareClone2[j]%13 && toCompareClone2[i]<toCompareClone2[j])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
		}

		value=toCompareClone2[0]%13;
		for(int i=0;i<toCompareClone2.Length;i++)
		{
			if(value==toCompareClone2[i]%13)
			{
				threeValueCounter++;
				
				if(threeValueCounter==3)
				{
					if(max[0]==-1)
					{
						max[0]=currentTwoValue[0];
						max[1]=currentTwoValue[1];
						max[2]=toCompareClone2[i];
					}
					else
					{
						if(max[0]%13<toCompareClone2[i]%13)
						{
							// move current max index to highest value
							if(max[3]==-1)
							{
								max[3]=max[0];
								max[4]=max[1];
							}
							else
							{
								if(max[3]%13<max[0]%13)
								{
									max[3]=max[0];
									max[4]=max[1];
								}
							}
							
							// set new highest three pairs
							max[0]=currentTwoValue[0];
							max[1]=currentTwoValue[1];
							max[2]=toCompareClone2[i];
						}
						// store to current two pairs index
						else
						{
							if(max[3]==-1)
							{
								max[3]=currentTwoValue[0];
								max[4]=currentTwoValue[1];
							}
							else
							{
								if(max[3]%13<currentTwoValue[0]%13)
								{
									max[3]=currentTwoValue[0];
									max[4]=currentTwoValue[1];
								}
							}
						}
					}
				}
				else if(threeValueCounter==2)
				{
					currentTwoValue[1]=toCompareClone2[i];
					//for higher than 1 and on the same value
					if(i==toCompareClone2.Length-1)
					{
						//check if higher pair
						if(max[3]==-1)
						{
							max[3]=currentTwoValue[0];
							max[4]=toCompareClone2[i];
						}
						else
						{
							if(max[3]%13<toCompareClone2[i]%13)
							{
								max[3]=currentTwoValue[0];
								max[4]=toCompareClone2[i];
							}
						}
					}
				}
				else if(threeValueCounter==1)
				{
					currentTwoValue[0]=toCompareClone2[i];
				}
			}
			else
			{
				// last pairs
				if(threeValueCounter==2)
				{
					//check if higher pair
					if(max[3]%13<currentTwoValue[0]%13)
					{
						max[3]=currentTwoValue[0];
						max[4]=currentTwoValue[1];
					}
				}
				
				threeValueCounter=1;
				value=toCompareClone2[i]%13;
				currentTwoValue[0]=toCompareClone2[i];
				currentTwoValue[1]=-1;
			}
		}
		
		// return indexes
		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(max[i]==toCompareClone[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Returns the deck positions of the five highest cards of the flush suit, highest first. Since
	/// the id is suit*13 plus rank, a descending id sort lays each suit out as one block from the
	/// ace down. The first five cards of the suit, starting from its top card, are therefore its
	/// best five.
	/// </summary>
	int[] CheckFlush()
	{
		int[] toCompareClone=new int[toCompare.Length];
		for(int i=0;i<toCompare.Length;i++)
		{
			toCompareClone[i]=toCompare[i];
		}
		int[] max=new int[5];
		int temp;
		int nCounter,currentType;

		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[i]<toCompareClone[j])
				{
					temp=toCompareClone[i];
					toCompareClone[i]=toCompareClone[j];
					toCompareClone[j]=temp;
				}
			}
		}

		int totalSameType;
		for(int i=0;i<toCompareClone.Length;i++)
		{
			totalSameType=0;
			nCounter=0;
			currentType=listCard[toCompareClone[i]].type;
			// Starts at i, because the first card of the flush suit in the sort is its highest.
			for(int j=i;j<toCompareClone.Length;j++)
			{
				if(currentType==listCard[toCompareClone[j]].type)
				{
					max[totalSameType]=toCompareClone[j];
					totalSameType++;
					if(totalSameType==5)
					{
						break;
					}
				}
				else
				{
					nCounter++;
					// With seven cards, a third card of another suit means this suit has fewer
					// than five, so this start is abandoned.
					if(nCounter>2)
					{
						break;
					}
				}
			}
			if(totalSameType>=5)
			{
				break;
			}
		}
		toCompareClone=null;

		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Does the same as CheckFlush over the CalculateCards seven, mapping back through the unsorted
	/// toCompareClone.
	/// </summary>
	int[] CheckFlush(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int temp;
		int nCounter,currentType;

		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]<toCompareClone2[j])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
		}

		int totalSameType;
		for(int i=0;i<toCompareClone2.Length;i++)
		{
			totalSameType=0;
			nCounter=0;
			currentType=listCard[toCompareClone2[i]].type;
			for(int j=i;j<toCompareClone2.Length;j++)
			{
				if(currentType==listCard[toCompareClone2[j]].type)
				{
					max[totalSameType]=toCompareClone2[j];
					totalSameType++;
					if(totalSameType==5)
					{
						break;
					}
				}
				else
				{
					nCounter++;
					if(nCounter>2)
					{
						break;
					}
				}
			}
			if(totalSameType>=5)
			{
				break;
			}
		}
		toCompareClone2=null;

		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(max[i]==toCompareClone[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Returns the five deck positions of the highest straight, from its top card down. An ace-low
	/// straight comes out as five, four, three, two, ace. The sort uses rank only, so among equal
	/// ranks either card may be chosen.
	/// </summary>
	int[] CheckStraight()
	{
		int[] toCompareClone=new int[toCompare.Length];
		for(int i=0;i<toCompare.Length;i++)
		{
			toCompareClone[i]=toCompare[i];
		}

		int[] max=new int[5];
		int temp;
		int counter=0;
		//sorting high to low
		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[i]%13<toCompareClone[j]%13)
				{
					temp=toCompareClone[i];
					toCompareClone[i]=toCompareClone[j];
					toCompareClone[j]=temp;
				}
			}
		}

		bool straight=false;
		for(int i=0;i<toCompareClone.Length-1;i++)
		{
			// Each step of one stores the upper card, a repeated rank is passed over, and a gap
			// restarts at slot 0. Ranks 10,9,9,8,7,6 store 10, the second 9, 8 and 7, then the 6
			// below.
			if((toCompareClone[i]%13-toCompareClone[i+1]%13)==1)
			{
				max[counter]=toCompareClone[i];
				counter++;
			}
			else if((toCompareClone[i]%13-toCompareClone[i+1]%13)>1)
			{
				counter=0;
			}
			
			if(counter>=4)
			{
				// counter is 4 here, so the lower card of the last step fills the fifth slot.
				max[counter]=toCompareClone[i+1];
				straight=true;
				break;
			}
		}

		// don't forget to check straigh A 2 3 4 5
		if(!straight)
		{
			// Fills from slot 3 downward, starting at the two.
			counter=3;
			if(toCompareClone[0]%13==12 && toCompareClone[toCompareClone.Length-1]%13==0)
			{
				for(int i=toCompareClone.Length-1;i>=1;i--)
				{
					// Rank indexes 12,10,3,2,1,0 (ace, queen, five, four, three, two) store the
					// two in slot 3, the three in slot 2 and the four in slot 1, then the five in
					// slot 0.
					if((toCompareClone[i-1]%13-toCompareClone[i]%13)==1)
					{
						max[counter]=toCompareClone[i];
						counter--;
					}
					else if((toCompareClone[i-1]%13-toCompareClone[i]%13)>1)
					{
						counter=0;
						break;
					}

					if(counter==0)
					{
						max[counter]=toCompareClone[i-1];
						break;
					}
				}
				// In this branch the ace is the top card of the sort, and it takes the last slot.
				max[4]=toCompareClone[0];
			}
		}

		toCompareClone=null;

		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Does the same as CheckStraight over the CalculateCards seven, with -1 in any slot left
	/// unfilled. counter rises by one per step, so the test for equality with 4 stops at the same
	/// point.
	/// </summary>
	int[] CheckStraight(int card0,int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int temp;
		int counter=0;
		//sorting high to low
		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(int j=i+1;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]%13<toCompareClone2[j]%13)
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
		}

		bool straight=false;
		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			if((toCompareClone2[i]%13-toCompareClone2[i+1]%13)==1)
			{
				max[counter]=toCompareClone2[i];
				counter++;
			}
			else if((toCompareClone2[i]%13-toCompareClone2[i+1]%13)>1)
			{
				counter=0;
			}
			
			if(counter==4)
			{
				max[counter]=toCompareClone2[i+1];
				straight=true;
				break;
			}
		}

		// don't forget to check straigh A 2 3 4 5
		if(!straight)
		{
			counter=3;
			if(toCompareClone2[0]%13==12 && toCompareClone2[toCompareClone2.Length-1]%13==0)
			{
				for(int i=toCompareClone2.Length-1;i>=1;i--)
				{
					if((toCompareClone2[i-1]%13-toCompareClone2[i]%13)==1)
					{
						max[counter]=toCompareClone2[i];
						counter--;
					}
					else if((toCompareClone2[i-1]%13-toCompareClone2[i]%13)>1)
					{
						counter=0;
						break;
					}

					if(counter==0)
					{
						max[counter]=toCompareClone2[i-1];
						break;
					}
				}
				max[4]=toCompareClone2[0];
			}
		}

		toCompareClone2=null;

		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(max[i]==toCompareClone[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Returns two deck positions: the first two cards in toCompare order that share a rank, higher
	/// id first. Under RESULT_PAIRS only one rank repeats, so the first match is the pair.
	/// </summary>
	int[] CheckPairs()
	{
		int[] max=new int[]{-1,-1};
		int value,counter;

		for(int i=0;i<toCompare.Length;i++)
		{
			counter=0;
			value=toCompare[i]%13;
			for(int j=0;j<toCompare.Length;j++)
			{
				if(toCompare[j]%13==value)
				{
					max[counter]=toCompare[j];
					counter++;
					if(counter==2)
					{
						break;
					}
				}
			}
			if(counter==2)
			{
				// force to sort descending
				if(max[0]<max[1])
				{
					value=max[0];
					max[0]=max[1];
					max[1]=value;
				}
				break;
			}
		}
		// return index array value
		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}

		return max;
	}

	/// <summary>
	/// Returns five positions: the pair, higher suit first, then the three best other cards by
	/// rank, with ties going to the higher id.
	/// </summary>
	int[] CheckPairs(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int value,counter;
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int j,temp;
		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(j=i+1;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]%13<toCompareClone2[j]%13)
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
				else if(toCompareClone2[i]%13==toCompareClone2[j]%13 && toCompareClone2[i]<toCompareClone2[j])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
		}

		for(int i=0;i<toCompareClone2.Length;i++)
		{
			counter=0;
			// Ids 0 to 12 are already their own rank, so both branches give id%13.
			if(toCompareClone2[i]<=12)
			{
				value=toCompareClone2[i];
			}
			else
			{
				value=toCompareClone2[i]%13;
			}
			for(j=0;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[j]%13==value)
				{
					max[counter]=toCompareClone2[j];
					counter++;
					if(counter==2)
					{
						break;
					}
				}
			}
			if(counter==2)
			{
				break;
			}
		}

		bool alreadyChecked;
		// Slots 2 to 4 take the first three cards in sorted order that are not in the pair, which
		// are the best kickers.
		int current=2;
		for(int i=0;i<toCompareClone2.Length;i++)
		{
			alreadyChecked=false;
			if(toCompareClone2[i]==max[0] || toCompareClone2[i]==max[1])
			{
				alreadyChecked=true;
			}
			
			if(!alreadyChecked)
			{
				max[current]=toCompareClone2[i];
				current++;
				if(current==5)
				{
					break;
				}
			}
		}

		// return index array value, compare and return original index
		for(int i=0;i<max.Length;i++)
		{
			for(int k=0;k<toCompareClone.Length;k++)
			{
				if(max[i]==toCompareClone[k])
				{
					max[i]=indexComparison[k];
					break;
				}
			}
		}
		return max;
	}

	/// <summary>
	/// Returns four deck positions, the higher pair first. Each card searches forward for a second
	/// card of its rank. The first pair found fills max[0..1] and the next pair of another rank
	/// fills max[2..3]. With three pairs, a further pair replaces whichever stored pair is lower,
	/// if it beats that pair.
	/// </summary>
	int[] CheckDualPairs()
	{
		int[] max=new int[]{-1,-1,-1,-1};
		int[] maxTemp=new int[2];
		int value;

		int counter;
		for(int i=0;i<toCompare.Length;i++)
		{
			counter=0;
			value=toCompare[i]%13;
			// Starting at i finds the pair from its first card. From its second card, the forward
			// search meets only one card of that rank.
			for(int j=i;j<toCompare.Length;j++)
			{
				if(toCompare[j]%13==value)
				{
					maxTemp[counter]=toCompare[j];
					counter++;
					if(counter==2)
					{
						break;
					}
				}
			}
			if(counter==2)
			{
				if(max[0]==-1)
				{
					for(int j=0;j<maxTemp.Length;j++)
					{
						max[j]=maxTemp[j];
					}
				}
				else
				{
					if(max[2]==-1)
					{
						if(max[0]%13!=maxTemp[0]%13)
						{
							for(int j=0;j<maxTemp.Length;j++)
							{
								max[j+2]=maxTemp[j];
							}
						}
					}
					else
					{
						// A rank already stored is skipped, so finding a pair again does not fill
						// both slots with it.
						if(maxTemp[0]%13!=max[0]%13 && maxTemp[0]%13!=max[2]%13)
						{
							// check if which is higher pairs
							if(max[0]%13<max[2]%13)
							{
								// For example, with pairs of 3 and 7 stored and then a king pair,
								// the 3 is the lower pair and ranks below the king, so the king
								// replaces it, leaving king and 7.
								if(max[0]%13<maxTemp[0]%13)
								{
									// replace
									for(int j=0;j<maxTemp.Length;j++)
									{
										max[j]=maxTemp[j];
									}
								}
							}
							else if(max[0]%13>max[2]%13)
							{
								if(max[2]%13<maxTemp[0]%13)
								{
									// max 1 is still valid, replace the second pairs
									for(int j=0;j<maxTemp.Length;j++)
									{
										max[j+2]=maxTemp[j];
									}
								}
							}
						}
					}
				}
			}
		}
		
		// forcing to descending order
		if(max[2]%13>max[0]%13)
		{
			value=max[0];
			max[0]=max[2];
			max[2]=value;
			
			value=max[1];
			max[1]=max[3];
			max[3]=value;
		}
		
		// return indexes
		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		return max;
	}

	/// <summary>
	/// Picks the two pairs the same way over the sorted seven of CalculateCards, then gives slot 4
	/// to the best card not already used, as kicker.
	/// </summary>
	int[] CheckDualPairs(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int[] maxTemp=new int[2];
		int value,counter,j,temp;

		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(j=i+1;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]%13<toCompareClone2[j]%13)
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
				else if(toCompareClone2[i]%13==toCompareClone2[j]%13 && toCompareClone2[i]<toCompareClone2[j])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
		}

		for(int i=0;i<toCompareClone2.Length;i++)
		{
			counter=0;
			value=toCompareClone2[i]%13;
			for(j=i;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[j]%13==value)
				{
					maxTemp[counter]=toCompareClone2[j];
					counter++;
					if(counter==2)
					{
						break;
					}
				}
			}
			if(counter==2)
			{
				if(max[0]==-1)
				{
					for(int k=0;k<maxTemp.Length;k++)
					{
						max[k]=maxTemp[k];
					}
				}
				else
				{
					if(max[2]==-1)
					{
						if(max[0]%13!=maxTemp[0]%13)
						{
							for(int k=0;k<maxTemp.Length;k++)
							{
								max[k+2]=maxTemp[k];
							}
						}
					}
					else
					{
						if(maxTemp[0]%13!=max[0]%13 && maxTemp[0]%13!=max[2]%13)
						{
							// check if which is higher pairs
							if(max[0]%13<max[2]%13)
							{
								if(max[0]%13<maxTemp[0]%13)
								{
									// replace
									for(int k=0;k<maxTemp.Length;k++)
									{
										max[k]=maxTemp[k];
									}
								}
							}
							else if(max[0]%13>max[2]%13)
							{
								if(max[2]%13<maxTemp[0]%13)
								{
									// max 1 is still valid, replace the second pairs
									for(int k=0;k<maxTemp.Length;k++)
									{
										max[k+2]=maxTemp[k];
									}
								}
							}
						}
					}
				}
			}
		}

		// get 5th index (highest other index except above index that is correct);
		for(int i=0;i<toCompareClone2.Length;i++)
		{
			bool correct=false;
			for(int k=0;k<max.Length;k++)
			{
				if(max[k]==toCompareClone2[i])
				{
					correct=true;
					break;
				}
			}
			if(!correct)
			{
				max[4]=toCompareClone2[i];
				break;
			}
		}
		
		// return indexes
		bool found=false;
		// found records whether any chosen card came from card0 or card1. Positions 0 to 4 are the
		// shared five, so a mapped position above 4 can only be one of the two inputs, when they
		// lie outside 0 to 4.
		for(int i=0;i<max.Length;i++)
		{
			for(int k=0;k<toCompareClone.Length;k++)
			{
				if(max[i]==toCompareClone[k])
				{
					max[i]=indexComparison[k];
					if(max[i]>4)
					{
						found=true;
					}
					break;
				}
			}
		}
		
		// When all five chosen cards come from positions 0 to 4, the kicker is replaced by
		// whichever of card0 and card1 has the higher rank, with card0 winning a tie.
		if(!found)
		{
			if(toCompareClone[0]%13<toCompareClone[1]%13)
			{
				max[4]=indexComparison[1];
			}
			else
			{
				max[4]=indexComparison[0];
			}
		}

		return max;
	}

	/// <summary>
	/// Returns the four deck positions of the rank held four times. Each card counts its rank over
	/// all cards. Ranks met earlier overwrite the front of max, but the loop stops at the first
	/// rank with four, so max then holds exactly those cards. No position given twice means no rank
	/// exceeds four, so max cannot overflow.
	/// </summary>
	int[] Check4OfAKind()
	{
		int[] max=new int[4];

		int counter,value;
		for(int i=0;i<toCompare.Length;i++)
		{
			counter=0;
			value=toCompare[i]%13;
			for(int j=0;j<toCompare.Length;j++)
			{
				if(toCompare[j]%13==value)
				{
					max[counter]=toCompare[j];
					counter++;
				}
			}
			if(counter==4)
			{
				break;
			}
		}

		// return index array value
		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max[i]==toCompare[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}

		return max;
	}

	/// <summary>
	/// After the four cards are found, value still holds their rank. Slot 4 takes the best card of
	/// any other rank as kicker, with ties going to the higher id.
	/// </summary>
	int[] Check4OfAKind(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int counter,value=0;
		for(int i=0;i<toCompareClone.Length;i++)
		{
			counter=0;
			value=toCompareClone[i]%13;
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[j]%13==value)
				{
					max[counter]=toCompareClone[j];
					counter++;
				}
			}
			if(counter==4)
			{
				break;
			}
		}
		
		for(int i=0;i<toCompareClone.Length;i++)
		{
			// check for other index to compare
			if(toCompareClone[i]%13!=value)
			{
				if(max[4]==-1)
				{
					max[4]=toCompareClone[i];
				}
				else
				{
					if(max[4]%13<toCompareClone[i]%13)
					{
						max[4]=toCompareClone[i];
					}
					else if(max[4]%13==toCompareClone[i]%13 && max[4]<toCompareClone[i])
					{
						max[4]=toCompareClone[i];
					}
				}
			}
		}
		
		// return indexes
		for(int i=0;i<max.Length;i++)
		{
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(max[i]==toCompareClone[j])
				{
					max[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Returns one deck position, that of the highest-ranked card. Between equal ranks the higher
	/// id, meaning the later suit in club, diamond, heart, spade order, wins: a heart king (37)
	/// beats a club king (11), since both have rank 11 and 37 is larger.
	/// </summary>
	int[] CheckHighCard()
	{
		int index;
		int[] max=new int[1];// store index array value
		// search for the highest card
		index=toCompare[0];
		max[0]=indexComparison[0];
		for(int i=1;i<toCompare.Length;i++)
		{
			if(toCompare[i]%13>index%13)
			{
				index=toCompare[i];
				max[0]=indexComparison[i];
			}
			else if(toCompare[i]%13==index%13 && toCompare[i]>index)
			{
				index=toCompare[i];
				max[0]=indexComparison[i];
			}
		}

		return max;
	}

	/// <summary>
	/// Returns the five best cards by rank, with ties going to the higher id.
	/// </summary>
	int[] CheckHighCard(int card0,int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		
		int[] max=new int[]{-1,-1,-1,-1,-1};
		int j,temp;
		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(j=i+1;j<toCompareClone2.Length;j++)
			{
				if(toCompareClone2[i]%13<toCompareClone2[j]%13)
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
				else if(toCompareClone2[i]%13==toCompareClone2[j]%13 && toCompareClone2[i]<toCompareClone2[j])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[j];
					toCompareClone2[j]=temp;
				}
			}
			// After pass i, slot i holds its final card, so the first five passes give the top
			// five.
			if(i<max.Length)
			{
				max[i]=toCompareClone2[i];
			}
		}
		
		// return indexes
		for(int i=0;i<max.Length;i++)
		{
			for(int k=0;k<toCompareClone.Length;k++)
			{
				if(max[i]==toCompareClone[k])
				{
					max[i]=indexComparison[k];
					break;
				}
			}
		}
		
		return max;
	}

	/// <summary>
	/// Returns the three deck positions of the rank held three times. Each card counts its rank
	/// over all cards into max, and the first count of three is kept in max0. The same three cards
	/// are met once from each member with the same first id, so the inequality test keeps those
	/// repeats from rewriting max0. Under RESULT_3OFAKIND no rank has four, so max, sized 3, is
	/// enough.
	/// </summary>
	int[] CheckThreeOfAKind()
	{
		int[] max=new int[3];
		int[] max0=null;
		int counter,value;
		
		for(int i=0;i<toCompare.Length;i++)
		{
			counter=0;
			// As in CheckPairs, both branches give the rank.
			if(toCompare[i]<=12)
			{
				value=toCompare[i];
			}
			else
			{
				value=toCompare[i]%13;
			}

			for(int j=0;j<toCompare.Length;j++)
			{
				if(toCompare[j]%13==value)
				{
					max[counter]=toCompare[j];
					counter++;
				}
			}
			if(counter==3)
			{
				if(max0==null)
				{
					max0=new int[3];
					for(int j=0;j<max0.Length;j++)
					{
						max0[j]=max[j];
					}
				}
				else
				{
					// avoid same pairs value & check the greatest pairs
					if(max0[0]!=max[0] && max0[0]<max[0])
					{
						for(int j=0;j<max0.Length;j++)
						{
							max0[j]=max[j];
						}
					}
				}
			}
		}
		
		// return indexes
		for(int i=0;i<max0.Length;i++)
		{
			for(int j=0;j<toCompare.Length;j++)
			{
				if(max0[i]==toCompare[j])
				{
					max0[i]=indexComparison[j];
					break;
				}
			}
		}
		
		return max0;
	}

	/// <summary>
	/// Finds the three cards as CheckThreeOfAKind does, using -1 in max0[0] to mean none stored
	/// yet. It then sorts a fresh copy by rank and id and fills slots 3 and 4 with the two best
	/// cards not in the three.
	/// </summary>
	int[] CheckThreeOfAKind(int card0, int card1)
	{
		int[] toCompareClone=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		int[] max=new int[3];
		int[] max0=new int[]{-1,-1,-1,-1,-1};
		int counter,value;

		for(int i=0;i<toCompareClone.Length;i++)
		{
			counter=0;
			if(toCompareClone[i]<=12)
			{
				value=toCompareClone[i];
			}
			else
			{
				value=toCompareClone[i]%13;
			}
			for(int j=0;j<toCompareClone.Length;j++)
			{
				if(toCompareClone[j]%13==value)
				{
					max[counter]=toCompareClone[j];
					counter++;
				}
			}
			if(counter==3)
			{
				if(max0[0]==-1)
				{
					for(int j=0;j<max.Length;j++)
					{
						max0[j]=max[j];
					}
				}
				else
				{
					// avoid same pairs value & check the greatest pairs
					if(max0[0]!=max[0] && max0[0]<max[0])
					{
						for(int j=0;j<max.Length;j++)
						{
							max0[j]=max[j];
						}
					}
				}
			}
		}
		
		int[] toCompareClone2=new int[]
		{
			suffledIndex[card0],suffledIndex[card1],
			suffledIndex[0],suffledIndex[1],suffledIndex[2],suffledIndex[3],suffledIndex[4]
		};
		
		int temp;
		for(int i=0;i<toCompareClone2.Length-1;i++)
		{
			for(int k=i+1;k<toCompareClone2.Length;k++)
			{
				if(toCompareClone2[i]%13<toCompareClone2[k]%13)
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[k];
					toCompareClone2[k]=temp;
				}
				else if(toCompareClone2[i]%13==toCompareClone2[k]%13 && toCompareClone2[i]<toCompareClone2[k])
				{
					temp=toCompareClone2[i];
					toCompareClone2[i]=toCompareClone2[k];
					toCompareClone2[k]=temp;
				}
			}
		}
		
		// get 4,5 index (highest other index except above index that is correct);
		bool alreadyChecked;
		// Slots 0 to 2 already hold the three, so the kickers start at slot 3.
		int current=3;
		for(int i=0;i<toCompareClone2.Length;i++)
		{
			alreadyChecked=false;
			if(toCompareClone2[i]==max0[0] || toCompareClone2[i]==max0[1] || toCompareClone2[i]==max0[2])
			{
				alreadyChecked=true;
			}
			
			if(!alreadyChecked)
			{
				max0[current]=toCompareClone2[i];
				current++;
				if(current==5)
				{
					break;
				}
			}
		}
		
		// return index array value, compare and return original index
		for(int i=0;i<max0.Length;i++)
		{
			for(int j2=0;j2<toCompareClone.Length;j2++)
			{
				if(max0[i]==toCompareClone[j2])
				{
					max0[i]=indexComparison[j2];
					break;
				}
			}
		}
		
		return max0;
	}

	/// <summary>
	/// Gets the flush suit's ids sorted ascending. Within one suit, ids differ exactly as ranks do,
	/// so five cards with a span of 4 are consecutive. The ace-low run is the suit's two to five
	/// (sorted first) with its ace (sorted last).
	/// </summary>
	bool IsStraightFlush(int[] toCompareInput)
	{
		// high flush : 11 10 8 7 5
		// low flush : 10 9 8 7 6
		int high=Mathf.Max(toCompareInput);
		int low=Mathf.Min(toCompareInput);
		if(toCompareInput.Length==5)
		{
			if(high-low==4)
			{
				return true;
			}
		}
		else
		{
			// do loop until remaining just 5 check
			for(int i=0;toCompareInput.Length-i>=5;i++)
			{
				// For example, ascending spade ids 39,40,41,42,43,47 pass on the first window,
				// since 43-39=4.
				if(toCompareInput[i+4]-toCompareInput[i]==4)
				{
					return true;
				}
			}
		}
		// For example, heart two to five are ids 26 to 29 and the heart ace is 38: 29-26=3 and
		// 38%13=12, so that set passes.
		return toCompareInput[toCompareInput.Length-1]%13==12 && toCompareInput[0]%13==0 && toCompareInput[3]-toCompareInput[0]==3;
	}

	/// <summary>
	/// Takes one suit's ids, as CheckOneType returns them. A suit has only five cards of rank ten
	/// or higher, so a count of five means ten through ace are all present.
	/// </summary>
	bool IsRoyalFlush(int[] toCompareInput)
	{
		int contains=0;

		for(int i=0;i<toCompareInput.Length;i++)
		{
			if(IsTenOrHigher(toCompareInput[i]))
			{
				contains++;
			}
		}

		if(contains>=5)
		{
			return true;
		}

		return false;
	}

	bool IsTenOrHigher(int index)
	{
		int value=index%13;
		// id%13 never exceeds 12, so this accepts rank indexes 8 to 12, ten to ace.
		if(value>=8 && value<=13)// ten-jack-queen-king-as
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the ids of the first suit in toCompare that has five or more cards, sorted
	/// ascending, or null if none has. A suit's ids fill the range type*13 to type*13+12; for
	/// example, hearts run from 26 to 38. With at most seven cards, only one suit can reach five.
	/// </summary>
	int[] CheckOneType()
	{
		int min=0;
		int max=12;
		int counter=0;

		System.Collections.Generic.List<int> result=new System.Collections.Generic.List<int>();

		for(int i=0;i<toCompare.Length;i++)
		{
			// The list is rebuilt for each card's suit, so a suit is counted again each time
			// another of its cards comes up.
			result.Clear();
			min=0+(listCard[toCompare[i]].type*13);
			max=12+(listCard[toCompare[i]].type*13);
			for(int j=0;j<toCompare.Length;j++)
			{
				if(toCompare[j]>=min && toCompare[j]<=max)
				{
					result.Add(toCompare[j]);
				}
			}
			if(result.Count>=5)
			{
				// This local hides the sortedResult field, which is not changed here. Ascending
				// order is what the window and ace-low tests in IsStraightFlush expect.
				int[] sortedResult=result.ToArray();
				int temp;
				for(int j=0;j<sortedResult.Length-1;j++)
				{
					for(int k=j+1;k<sortedResult.Length;k++)
					{
						if(sortedResult[j]>sortedResult[k])
						{
							temp=sortedResult[j];
							sortedResult[j]=sortedResult[k];
							sortedResult[k]=temp;
						}
					}
				}
				return sortedResult;
			}
		}
		result=null;

		return null;
	}

	/// <summary>
	/// index is a deck position. The suit is id/13 and the rank id%13, so id 38 (heart ace) loads
	/// Textures/Card/Hearts/12. Resources.Load returns null when no texture of that type is at the
	/// path.
	/// </summary>
	public Texture2D GetCardTexture(int index)
	{
		int suffledKind=0;
		// For ids below 13 the division also gives 0, so both branches agree.
		if(suffledIndex[index]<13)
		{
			suffledKind=0;
		}
		else
		{
			suffledKind=suffledIndex[index]/13;
		}
		int suffledValue=suffledIndex[index]%13;

		string path="Textures/Card/";
		switch(suffledKind)
		{
		case 0:// club
			path+="Clubs";
			break;
		case 1:// diamond
			path+="Diamonds";
			break;
		case 2:// heart
			path+="Hearts";
			break;
		case 3:// spade
			path+="Spades";
			break;
		}
		path=path+"/"+suffledValue;

		return Resources.Load<Texture2D>(path);
	}

	/// <summary>
	/// Works like GetCardTexture but loads from the Card Glow folder.
	/// </summary>
	public Texture2D GetCardGlowTexture(int index)
	{
		int suffledKind=0;
		if(suffledIndex[index]<13)
		{
			suffledKind=0;
		}
		else
		{
			suffledKind=suffledIndex[index]/13;
		}
		int suffledValue=suffledIndex[index]%13;

		string path="Textures/Card Glow/";
		switch(suffledKind)
		{
		case 0:// club
			path+="Clubs";
			break;
		case 1:// diamond
			path+="Diamonds";
			break;
		case 2:// heart
			path+="Hearts";
			break;
		case 3:// spade
			path+="Spades";
			break;
		}
		path=path+"/"+suffledValue;

		return Resources.Load<Texture2D>(path);
	}

	/// <summary>
	/// index is a deck position, not a card id.
	/// </summary>
	public string GetCardName(int index)
	{
		return listCard[suffledIndex[index]].name;
	}

	/// <summary>
	/// Maps a RESULT_ code to its display label; any other value gives an empty string.
	/// </summary>
	public string GetResult(int val)
	{
		switch(val)
		{
		case RESULT_ROYALFLUSH:
			return "Royal Flush";
		case RESULT_STRAIGHTFLUSH:
			return "Straight Flush";
		case RESULT_4OFAKIND:
			return "4 Of A Kind";
		case RESULT_FULLHOUSE:
			return "Full House";
		case RESULT_FLUSH:
			return "Flush";
		case RESULT_STRAIGHT:
			return "Straight";
		case RESULT_3OFAKIND:
			return "3 Of A Kind";
		case RESULT_DUALPAIRS:
			return "Dual Pairs";
		case RESULT_PAIRS:
			return "Pairs";
		case RESULT_HIGHCARD:
			return "High Card";
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the label for the hand stored in cardResult by the last Calculate call.
	/// </summary>
	public string GetResult()
	{
		switch(cardResult)
		{
		case RESULT_ROYALFLUSH:
			return "Royal Flush";
		case RESULT_STRAIGHTFLUSH:
			return "Straight Flush";
		case RESULT_4OFAKIND:
			return "4 Of A Kind";
		case RESULT_FULLHOUSE:
			return "Full House";
		case RESULT_FLUSH:
			return "Flush";
		case RESULT_STRAIGHT:
			return "Straight";
		case RESULT_3OFAKIND:
			return "3 Of A Kind";
		case RESULT_DUALPAIRS:
			return "Dual Pairs";
		case RESULT_PAIRS:
			return "Pairs";
		case RESULT_HIGHCARD:
			return "High Card";
		}
		return string.Empty;
	}
}
