using System;

// This class will hold information about the items ONLY!
// It is just a better way to serialize the information

[Serializable]
public struct DoorObject{
    public int rotation;
    public int x;
    public int z;
    /// <summary>
    /// The value of the storable item that opens this door.
    /// </summary>
    public int key;
}

[Serializable]
public struct EnemyObject{
    public int x;
    public int z;
    public int controller;
    /// <summary>
    /// dirx and dirz give the facing direction on the ground plane; y is not stored.
    /// </summary>
    public float dirx;
    public float dirz;
}

[Serializable]
public struct ExitObject{
    public int x;
    public int z;
    public int rotation;
}

[Serializable]
public struct ItemObject{
    public int x;
    public int z;
    public int value;
    public string description;
    public bool consumable;
}

/// <summary>
/// Kinds of objects a level can hold.
/// </summary>
public enum ItemType {enemy, storable, item, decoration}

[Serializable]
public struct MapObject{
    public int rotation;
    public int x;
    public int z;
    public int size;
    public bool frontFace;
    public bool backFace;
}
