/*
 * Gives each CardInBox its index and the card count at Start, then reveals cards one at a time.
 * OpenNewCard enables the next card's Animator, IEOpenCard does so after 0.3 seconds, and GetCard
 * forwards to the card opened last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class TestOpenCard : MonoBehaviour
{
    public CardInBox[] cards;
    public SkeletonAnimation skeletonAnimation;
    private int indexCard;
    private CardInBox currentCard;
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < cards.Length; i ++)
        {
            cards[i].SetIndex(i, cards.Length, null, transform, cards[i].transform.position);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OpenNewCard()
    {
        if(indexCard < cards.Length)
        {
            // Post-increment takes the card at the current index and then advances, so cards open
            // in array order and opening stops after the last.
            currentCard = cards[indexCard ++];
            currentCard.GetComponent<Animator>().enabled = true;
        }
    }
    private IEnumerator IEOpenCard()
    {
        yield return new WaitForSeconds(0.3f);
        OpenNewCard();
    }
    public void GetCard()
    {
        // Does nothing until a card has been opened.
        if(currentCard != null)
        {
            currentCard.GetCard();
        }
    }
}
