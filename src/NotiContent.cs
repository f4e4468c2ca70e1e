/*
 * Fills one notification row with two avatar sprites, two names and a score text; the star panel
 * is hidden only when the score string is exactly "0".
 */
using UnityEngine;
using UnityEngine.UI;

public class NotiContent : MonoBehaviour
{
    public Image avatarP1;
    public Image avatarP2;
    public Text nameP1;
    public Text nameP2;
    public Text textScore;
    public GameObject panelStar;
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SetContent(Sprite sp1,Sprite sp2,string name1,string name2,string score)
    {
        this.avatarP1.sprite = sp1;
        this.avatarP2.sprite = sp2;
        this.nameP1.text = name1;
        nameP2.text = name2;
        this.textScore.text = score;
        panelStar.SetActive(!score.Equals("0"));
       
    }
}
