using UnityEngine;
using System;
using System.Globalization;

public class TestTime : MonoBehaviour
{
    public string dateTimeString;
    private DateTime dateTime;
    // Start is called before the first frame update
    void Start()
    {
        dateTime = DateTime.Now;
        // Expects day/month/year/hour:minute:second with slashes and a 24-hour clock, parsed in
        // invariant culture.
        DateTime.TryParseExact(dateTimeString, "dd/MM/yyyy/HH:mm:ss", CultureInfo.InvariantCulture, 
                DateTimeStyles.None, out dateTime);
        Debug.Log(dateTime.ToLongDateString());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
