/*
 * Wraps a list in a serialized field so Unity serialization can carry it; ToList returns the
 * stored list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class JsonSerialization<T>
{
    [SerializeField]
    List<T> Data;

    public JsonSerialization(List<T> target)
    {
        this.Data = target;
    }

    public List<T> ToList()
    {
        return this.Data;
    }
}
