/*
 * Holds one shop item's id, name, price array and prev value; copies share the price array.
 */
using UnityEngine;

public struct UpgradedObject
{
    public int id;
    public string name;
    public int[] price;
    public int prev;
}
