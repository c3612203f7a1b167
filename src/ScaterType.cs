/*
 * Serializable scatter kind, Generic or Custom; Generic is the default, zero.
 */
using UnityEngine;
using Assets.Scripts;
using UnityEngine.UI;
using Assets.Scripts.Common.Dialogs;

[System.Serializable]
public enum ScaterType
{
    Generic,
    Custom,
}
