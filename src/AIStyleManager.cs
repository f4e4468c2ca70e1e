/*
 * Holds serializable AI styles and picks one of them at random.
 */
using UnityEngine;

[System.Serializable]
public class AIStyleManager
{
    public AIStyle[] aiStyles;

    public AIStyle getRandomAIStyle()
    {
        // Integer Random.Range excludes the maximum, so any index from 0 to Length - 1 can come
        // back.
        return aiStyles[Random.Range(0, aiStyles.Length)];
    }
}
