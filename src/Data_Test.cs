/*
 * ScriptableObject asset, created from the Inventory/List menu, that stores a serialized list of
 * Param rows with string, double and bool fields.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Data", menuName = "Inventory/List", order = 1)]
public class Data_Test : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public bool ID;

        public string string_data;
        public double int_data;
        public double double_data;
        public bool bool_data;
        public bool math_1;
        public bool math_2;
    }
    public List<Param> param = new List<Param>();
}
