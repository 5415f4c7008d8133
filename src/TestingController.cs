/*
 * Works out the payout of a poker hand on a manual test screen. Each TestingPlayer reads a bet,
 * five card values and a hand-rank code from its input fields. Battle ranks the players who have
 * cards and a bet, then pays out the pot in side-pot layers. Ranking puts lower rank codes first,
 * breaks equal ranks by the first card that differs, and puts the smaller bet first when hands are
 * identical. Payout takes the front player's remaining bet as a cap, gathers up to that cap from
 * everyone, and splits the amount among identical hands; a trace of every step goes to the result
 * text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TestingController : MonoBehaviour {

    public TestingPlayer[] players;
    public Text result;

    /// <summary>
    /// Indices into players for those in play. Battle reorders them into ranking order and removes
    /// them from the front during payout, and GetSameCount and GatherTotalBet read the first entry.
    /// </summary>
    private List<int> winningIndex = new List<int>();

    /// <summary>
    /// Extra winnings per player, indexed by player position, with room for nine players. It holds
    /// tie shares owed to tied players after the first, and each share is added to that player's
    /// payout when it reaches the front of winningIndex.
    /// </summary>
    private long[] additionalFund = new long[9];

    public void Clear() {
        foreach(TestingPlayer tp in players) {
            tp.Clear();
        }
    }

    /// <summary>
    /// Counts the front player plus every later entry in winningIndex whose cards and rank code
    /// match it exactly. With one entry or no matches the result is 1, so it is never below 1 and
    /// never above winningIndex.Count.
    /// </summary>
    int GetSameCount() {
        int result = 1;
        if(winningIndex.Count>1) {
            for(int i=1;i<winningIndex.Count;i++) {
                if(CompareCard(players[winningIndex[0]], players[winningIndex[i]])) {
                    result++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True only when all entries match in order and the cardResult is the same.
    /// </summary>
    bool CompareCard(TestingPlayer player0, TestingPlayer player1) {
        for(int i=0;i<player0.cards.Length;i++) {
            if(player0.cards[i]!=player1.cards[i]) {
                return false;
            }
        }
        return player0.cardResult==player1.cardResult;
    }

    /// <summary>
    /// Returns whether player0 ranks at or above player1, judged by the first card position where
    /// they differ, with the higher value winning. For example, 14,10,... against 14,9,... differs
    /// at index 1 and returns true. Identical arrays also return true, so only a false result makes
    /// Battle swap the two.
    /// </summary>
    bool Challenge(TestingPlayer player0, TestingPlayer player1) {
        for(int i=0;i<player0.cards.Length;i++) {
            if(player0.cards[i]!=player1.cards[i]) {
                if((player0.cards[i])<(player1.cards[i])) {
                    return false;
                } else if((player0.cards[i])>(player1.cards[i])) {
                    return true;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Builds one pot layer, with the front player's remaining bet as the cap. Each player in play
    /// gives at most the cap, players not in play give everything they have left, and each
    /// contribution is taken off totalBet. Example: bets of 100 (front), 300 and 50 from a player
    /// not in play give cap 100 and a layer of 100+100+50=250, leaving 0, 200 and 0. A cap of 0
    /// takes nothing and returns 0.
    /// </summary>
    long GatherTotalBet() {
        long totalBetMin = players[winningIndex[0]].totalBet;
        long result = 0;
        if(totalBetMin>0) {
            for(int i=0;i<players.Length;i++) {
                if(players[i].IsPlay()) {
                    if(players[i].totalBet>totalBetMin) {
                        result += totalBetMin;
                        players[i].totalBet = players[i].totalBet-totalBetMin;
                    } else {
                        result += players[i].totalBet;
                        players[i].totalBet = 0;
                    }
                } else {
                    result += players[i].totalBet;
                    players[i].totalBet = 0;
                }
            }
        }
        return result;
    }

    public void Battle() {
        string resu = string.Empty;
        // Every player is read again from its fields, but only those with cards and a bet enter
        // the ranking.
        winningIndex.Clear();
        int i = 0;
        foreach(TestingPlayer tp in players) {
            if(tp.IsPlay()) {
                winningIndex.Add(i);
            }
            tp.InitValue();
            i++;
        }

        resu += "SORTING-->";
        int temp;
        // Pairwise exchange sort: after pass j, position j holds the strongest remaining hand.
        // Only comparisons made while j is 0 are written to the trace.
        for(int j=0;j<winningIndex.Count-1;j++) {
            for(int k=(j+1);k<winningIndex.Count;k++) {
                // Lower rank codes are stronger (0 is a royal flush), so a larger code at j means
                // k is the better hand and the two trade places.
                if(players[winningIndex[j]].cardResult>players[winningIndex[k]].cardResult) {
                    if(j==0)
                        resu += "kartu " + players[winningIndex[j]].name + " lebih jelek dari " + players[winningIndex[k]].name+", ";
                    temp = winningIndex[j];
                    winningIndex[j]=winningIndex[k];
                    winningIndex[k]=temp;
                } else if(players[winningIndex[j]].cardResult==players[winningIndex[k]].cardResult) {
                    if(CompareCard(players[winningIndex[j]], players[winningIndex[k]])) {//sama semua
                        // Identical hands are ordered by rising bet, so the smallest stake is
                        // settled first and its cap bounds the shared layer.
                        if(players[winningIndex[j]].totalBet>players[winningIndex[k]].totalBet) {
                             if(j==0)
                                resu += "kartu " + players[winningIndex[j]].name + " sama dari " + players[winningIndex[k]].name+",cuma bet "+players[winningIndex[k]].name+" lebih kecil, ";
                            temp = winningIndex[j];
                            winningIndex[j]=winningIndex[k];
                            winningIndex[k]=temp;
                        }
                    } else if(!Challenge(players[winningIndex[j]], players[winningIndex[k]])) {//cuma jenis kartunya doang sama
                        if(j==0)
                            resu += "kartu " + players[winningIndex[j]].name + " lebih jelek dari " + players[winningIndex[k]].name+", cuma jenis kartunya sama, ";
                        temp = winningIndex[j];
                        winningIndex[j]=winningIndex[k];
                        winningIndex[k]=temp;
                    }
                }
            }
            resu+="yang ke-"+j+" : "+players[winningIndex[j]].name+" | ";

        }
        resu += "<--BERES SORTING--";

        long totalBetTemp;
        int sameCount;
        long divider;
        List<Chip> resultChips = new List<Chip>();
        // Reset on every call so tie shares from an earlier Battle are not paid again.
        for (int i2 = 0; i2 < additionalFund.Length; i2++) {
            additionalFund[i2] = 0;
        }
        // Each pass settles the front player and removes it, so the loop runs once per player in
        // play.
        while(winningIndex.Count>0) {
            resu += "ngecek " + players[winningIndex[0]].name + " | ";
            resu += "bet nya : " + players[winningIndex[0]].totalBet + " , ";
            totalBetTemp = GatherTotalBet();
            resu += "dikumpulin : " + totalBetTemp + " , ";
            // A zero layer means earlier layers used up this player's stake, or the stake was 0,
            // so the player only collects any tie shares it is owed.
            if(totalBetTemp>0) {
                sameCount = GetSameCount();
                resu += "kartu sama ada : " + sameCount + " , ";
                if(sameCount>1) {
                    // Example: a layer of 301 among 2 identical hands gives divider 150. The front
                    // player gets 150 + 1 remainder + its own extra, and the next entry's
                    // additionalFund grows by 150, paid when that entry reaches the front.
                    divider = totalBetTemp/sameCount;
                    resu += "abis dibagi jadi : " + divider + " , ";
                    // Gives one share to each of positions 1 to sameCount-1 of winningIndex. Only
                    // the front player receives a Chip in this pass.
                    for(int j=0;j<sameCount;j++) {
                        if(j==0) {
                            resultChips.Add(new Chip(winningIndex[0], divider+(totalBetTemp%sameCount)+additionalFund[winningIndex[0]], 0));
                        } else {
                            additionalFund[winningIndex[j]] = additionalFund[winningIndex[j]] + (divider);//give remaining money to other winners
                        }
                    }
                    resu += "dikasih ke " + players[winningIndex[0]].name + " : " + (divider+(totalBetTemp%sameCount)+additionalFund[winningIndex[0]]);
                    winningIndex.RemoveAt(0);
                } else {
                    resultChips.Add(new Chip(winningIndex[0], totalBetTemp+additionalFund[winningIndex[0]], 0));
                    resu += "dikasih ke " + players[winningIndex[0]].name + " : " + (totalBetTemp+additionalFund[winningIndex[0]]);
                    winningIndex.RemoveAt(0);
                }
            } else {
                if(additionalFund[winningIndex[0]]>0) {
                    resultChips.Add(new Chip(winningIndex[0], additionalFund[winningIndex[0]], 0));
                    resu += "hasil split dikasih ke " + players[winningIndex[0]].name + " : " + additionalFund[winningIndex[0]];
                }
                winningIndex.RemoveAt(0);
            }
        }

        // Payouts are listed from the last settled player to the first.
        for(int i3=resultChips.Count-1;i3>-1;i3--) {
            resu += "----";
            resu += players[resultChips[i3].id].name +" dapet "+ resultChips[i3].value+"";
            resu += "----";
        }

        result.text = resu;
    }
}

/// <summary>
/// Holds one test seat's inputs and their parsed values. Battle calls InitValue before it reads
/// totalBet, cards, cardResult or name.
/// </summary>
public class TestingPlayer : MonoBehaviour {
    /// <summary>
    /// Hand rank codes, strongest first. Battle treats a smaller code as a better hand.
    /// </summary>
    public const int RESULT_ROYALFLUSH = 0;
    public const int RESULT_STRAIGHTFLUSH = 1;
    public const int RESULT_4OFAKIND = 2;
    public const int RESULT_FULLHOUSE = 3;
    public const int RESULT_FLUSH = 4;
    public const int RESULT_STRAIGHT = 5;
    public const int RESULT_3OFAKIND = 6;
    public const int RESULT_DUALPAIRS = 7;
    public const int RESULT_PAIRS = 8;
    public const int RESULT_HIGHCARD = 9;

    public InputField card0;
    public InputField card1;
    public InputField card2;
    public InputField card3;
    public InputField card4;
    public InputField chip;
    public InputField playerName;
    public InputField theCard;

    public long totalBet;
    public string name;
    /// <summary>
    /// Card values run from 2 to 14, with J, Q, K and A as 11 to 14. They are compared position by
    /// position, so their order matters.
    /// </summary>
    public int[] cards = new int[5];
    public int cardResult;

    public void Clear() {
        card0.text = string.Empty;
        card1.text = string.Empty;
        card2.text = string.Empty;
        card3.text = string.Empty;
        card4.text = string.Empty;
        chip.text = string.Empty;
        playerName.text = string.Empty;
        theCard.text = string.Empty;
    }

    /// <summary>
    /// A player is in play only when the first card field and the chip field both have text. The
    /// other card fields are not checked.
    /// </summary>
    public bool IsPlay() {
        if(card0.text!=null && card0.text.Length >0 && chip.text!=null && chip.text.Length>0) {
            return true;
        }
        return false;
    }

    public void InitValue() {
        // An empty, unparsable or negative bet becomes 0.
        if(chip.text ==null  || chip.text.Length ==0) {
            totalBet = 0;
        } else {
            try {
                totalBet = long.Parse(chip.text);
                if(totalBet<0) {
                    totalBet = 0;
                }
            } catch(System.Exception e) {
                Debug.Log(""+e);
                totalBet = 0;
            }
        }

        // Cards are parsed only when the first field has text. A parse error part way through is
        // logged, and the remaining slots keep their previous values.
        if(card0.text!=null  && card0.text.Length >0) {
            try {
                cards[0] = ParsingCard(card0.text);
                cards[1] = ParsingCard(card1.text);
                cards[2] = ParsingCard(card2.text);
                cards[3] = ParsingCard(card3.text);
                cards[4] = ParsingCard(card4.text);
            } catch(System.Exception e) {
                Debug.Log(""+e);
            }
        }

        name = playerName.text;

        // An empty rank field leaves cardResult as it was after the last call, which is 0 on a new
        // object.
        if(theCard.text!=null && theCard.text.Length>0) {
            cardResult = ParsingCardResult(theCard.text);
        }
    }

    public int ParsingCardResult(string input) {
        if(input.Equals("rf")) {
            return RESULT_ROYALFLUSH;
        } else if(input.Equals("sf")) {
            return RESULT_STRAIGHTFLUSH;
        } else if(input.Equals("4")) {
            return RESULT_4OFAKIND;
        } else if(input.Equals("fh")) {
            return RESULT_FULLHOUSE;
        } else if(input.Equals("f")) {
            return RESULT_FLUSH;
        } else if(input.Equals("s")) {
            return RESULT_STRAIGHT;
        } else if(input.Equals("3")) {
            return RESULT_3OFAKIND;
        } else if(input.Equals("dp")) {
            return RESULT_DUALPAIRS;
        } else if(input.Equals("p")) {
            return RESULT_PAIRS;
        } else if(input.Equals("h")) {
            return RESULT_HIGHCARD;
        } else {
            // An unknown code returns 100, which sorts below high card.
            return 100;
        }
    }

    public int ParsingCard(string input) {
        if(input.Equals("J") || input.Equals("j")) {
            return 11;
        } else if(input.Equals("Q") || input.Equals("q")) {
            return 12;
        } else if(input.Equals("K") || input.Equals("k")) {
            return 13;
        } else if(input.Equals("A") || input.Equals("a")) {
            return 14;
        } else {
            // Numeric text such as "10" comes back as its number. Any other text throws, and
            // InitValue catches it.
            return int.Parse(input);
        }
    }
}
