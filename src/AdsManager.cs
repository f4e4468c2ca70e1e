using UnityEngine;
using System;
public class AdsManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    

    /// <summary>
    /// Currently always allows a reward video.
    /// </summary>
    public static bool CanShowVideoReward()
    {
        return true;
    }

    public class VideoRewardData
    {
        public DateTime GetTime;
        public int RewardTime;
    }
}
