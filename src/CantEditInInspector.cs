/*
 * A PropertyAttribute with no members, so applying it to a field only tags that field.
 */
using UnityEngine;

public class CantEditInInspector : PropertyAttribute
{
}
