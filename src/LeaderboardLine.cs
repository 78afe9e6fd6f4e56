/*
 * Fills one leaderboard row with rank, name and score text. All three labels get a fixed player
 * colour for the player's own row and black otherwise.
 */
using UnityEngine;

public class LeaderboardLine : MonoBehaviour
{
    public UILabel oRank;
    public UILabel oName;
    public UILabel oScore;

    /// <summary>
    /// Static, so every row shares one colour value.
    /// </summary>
    private static Color playerColor = new Color(0.23046875f, 0.49609375f, 0.13671875f);

	void Start()
	{
	}

	void Update()
	{
	}

    public void SetScore(string rank, string name, string score, bool player)
    {
        oRank.text  = rank;
        oName.text  = name;
        oScore.text = score;

        // Both branches set every colour, so a reused row never keeps the previous row's player
        // colour.
        if(player)
        {
            oRank.color = LeaderboardLine.playerColor;
            oName.color = LeaderboardLine.playerColor;
            oScore.color = LeaderboardLine.playerColor;
        }
        else
        {
            oRank.color = Color.black;
            oName.color = Color.black;
            oScore.color = Color.black;
        }
    }
}
