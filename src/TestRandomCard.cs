/*
 * Simulates opening amountChest chests of one ChestProportion at a user level and logs the card
 * counts per rarity. Each chest runs three steps that share state in fields.
 * CalculateCardGuaranteed gives each rarity the whole part of its expected share, and
 * CalculateCardRemaining rolls the leftover cards by the fractional parts. CalculateDetail then
 * splits the counts into a random number of stacks and picks one ChestContent per stack. Calculate
 * allocates cardType and totalFinalCards, so StartCalculate depends on it running first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestRandomCard : MonoBehaviour
{
    public ChestProportion chest;

    public int levelUser;
    public int amountChest;

    private ChestData chestData;
    private int totalCard;
    public int numberTypeCard;
    private int typeToRandom;
    /// <summary>
    /// The smaller of diversityMax and the chest's card count, so a 3-card chest yields at most 3
    /// stacks.
    /// </summary>
    private int maxType;

    public float[] percents;
    public float[] percentAfterGuaranteed;
    public int[] guaranteedCards;
    public int[] totalCards;
    /// <summary>
    /// Per-rarity sums over every chest of one Calculate call, indexed like cardType.
    /// </summary>
    private int[] totalFinalCards;
    public ChestContent[] outputCards;
    public int[] cardRemake;
    private string[] cardType;

    public int index;
    /// <summary>
    /// Sorted cut positions, each ending one stack; the last equals the chest's card count.
    /// </summary>
    public List<int> listPoint = new List<int> ();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Calculate()
    {
        ClearLog();
        cardType = new string[4];
        cardType[0] = "Common";
        cardType[1] = "Rare";
        cardType[2] = "Epic";
        cardType[3] = "Legendary";
        totalFinalCards = new int[4];
        for(int i = 0; i < amountChest; i ++)
        {
            StartCalculate();   
        }
        for(int i = 0; i < cardType.Length; i ++)
        {
            Debug.Log(cardType[i] + ": " + totalFinalCards[i]);
        }
       
    }
    private IEnumerator IEOpenChest()
    {
        for (int i = 0; i < amountChest; i++)
        {
            yield return new WaitForSeconds(0.05f);
            StartCalculate();   
        }
        for(int i = 0; i < cardType.Length; i ++)
        {
            Debug.Log(cardType[i] + ": " + totalFinalCards[i]);
        }
    }
    private void StartCalculate()
    {
        chestData = chest.GetChestData(levelUser);
        totalCard = chestData.totalCard;
        maxType = chestData.diversityMax > totalCard ? totalCard : chestData.diversityMax;
        numberTypeCard = 0;
        
        Debug.Log("Total Card: " + totalCard);

        percents = new float[4];
        percents[0] = chestData.common / 100f;
        percents[1] = chestData.rare / 100f;
        percents[2] = chestData.epic / 100f;
        percents[3] = chestData.legendary / 100f;

        CalculateCardGuaranteed();
        CalculateCardRemaining();
        CalculateDetail();
        for (int i = 0; i < totalCards.Length; i++)
        {
            totalFinalCards[i] += totalCards[i];
        }
    }    
    public void CalculateCardGuaranteed()
    {
        percentAfterGuaranteed = new float[percents.Length];
        guaranteedCards = new int[percents.Length];
        totalCards = new int[percents.Length];
        // Rarities are visited from legendary (3) down to common (0). Once maxType types have a
        // guaranteed card, the commoner rest get no cards and no leftover weight. With 10 cards at
        // 60/30/9/1 percent, legendary 0.1 and epic 0.9 floor to 0 and keep those fractions, rare
        // gets 3 and common 6, leaving totalCard at 1.
        for(int i = percents.Length - 1; i >= 0; i --)
        {
            if(numberTypeCard < maxType )
            {
                percentAfterGuaranteed[i] = chestData.totalCard * percents[i];
                guaranteedCards[i] = Mathf.FloorToInt(percentAfterGuaranteed[i]);
                percentAfterGuaranteed[i] -= guaranteedCards[i];
                // totalCard now counts cards still to roll; chestData.totalCard keeps the full
                // count.
                totalCard -= guaranteedCards[i];
                totalCards[i] += guaranteedCards[i];
                if(guaranteedCards[i] > 0)
                {
                    numberTypeCard ++;
                }
            }
            else 
            {
                percentAfterGuaranteed[i] = 0;
            }
        }
    }
    private void CalculateCardRemaining()
    {
        if(totalCard == 0)
        {
            return;
        }
        for(int i = 0; i < percentAfterGuaranteed.Length; i ++)
        {
            // When the percentages add to 100, the fractions add up to the leftover count, so the
            // weights sum to 1; in the example 0.1 and 0.9 stay unchanged for 1 card.
            percentAfterGuaranteed[i] = percentAfterGuaranteed[i] / totalCard;
        }
        for(int i = 0; i < totalCard; i ++)
        {
            int indexPoint = 0;
            float currentpoint = 0;
            float randomPoint = Random.Range(0f, 1f);
            for(int j = 0; j < percentAfterGuaranteed.Length; j ++ )
            {
                // Picks the first rarity whose running sum reaches the roll: with weights 0, 0,
                // 0.9, 0.1 a roll of 0.5 gives epic; if none reaches it, common stays chosen.
                if(randomPoint <= percentAfterGuaranteed[j] + currentpoint  )
                {
                    indexPoint = j;
                    break;
                }
                currentpoint+= percentAfterGuaranteed[j];
            }
            totalCards[indexPoint] ++;
            if(totalCards[indexPoint] == 1)
            {
                numberTypeCard ++;
            }
        }
    }
    private void CalculateDetail()
    {
        // Stack count is drawn from the larger of diversityMin and the types present, up to
        // maxType inclusive.
        int min = chestData.diversityMin > numberTypeCard ? chestData.diversityMin : numberTypeCard;
        int finalNumberType = Random.Range(min, maxType + 1);
        Debug.Log("type: " + finalNumberType);
        Debug.Log("currentType: " + numberTypeCard);

        listPoint = new List<int>();
        index = 0;
        
        // Cumulative ends of non-empty rarities: common 6, rare 3, epic 1 give 6, 9, 10.
        for(int i = 0; i < totalCards.Length; i ++)
        {
            if(totalCards[i] > 0)
            {
                index += totalCards[i];
                listPoint.Add(index);
            }
        }
        // Each new unused cut splits a stack, adding one; inserting before the first larger point
        // keeps order, so drawing 4 gives 4, 6, 9, 10.
        while(numberTypeCard < finalNumberType)
        {
            int indexRandom = Random.Range(1, chestData.totalCard + 1);
            if(!listPoint.Contains(indexRandom))
            {
                for(int j = 0; j < listPoint.Count; j ++)
                {
                    if(indexRandom < listPoint[j])
                    {
                        listPoint.Insert(j, indexRandom);
                        break;
                    }
                }
                numberTypeCard ++;
            }
        }
        for(int i = 0; i < listPoint.Count; i++ )
        {
            Debug.Log(listPoint[i]);
        }
        
        index = 0;
        int lastPoint = 0;
        int currentPoint = 0;
        int[]rarity = new int[numberTypeCard];
        cardRemake = new int[numberTypeCard];
        for(int i = 0; i < listPoint.Count; i ++)
        {
            if(listPoint[i] < totalCards[index] + lastPoint)
            {
                
                rarity[i] = index;
                cardRemake[i] = listPoint[i] - currentPoint;
                
            }
            else if(listPoint[i] == totalCards[index] + lastPoint)
            {
               
                rarity[i] = index;
                cardRemake[i] = listPoint[i] - currentPoint;
                index ++;
                lastPoint = listPoint[i];
            }
            else 
            {
               
                // Reached after a rarity ends and the next has zero cards; empty rarities are
                // skipped, so counts 6, 0, 3 assign point 9 to epic.
                index ++;
                while(index <= totalCards.Length - 1 && totalCards[index] == 0)
                {
                    index ++;
                }
                rarity[i] = index;
                cardRemake[i] = listPoint[i] - currentPoint;
                if(listPoint[i] == totalCards[index] + lastPoint)
                {
                    index ++;
                    lastPoint = listPoint[i];
                }
            }
            // Stack size is the gap from the previous point: 4, 6, 9, 10 give common 4, common 2,
            // rare 3, epic 1.
            currentPoint += cardRemake[i];
        }
        for(int i = 0; i < rarity.Length; i ++)
        {
            Debug.Log(cardType[rarity[i]] + ":" + cardRemake[i]);
        }


        // Each stack gets one random card of its rarity from those available at levelUser, with
        // the index cast straight to RARITY.
        List<ChestContent> listCards = GameDB.Instance.chestContentManager.GetCardByUserLevel(levelUser);
        outputCards = new ChestContent[rarity.Length];
        for(int i = 0; i < rarity.Length; i ++)
        {
            outputCards[i] = GetRandomCardContent(listCards, (RARITY)rarity[i]);
        }
        for(int i = 0; i < rarity.Length; i ++)
        {
            Debug.Log(cardType[rarity[i]] + ":" + cardRemake[i] + ":" + outputCards[i].Name);
        }
    }
    private ChestContent GetRandomCardContent(List<ChestContent> list, RARITY rarity)
    {
        List<ChestContent> newList = new List<ChestContent>();
        for(int i = 0; i < list.Count; i ++)
        {
            if(list[i].Rarity == rarity)
            {
                newList.Add(list[i]);
            }
        } 
        int index = Random.Range(0, newList.Count);
        return newList[index];
    }

    private void WriteResult()
    {
        Debug.Log ("---------------------------------\n");
        Debug.Log ("CHEST: " + this.chest.name + " level: " + levelUser);
        for (int i = 0; i < totalCards.Length; i++)
        {
            Debug.Log ("\n" + this.cardType[i] + ":" + totalCards[i]);
        }
    }
    public void ClearLog()
    {

    }

}
