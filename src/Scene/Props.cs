/*
 * Reads the prop data of a level from its track files through
 * RaceWorldTextAssetReader.ReadRecords. WayPoint keeps the X,Z points of every "node" record in
 * file order, and PropManager makes an empty "PropBox" object under a given parent for each "box"
 * record, standing on the height map. RandomPickProp only holds a random generator made by Init.
 * Each singleton is created on first use.
 */
using System.Collections.Generic;
using RaceTrack;
using UnityEngine;

/// <summary>
/// The way points that items follow along the track: the racing line of the level's file.
/// </summary>
public class WayPoint
{
    private static WayPoint instance = null;
    private List<Vector2> m_Points = new List<Vector2>();

    public static WayPoint Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WayPoint();
            }
            return instance;
        }
    }

    public void Init(string propWay)
    {
        // Clearing first makes a second Init replace the points instead of appending; a missing
        // file leaves the list empty.
        m_Points.Clear();
        List<string[]> records = RaceWorldTextAssetReader.ReadRecords(propWay);
        if (null == records)
        {
            Debug.LogError("WayPoint: no way file " + propWay);
            return;
        }
        foreach (string[] record in records)
        {
            // Other records, such as prop_time or box, are skipped; a node record needs at least
            // three fields or the indexing throws.
            if (record[0] == "node")
            {
                m_Points.Add(new Vector2(RaceWorldTextAssetReader.ToFloat(record[1]), RaceWorldTextAssetReader.ToFloat(record[2])));
            }
        }
    }

    public void Destroy()
    {
        m_Points.Clear();
    }
}

/// <summary>
/// The prop boxes of the level: one object a box, placed from the level's SceneBox file.
/// </summary>
public class PropManager : TSingleton<PropManager>
{
    private List<GameObject> m_Boxes = new List<GameObject>();

    public void Init()
    {
        m_Boxes.Clear();
    }

    public void SetScenePropBoxes(string sceneBox, GameObject parent)
    {
        List<string[]> records = RaceWorldTextAssetReader.ReadRecords(sceneBox);
        if (null == records)
        {
            Debug.LogError("PropManager: no box file " + sceneBox);
            return;
        }
        foreach (string[] record in records)
        {
            if (record[0] == "box")
            {
                float x = RaceWorldTextAssetReader.ToFloat(record[1]);
                float z = RaceWorldTextAssetReader.ToFloat(record[2]);
                GameObject box = new GameObject("PropBox");
                box.transform.parent = parent.transform;
                // The box stands one unit above the ground: at x=10, z=20 with a terrain height of
                // 3, it goes to y=4.
                box.transform.position = new Vector3(x, HeightMapManager.Instance.GetHeight(x, z) + 1, z);
                m_Boxes.Add(box);
            }
        }
    }

    public void DestroyPropBox()
    {
        foreach (GameObject box in m_Boxes)
        {
            Object.Destroy(box);
        }
        m_Boxes.Clear();
    }

    public void Clear()
    {
        DestroyPropBox();
    }

    public void UnInit()
    {
        // Unlike DestroyPropBox, this only forgets the boxes and does not destroy their objects.
        m_Boxes.Clear();
    }
}

/// <summary>
/// Picks the item a prop box gives.
/// </summary>
public class RandomPickProp
{
    private static RandomPickProp instance = null;
    private System.Random m_Random;

    public static RandomPickProp Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RandomPickProp();
            }
            return instance;
        }
    }

    public void Init()
    {
        // Each Init replaces the generator with a new one.
        m_Random = new System.Random();
    }
}
