/*
 * Stores an arrow type and its button parts, and shows the arrow count as "x" followed by the
 * number, for example 5 becomes "x5".
 */
using UnityEngine;
using jalriNor.Cs;

public class ak_ArrowButton : MonoBehaviour
{
    public ArrowType Type;
    public GameObject fore;
    public UISprite di;
    public UISprite lightState;
    public GameObject ArrowNumLabel;
    private int arrowNum;

    public void SetArrowNum(int num) 
    {
        string numStr = "x" + num;
        // int.MaxValue is shown as "x999", but arrowNum still stores the real value.
        if (num == int.MaxValue)
        {
            numStr = "x" + 999;
        }
        this.arrowNum = num;
        this.ArrowNumLabel.GetComponent<UILabel>().text = numStr;
    }
}
