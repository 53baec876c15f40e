/*
 * Declares an empty class with no members, so nothing here runs.
 */
using UnityEngine;
using UnityEditor;
public class CustomAssetUtil
{
}
