/*
 * Holds the data object and optional key that a card view shows; Setup stores both, Reset sets
 * both to null, and subclasses may override either method.
 */
using System;
using Core.Utility;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

public class CardController : MonoBehaviour
{
    public Core.Data.Object Card { get; private set; }
    public string Key { get; private set; }

    private bool _isSetup;

    public bool IsSetup
    {
        get { return _isSetup; }
    }

    public virtual void Setup(Core.Data.Object card, string key = null)
    {
        Card = card;
        Key = key;
    }

    public virtual void Reset()
    {
        Card = null;
        Key = null;
    }
}
