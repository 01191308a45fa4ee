/*
 * Fills one leaderboard row. With an index, it shows the index-th entry of the level's cached top
 * names and scores. With the default index -1, it shows the player's own slot from DataDictionary.
 * Clone and Terminate let CoreUI grow and shrink its pool of rows.
 */
using System.Globalization;
using UnityEngine;

public class LeaderboardSlotScript : MonoBehaviour
{
    public GameObject ExtScore;
    public UILabel Name;
    public UILabel Ranking;
    public UISprite RankingBackground;
    public UILabel Score;

    public string PlayID { get; set; }

    public virtual object Clone()
    {
        // The copy is placed under the same parent and activated, so even a hidden sample produces
        // visible rows.
        var clone = (GameObject) Instantiate(gameObject, Vector3.one, Quaternion.identity);
        clone.transform.parent = transform.parent;
        clone.SetActive(true);
        return clone.GetComponent<LeaderboardSlotScript>();
    }

    public virtual void Terminate()
    {
        Destroy(gameObject);
    }

    public virtual void Init(int levelID, int index = -1)
    {
        // The index suffix gives each row's GameObject its own name; the self slot's name ends in
        // -1.
        gameObject.name = typeof (LeaderboardSlotScript).ToString() + index;
        if (-1 != index)
        {
            // Rows are stacked one unit apart downward before the grid repositions them.
            transform.localPosition = Vector3.down*index;
            transform.localScale = Vector3.one;
            transform.localRotation = new Quaternion(0, 0, 0, 0);
            // Ranks are 1-based, so index 0 shows 1.
            Ranking.text = (index + 1).ToString(CultureInfo.InvariantCulture);
            // Indexes 0 to 2 each get their own background color; 3 and every later index share
            // one color.
            switch (index)
            {
                case 0:
                    RankingBackground.color = new Color(251.0f/255.0f, 81.0f/255.0f, 81.0f/255.0f);
                    break;

                case 1:
                    RankingBackground.color = new Color(255.0f/255.0f, 81.0f/255.0f, 243.0f/255.0f);
                    break;

                case 2:
                    RankingBackground.color = new Color(166.0f/255.0f, 81.0f/255.0f, 1.0f);
                    break;

                case 3:
                    RankingBackground.color = new Color(81.0f/255.0f, 147.0f/255.0f, 1.0f);
                    break;

                default:
                    RankingBackground.color = new Color(81.0f/255.0f, 147.0f/255.0f, 1.0f);
                    break;
            }

            ExtScore.SetActive(false);
            // Names and scores sit in separate per-level dictionaries and are paired only by
            // enumeration position. The index-th pair of each is used, found by stepping a counter
            // until it equals index.
            foreach (var p in DataDictionary.Instance.LeaderboardTopNNames)
            {
                if (p.Key == levelID)
                {
                    int i = 0;
                    foreach (var j in p.Value)
                    {
                        if (i == index)
                        {
                            Name.text = j.Value;
                            PlayID = j.Key;
                            if (PlayID == DataDictionary.Instance.PlayerID)
                            {
                                // A row holding the player's own ID is marked by activating
                                // ExtScore.
                                ExtScore.SetActive(true);
                            }
                            break;
                        }
                        i++;
                    }
                    break;
                }
            }

            foreach (var p in DataDictionary.Instance.LeaderboardTopNScores)
            {
                if (p.Key == levelID)
                {
                    int i = 0;
                    foreach (var j in p.Value)
                    {
                        if (i == index)
                        {
                            // Scores of 10 or more use grouped digits, so 12345 becomes 12,345 in
                            // a culture with comma separators. Below 10 the plain value is used,
                            // since the 0,0 pattern would pad 7 to 07.
                            Score.text = ((int) j.Value >= 10 ? string.Format("{0:0,0}", (int) j.Value) : ((int) j.Value).ToString(CultureInfo.InvariantCulture));
                            break;
                        }
                        ++i;
                    }
                    break;
                }
            }
        }
        else
        {
            // Without a nickname, the slot hides rank, name and score and shows the localized
            // prompt to set a name inside ExtScore.
            if (string.IsNullOrEmpty(DataDictionary.Instance.NickName))
            {
                Ranking.gameObject.SetActive(false);
                Name.gameObject.SetActive(false);
                Name.text = string.Empty;
                RankingBackground.gameObject.SetActive(false);
                ExtScore.SetActive(true);
                Score.gameObject.SetActive(false);
                ExtScore.transform.FindChild("special_ui").gameObject.SetActive(true);
                ExtScore.transform.FindChild("special_title").GetComponent<UILabel>().text = GameLocalization.instance.Get("LOC_LOGIN_RENAME_YOURNAME_TEXT");
            }
            else
            {
                var ranking = DataDictionary.Instance.GetPlayerSelfRankingInLeaderboard(levelID);
                // A ranking of 0 or less means the player is not on the board. The below-ranking
                // text replaces rank and name, while the score stays visible.
                if (ranking <= 0)
                {
                    Ranking.gameObject.SetActive(false);
                    Name.gameObject.SetActive(false);
                    Name.text = string.Empty;
                    RankingBackground.gameObject.SetActive(false);
                    ExtScore.SetActive(true);
                    Score.gameObject.SetActive(true);
                    ExtScore.transform.FindChild("special_title").GetComponent<UILabel>().text = GameLocalization.instance.Get("LOC_UI_SOCIAL_ LEADERBOARD_RANK_BELOW");
                    ExtScore.transform.FindChild("special_ui").gameObject.SetActive(false);
                }
                else
                {
                    Ranking.gameObject.SetActive(true);
                    Name.gameObject.SetActive(true);
                    Name.text = DataDictionary.Instance.NickName;
                    Debug.LogError(DataDictionary.Instance.NickName);
                    RankingBackground.gameObject.SetActive(true);
                    Ranking.text = ranking.ToString(CultureInfo.InvariantCulture);
                    ExtScore.SetActive(false);
                    Score.gameObject.SetActive(true);
                }

                var score = DataDictionary.Instance.GetPlayerSelfScoreInLeaderboard(levelID);
                // The player's own score uses the same formatting rule as the list rows.
                Score.text = score >= 10 ? string.Format("{0:0,0}", score) : score.ToString(CultureInfo.InvariantCulture);

                PlayID = DataDictionary.Instance.PlayerID;
            }
        }
    }
}
