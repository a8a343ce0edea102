/*
 * Declares a serializable MonoBehaviour component that has no members.
 */
using System;
using UnityEngine;

[Serializable]
public class videorecorder : MonoBehaviour
{
}
