/*
 * Looks up the layer mask that bullets should use for a given owner layer mask, using a table set
 * in the inspector. The first matching entry wins.
 */
using System;
using UnityEngine;

public class BulletManager : Singleton<BulletManager>
{
    public BulletLayerIgnore[] BulletLayerIgnore;

    public bool GetChillLayerMask(int parent, out LayerMask chill)
    {
        for (int i = 0; i < BulletLayerIgnore.Length; i++)
        {
            if (BulletLayerIgnore[i].parent.value.Equals(parent))
            {
                chill = BulletLayerIgnore[i].chill;
                return true;
            }
        }
        // With no match, the owner's mask value is returned unchanged and the method reports
        // false.
        chill = parent;
        return false;
    }
}

[Serializable]
public class BulletLayerIgnore
{
	public LayerMask parent;
	public LayerMask chill;
}
