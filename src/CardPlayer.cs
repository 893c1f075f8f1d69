/*
 * Fills one scoreboard row with a player's nickname, points, kills and deaths, and tints the
 * background when the row belongs to the local network name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardPlayer : MonoBehaviour
{
    public Text nick;
    public Text points;
    public Text kills;
    public Text deads;
    public Image Base;
    public Color MyColor;

    public void SetData(SimplePlayersData data)
    {
        nick.text = data.nickName;
        points.text = data.points.ToString();
        kills.text = data.kills.ToString();
        deads.text = data.deads.ToString();
        // The local row is found by comparing nicknames with the local network name.
        if(data.nickName== NetworkingUnion.Instance.NetworkName)
        {
            Base.color = MyColor;
        }
    }
}
