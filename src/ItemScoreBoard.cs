using UnityEngine;
using UnityEngine.UI;

//представляет данные об одном игроке(ачивка призеры,данные о других игроках и т д)
public class ItemScoreBoard : MonoBehaviour {

    /// <summary>
    /// One leaderboard row for a player.
    /// </summary>
    public Text _name;
    public Text _winRate;
    public Text _winCount;
    public Text _loseCount;

    public Image Background; //в случае если это текущий пользователь
    public Color MyColor;
    private bool isMy; //текущий пользователь

    [Range(1, 32)]
    public int lengthName = 12;

    public UserCompact Data {
        set {
            if (value.name.Length > lengthName) { //усекание имени
                _name.text = Universal.CutText(value.name, lengthName);
            } else {
                _name.text = value.name;
            }
            _winRate.text = value.points.ToString() + " x100";
            _winCount.text = value.kills.ToString();
            _loseCount.text = value.deads.ToString();
            // The highlight is only applied, never cleared, so reusing a row for another player
            // keeps MyColor.
            if (value.itsMY) {  //если данные текущего игрока то изменить фон 
                Background.color = MyColor;
            }
            // Read by SpecialScoreBoard to place the winner frame on the current user's row.
            isMy = value.itsMY;
        }
    }

    public void SetNewColor(Color col) {
        Background.color = col;
    }

    public bool IsMy {
        get { return isMy; }
    }
}
